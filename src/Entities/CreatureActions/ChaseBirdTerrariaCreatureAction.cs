using Terraria.Entities.Movement;
using WELDAZO.Terraria.Helpers;
using UnityEngine;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class ChaseBirdTerrariaCreatureAction : BaseMovingCreatureAction
    {
        protected ILivingCreature Target;

        public void PlayOnCreature(LivingCreature creature, ILivingCreature target, long tick, ref MovementUpdateData movementUpdateData)
        {
            base.PlayOnCreature(creature, tick, movementUpdateData);
            Target = target;

            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.Rotation = Creature.TrRotation;
            MovementUpdateData.IsControlledVerticalInput = true;
        }

        public override void Tick()
        {
            if (!Target.StatsController.IsAlive || Helper.Distance(Creature, Target) >= Creature.AttackSettings.GetChaseDistance(Target))
            {
                TickResult = TickResult.Break;
                return;
            }

            if (Target.LivingCreatureController.SurroundingController.IsUnderWater)
            {
                TickResult = TickResult.CanNotReachTarget;
                return;
            }

            CheckStuck();
            if (IsStuck)
            {
                TickResult = TickResult.Stuck;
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
