/*
 * Water chase: it breaks when the target dies, leaves the water or goes beyond chase distance,
 * stops when stuck, and otherwise swims at the target while tilting its body toward its heading.
 */
using Terraria.Entities.Movement;
using WELDAZO.Terraria.Helpers;
using UnityEngine;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class ChaseFishCreatureAction : BaseMovingCreatureAction
    {
        private const float RotationAngle = 30;

        public void PlayOnCreature(LivingCreature creature, ILivingCreature target, long tick, ref MovementUpdateData movementUpdateData)
        {
            StartChase(creature, target, tick, movementUpdateData);
        }

        public override void Tick()
        {
            if (!Target.StatsController.IsAlive || !Target.LivingCreatureController.SurroundingController.IsInWater ||
                Helper.Distance(Creature, Target) >= Creature.AttackSettings.GetChaseDistance(Target))
            {
                TickResult = TickResult.Break;
                return;
            }

            if (StopIfStuck())
            {
                return;
            }

            var direction = TargetDirection;
            if (!Creature.LivingCreatureController.SurroundingController.IsUnderWater && direction.y > 0f)
            {
                // When the creature is not underwater, it may not rise, so an upward target
                // direction becomes a full downward input.
                direction.y = -1f;
            }

            MoveFreely(direction);

            // The tilt is 30 degrees, signed by the product of the x and y signs: e.g. (0.7, -0.7)
            // gives -30. Mathf.Sign(0) is 1, so a purely vertical heading still tilts.
            var angle = Mathf.Approximately(direction.y, 0f) ? 0f : Mathf.Sign(direction.x) * Mathf.Sign(direction.y) * RotationAngle;
            Creature.TrRotation = Quaternion.Euler(new Vector3(0, 0, angle));

            TickResult = TickResult.Yield;
        }
    }
}
