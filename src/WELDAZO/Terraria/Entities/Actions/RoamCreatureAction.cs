/*
 * Wanders a creature left or right and turns around whenever it gets stuck. The direction is
 * chosen once the creature is on the ground. That happens at once when it already is, and
 * otherwise in a FallingStateChanged handler that runs on landing and unsubscribes itself. Exit
 * also unsubscribes, so the handler does not outlive an action that ends mid-fall.
 */
using Terraria.Enums;
using Terraria.Entities.Movement;
using Utilities;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class RoamCreatureAction : BaseMovingCreatureAction
    {
        private float[] _moveX = { -1, 1 };

        public override void PlayOnCreature(LivingCreature creature, long tick, MovementUpdateData movementUpdateData) {
            base.PlayOnCreature(creature, tick, movementUpdateData);
            
            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.Rotation = Creature.TrRotation;
            MovementUpdateData.HorizontalInput = 0;
            MovementUpdateData.VerticalInput = 0;
            
            if (creature.LivingCreatureController.MovementController.IsGrounded) {
                MovementUpdateData.HorizontalInput = GetMoveDirection(creature);
            }
            else {
                // While in the air both inputs stay 0 until landing.
                creature.LivingCreatureController.MovementController.FallingStateChanged += OnFallingStateChanged;
            }
        }

        private void OnFallingStateChanged(bool isFalling, float fallingDistance) {
            if (isFalling == false) {
                Creature.LivingCreatureController.MovementController.FallingStateChanged -= OnFallingStateChanged;
                MovementUpdateData.HorizontalInput = GetMoveDirection(Creature);
            }
        }

        public override void Exit() {
            base.Exit();
            // Removing a handler that is not subscribed has no effect in C#, so this is also fine
            // when the creature was grounded at start.
            Creature.LivingCreatureController.MovementController.FallingStateChanged -= OnFallingStateChanged;
        }

        public override void Tick() {
            CheckStuck();
            if (IsStuck) {
                MovementUpdateData.HorizontalInput = MovementUpdateData.HorizontalInput * -1;
                StuckCounter = 0;
            }

            TickResult = TickResult.Yield;
        }
        protected override void Reset() {
        }

        /// <summary>
        /// Prefers whichever side CanMove allows and picks from _moveX at random when both or
        /// neither are allowed. For example, right open and left blocked gives 1.
        /// </summary>
        private float GetMoveDirection(LivingCreature creature) {
            bool moveRight = CanMove(MoveDirection.Right, creature);
            bool moveLeft = CanMove(MoveDirection.Left, creature);

            if (moveRight && moveLeft) {
                return _moveX[RandomManager.Next(0, _moveX.Length)];
            }
            if (moveRight) {
                return 1;
            }
            if (moveLeft) {
                return -1;
            }

            return _moveX[RandomManager.Next(0, _moveX.Length)];
        }
    }
}
