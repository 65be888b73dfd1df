/*
 * Moves a peaceful swimmer between idle and RoamFishCreatureAction. A dead entity loses its
 * action; otherwise ApplyIdle ends finished phases into idle, and ApplyRoam then turns a long
 * enough idle into roaming. IdleTick is never re-drawn here, so each idle lasts the midpoint set
 * in the base constructor, for example 60 ticks for a range of (40, 80). RoamTick is re-drawn on
 * every return to idle.
 */
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities.Strategies
{
    public class PeacefulSwimmingStrategy : CreatureActionStrategyBase
    {
        public PeacefulSwimmingStrategy(IMainInstance mainInstance, LivingCreature entity, EntitySettings entitySettings) : base(mainInstance, entity, entitySettings)
        {
        }

        public override void ApplyStrategy(long tick)
        {
            if (!Entity.StatsController.IsAlive)
            {
                Entity.ActiveAction = null;
                return;
            }

            ApplyIdle(tick);
            ApplyRoam();
        }
        
        /// <summary>
        /// Takes at most one transition per call, each sending the entity to idle with a freshly
        /// drawn RoamTick. The triggers are no action, roaming past RoamTick, a hazard flight
        /// ending with Break, and panic past PanicTick.
        /// </summary>
        protected void ApplyIdle(long tick)
        {
            if (Entity.ActiveAction == null)
            {
                Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
                
                RerollRoam();
                
                return;
            }
            
            if (Entity.ActiveAction is RoamFishCreatureAction && tick - Entity.ActiveAction.StartTick >= RoamTick)
            {
                Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
                
                RerollRoam();
                
                return;
            }            
            
            if (Entity.ActiveAction is GoFromHazardAction && Entity.ActiveAction.TickResult == TickResult.Break)
            {
                Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
                
                RerollRoam();
                
                return;
            }
            
            if (Entity.ActiveAction is PanicCreatureAction && tick - Entity.ActiveAction.StartTick >= PanicTick)
            {
                Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
                
                RerollRoam();
                
                return;
            }
        }
        
        protected void ApplyRoam()
        {
            // Here idle time is measured, and the roam is started, with
            // MainInstance.UnityEvents.Time rather than the tick given to ApplyStrategy.
            if (Entity.ActiveAction == null || Entity.ActiveAction is IdleCreatureAction && MainInstance.UnityEvents.Time - Entity.ActiveAction.StartTick >= IdleTick)
            {
                Entity.ActiveAction = CreatureAction.Get<RoamFishCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, MainInstance.UnityEvents.Time, MovementData);
            }
        }
    }
}
