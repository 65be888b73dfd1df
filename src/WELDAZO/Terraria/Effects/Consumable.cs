/*
 * Holds the timed state of an item effect applied to a creature. Apply or Deserialize binds it to
 * a target, Tick counts Duration down by one per call and marks it Disposed when it reaches zero,
 * and Reset or Remove set it straight to full or to zero. Each decrement and each Remove raise
 * DurationChanged with the remaining and the total duration, and subclasses can raise it through
 * OnDurationChanged.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Effects
{
    public class Consumable : System.ICloneable
    {
        /// <summary>
        /// The empty default delegate lets the event be invoked without a null check.
        /// </summary>
        public event System.Action<int, int> DurationChanged = delegate {  };
        
        public ItemId ItemId { get; }
        
        public ConsumableProperties Properties { get; private set; }
        public int Duration { get; protected set; }
        public bool Disposed { get; protected set; }
        public virtual bool IsStacked => false;

        protected ILivingCreature Target;

        public Consumable(ItemId itemId, ConsumableProperties consumableProperties, int duration)
        {
            ItemId = itemId;
            Duration = duration;
            this.Properties = consumableProperties;
        }
        
        protected void OnDurationChanged()
        {
            DurationChanged(Duration, Properties.TotalDuration);
        }
        
        public virtual bool Apply(ILivingCreature target, IMainInstance mainInstance)
        {
            Target = target;
            return true;
        }

        public void Deserialize(ILivingCreature target)
        {
            Target = target;
        }

        public virtual void Reset()
        {
            // Reset refills the duration without raising DurationChanged.
            Duration = Properties.TotalDuration;
        }

        public virtual void Remove()
        {
            Duration = 0;
            Disposed = true;
            DurationChanged(Duration, Properties.TotalDuration);
        }

        /// <summary>
        /// Example: a duration of 2 raises (1, total), then (0, total) and is disposed on that same
        /// tick. A duration that starts at 0 is disposed on its first tick without raising the
        /// event.
        /// </summary>
        public virtual void Tick(long tick)
        {
            if (Disposed)
            {
                return;
            }
            
            if (Duration > 0)
            {
                Duration--;
                DurationChanged(Duration, Properties.TotalDuration);
            }
            
            if (Duration == 0)
            {
                Disposed = true;
            }
        }

        public object Clone()
        {
            // MemberwiseClone is shallow, so the copy shares Target, Properties and the
            // DurationChanged subscribers with the original.
            return MemberwiseClone();
        }
    }
}
