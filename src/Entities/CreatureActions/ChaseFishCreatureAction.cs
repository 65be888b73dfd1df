using Terraria.Entities.Movement;
using WELDAZO.Terraria.Helpers;
using UnityEngine;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class ChaseFishCreatureAction : BaseMovingCreatureAction
    {
        private const float RotationAngle = 30;

        private ILivingCreature _target;

        public void PlayOnCreature(LivingCreature creature, ILivingCreature target, long tick, ref MovementUpdateData movementUpdateData)
        {
            base.PlayOnCreature(creature, tick, movementUpdateData);
            _target = target;

            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.Rotation = Creature.TrRotation;
            MovementUpdateData.IsControlledVerticalInput = true;
        }

        public override void Tick()
        {
            if (!_target.StatsController.IsAlive || !_target.LivingCreatureController.SurroundingController.IsInWater ||
                Helper.Distance(Creature, _target) >= Creature.AttackSettings.GetChaseDistance(_target))
            {
                TickResult = TickResult.Break;
                return;
            }

            CheckStuck();
            if (IsStuck)
            {
                TickResult = TickResult.Stuck;
                return;
            }

            var direction = (_target.Bounds.center - Creature.Bounds.center).ToV2().normalized;
            if (!Creature.LivingCreatureController.SurroundingController.IsUnderWater && direction.y > 0f)
            {
                direction.y = -1f;
            }

            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.HorizontalInput = direction.x;
            MovementUpdateData.VerticalInput = direction.y;
            MovementUpdateData.IsControlledVerticalInput = true;

            var angle = Mathf.Approximately(direction.y, 0f) ? 0f : Mathf.Sign(direction.x) * Mathf.Sign(direction.y) * RotationAngle;
            Creature.TrRotation = Quaternion.Euler(new Vector3(0, 0, angle));

            TickResult = TickResult.Yield;
        }

        protected override void Reset()
        {
            _target = null;

            base.Reset();
        }
    }
}
