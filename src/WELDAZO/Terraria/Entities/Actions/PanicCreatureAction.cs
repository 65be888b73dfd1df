/*
 * Makes a creature flee sideways. It starts moving away from the given enemy, or in a random
 * direction when there is none, and reverses whenever it gets stuck.
 */
using Terraria.Enums;
using Terraria.Entities.Movement;
using Utilities;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class PanicCreatureAction : BaseMovingCreatureAction
    {
        private float[] _moveX = new float[] { -1, 1 };

        /// <summary>
        /// This overload adds an enemy parameter and does not override the base PlayOnCreature.
        /// With the creature at x 5 and the enemy at x 3 the input is 1 (right); equal positions
        /// give -1.
        /// </summary>
        public  void PlayOnCreature(LivingCreature livingCreature, ILivingCreature enemy, long tick, MovementUpdateData movementUpdateData)
        {
            base.PlayOnCreature(livingCreature, tick, movementUpdateData);
            
            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.Rotation = Creature.TrRotation;
            MovementUpdateData.HorizontalInput = enemy == null ? _moveX[RandomManager.Next(0, _moveX.Length)] : livingCreature.Bounds.center.x > enemy.Bounds.center.x ? 1 : -1;
            MovementUpdateData.VerticalInput = 0f;
        }

        public override void Tick() {
            CheckStuck();
            if (IsStuck) {
                MovementUpdateData.HorizontalInput = MovementUpdateData.HorizontalInput * -1;
                StuckCounter = 0;
            }
            
            TickResult = TickResult.Yield;
        }
    }
}
