/*
 * Peaceful creature types built on LivingCreature. PeacefulEntity gives them a
 * LivingCreatureController, loads its game object on spawn, and runs the active action's Update
 * each frame while alive. The flying, swimming and walking subclasses each build a matching
 * strategy in Create; on each tick while alive they apply it and then tick the active action. The
 * walking variant is generic over its roam action type and keeps passing its transform to the
 * controller after death.
 */
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Entities.Movement;
using Terraria.Enums;

namespace WELDAZO.Terraria.Entities
{
    public class PeacefulEntity : LivingCreature
    {
        /// <summary>
        /// Runs the base setup first and then assigns LivingCreatureController, which Spawn uses to
        /// load the game object.
        /// </summary>
        protected override void CreateController(IMainInstance mainInstance)
        {
            base.CreateController(mainInstance);
            LivingCreatureController = new LivingCreatureController(this, mainInstance);
        }

        /// <summary>
        /// Does nothing here; the walking variant only forwards to it.
        /// </summary>
        public virtual void MakeIdle(bool idle)
        {
        }

        protected override void Spawn()
        {
            base.Spawn();
            LivingCreatureController.LoadGO();
        }

        public override void OnUpdated()
        {
            base.OnUpdated();
            if (!StatsController.IsAlive)
                return;
            ActiveAction?.Update();
        }
    }

    public class PeacefulFlyingEntity : PeacefulEntity
    {
        private PeacefulFlyingStrategy _strategy;

        public override void Create(IMainInstance mainInstance, EntityId entityId)
        {
            base.Create(mainInstance, entityId);
            // The strategy receives MainInstance and Settings, read after base.Create has run.
            _strategy = new PeacefulFlyingStrategy(MainInstance, this, Settings);
        }

        public override void OnTicked(long tick)
        {
            base.OnTicked(tick);
            
            if (!StatsController.IsAlive)
                return;
            // The strategy runs first and then the active action's Tick, if there is one; dead
            // creatures skip both.
            _strategy.ApplyStrategy(tick);
            ActiveAction?.Tick();
        }
    }

    public class PeacefulSwimmingEntity : PeacefulEntity
    {
        private PeacefulSwimmingStrategy _strategy;

        public override void Create(IMainInstance mainInstance, EntityId entityId)
        {
            base.Create(mainInstance, entityId);
            _strategy = new PeacefulSwimmingStrategy(MainInstance, this, Settings);
        }

        public override void OnTicked(long tick)
        {
            base.OnTicked(tick);

            if (!StatsController.IsAlive)
                return;
            _strategy.ApplyStrategy(tick);
            ActiveAction?.Tick();
        }
    }

    public class PeacefulWalkingEntity<T> : PeacefulEntity where T : RoamCreatureAction, new()
    {
        private PeacefulWalkingStrategy<T> _strategy;

        public override void Create(IMainInstance mainInstance, EntityId entityId)
        {
            base.Create(mainInstance, entityId);
            _strategy = new PeacefulWalkingStrategy<T>(MainInstance, this, Settings);
        }

        public override void MakeIdle(bool idle)
        {
            base.MakeIdle(idle);
        }

        public override void OnTicked(long tick)
        {
            base.OnTicked(tick);            
            if (!StatsController.IsAlive)
            {
                // A dead walker still sends its current position and rotation, with zero input, to
                // the controller on each tick before returning.
                LivingCreatureController.Move(new MovementUpdateData {Position = TrPosition, Rotation = TrRotation});
                return;
            }
            _strategy.ApplyStrategy(tick);
            ActiveAction?.Tick();
        }
    }
}
