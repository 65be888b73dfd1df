using Terraria.Entities.Movement;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class ChaseFlyingGuardianCreatureAction : BaseMovingCreatureAction
    {
        protected ILivingCreature Target;

        public virtual void PlayOnCreature(IMainInstance mainInstance, LivingCreature creature, ILivingCreature target, long tick,
            MovementUpdateData movementUpdateData)
        {
            base.PlayOnCreature(creature, tick, movementUpdateData);
            Target = target;

            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.Rotation = Creature.TrRotation;
            MovementUpdateData.IsControlledVerticalInput = true;
        }

        public override void Tick()
        {
            if (!Target.StatsController.IsAlive)
            {
                TickResult = TickResult.Break;
                return;
            }

            var direction = (Target.Bounds.center - Creature.Bounds.center).ToV2().normalized;

            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.HorizontalInput = direction.x;
            MovementUpdateData.VerticalInput = direction.y;
            MovementUpdateData.IsControlledVerticalInput = true;

            TickResult = TickResult.Yield;
        }

        protected override void Reset()
        {
            Target = null;

            base.Reset();
        }
    }
}
