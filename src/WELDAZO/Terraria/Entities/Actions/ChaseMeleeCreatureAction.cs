/*
 * Ground melee chase that walks toward the target and gives up after repeated turnarounds without
 * contact. It breaks on distance or death, returns CanNotReachTarget after four failed attempts,
 * and stops when stuck; subclasses can read Distance and change UpdateDirection.
 */
using Terraria.Entities.Movement;
using WELDAZO.Terraria.Helpers;
using UnityEngine;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class ChaseMeleeCreatureAction : BaseMovingCreatureAction
    {
        protected const float FailedChaseDistance = 1f;
        private const int MaxFailedChaseAttempts = 4;

        private int _failedChaseAttempts;

        protected float Distance;

        protected HostileEntity HostileEntity => Creature as HostileEntity;
        protected bool ExceedImpossibleChaseAttempts => _failedChaseAttempts >= MaxFailedChaseAttempts;

        public virtual void PlayOnCreature(LivingCreature creature, ILivingCreature target, long tick, MovementUpdateData movementUpdateData)
        {
            // Unlike StartChase, the inputs start at zero and vertical input is not marked as
            // controlled.
            base.PlayOnCreature(creature, tick, movementUpdateData);
            Target = target;

            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.Rotation = Creature.TrRotation;
            MovementUpdateData.HorizontalInput = 0f;
            MovementUpdateData.VerticalInput = 0f;
        }

        public override void Tick()
        {
            Distance = Helper.Distance(Creature, Target);
            if (Distance >= Creature.AttackSettings.GetChaseDistance(Target) || !Target.StatsController.IsAlive)
            {
                TickResult = TickResult.Break;
                return;
            }

            if (ExceedImpossibleChaseAttempts)
            {
                TickResult = TickResult.CanNotReachTarget;
                return;
            }

            if (StopIfStuck())
            {
                return;
            }

            MovementUpdateData.Position = Creature.TrPosition;
            CheckFailedChase();

            TickResult = TickResult.Yield;
        }

        protected void CheckFailedChase()
        {
            // The previous input is kept so that a reversal can be detected after UpdateDirection.
            var direction = MovementUpdateData.HorizontalInput;
            UpdateDirection();

            if (Creature.Bounds.Intersects(Target.Bounds))
            {
                _failedChaseAttempts = 0;
            }
            else if (direction != 0f && direction != MovementUpdateData.HorizontalInput)
            {
                // A reversal from a nonzero direction without touching the target counts as one
                // failed attempt, and touching the target resets the count.
                _failedChaseAttempts++;
            }
        }

        protected virtual void UpdateDirection()
        {
            var distanceX = Target.Bounds.center.x - Creature.Bounds.center.x;
            // Within 1 unit horizontally, the current direction is kept so that small offsets do
            // not flip it. For a target at x 5 and a creature at 3 the gap is 2, so the input is
            // 1. Passing to 5.5 gives -0.5 and the input stays 1 until the creature is past 6.
            if (MovementUpdateData.HorizontalInput == 0f || Mathf.Abs(distanceX) > FailedChaseDistance)
            {
                MovementUpdateData.HorizontalInput = distanceX > 0f ? 1 : -1;
            }
        }

        protected override void Reset()
        {
            Distance = 0f;
            _failedChaseAttempts = 0;

            base.Reset();
        }
    }
}
