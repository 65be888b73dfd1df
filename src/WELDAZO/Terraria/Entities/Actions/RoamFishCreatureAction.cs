/*
 * Fish wandering. Under water it swims with a random horizontal direction and a vertical input
 * drawn as RandomManager.Next(3) - 1, re-rolls the vertical input every 21 ticks, and tilts the
 * body to match the climb or dive. Out of water both inputs are zeroed. After that, the stuck
 * handling of RoamCreatureAction runs on every tick.
 */
using Terraria.Enums;
using Terraria.Entities.Movement;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class RoamFishCreatureAction : RoamCreatureAction
    {
        private long _tickCounter;
        private const float ROTATION_ANGLE = 30;
        private Vector2 _lastPosition;
        private readonly float[] _moveX = new float[] { -1, 1 };

        public override void PlayOnCreature(LivingCreature creature, long tick, MovementUpdateData movementUpdateData) {
            base.PlayOnCreature(creature, tick, movementUpdateData);
            
            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.Rotation = Creature.TrRotation;
            MovementUpdateData.HorizontalInput = _moveX[RandomManager.Next(0, _moveX.Length)];
            MovementUpdateData.VerticalInput = RandomManager.Next(3) - 1;

            _lastPosition = Creature.TrPosition;
        }

        public override void Tick() {
            _tickCounter++;

            if (Creature.LivingCreatureController.SurroundingController.IsUnderWater) {
                // _tickCounter is incremented before this test and zeroed inside it, so the
                // re-roll happens on every 21st tick.
                if (_tickCounter > 20) {
                    // A horizontal input of 0, as left after time out of water, is replaced so the
                    // fish resumes swimming.
                    if (MovementUpdateData.HorizontalInput == 0) {
                        MovementUpdateData.HorizontalInput = _moveX[RandomManager.Next(0, _moveX.Length)];
                    }

                    MovementUpdateData.VerticalInput = RandomManager.Next(3) - 1;
                    _tickCounter = 0;
                }

                var delta = _lastPosition - Creature.TrPosition;
                _lastPosition = Creature.TrPosition;
                float angle = 0;
                // No tilt when not steering vertically, or when the height did not change since
                // the last tick.
                if (MovementUpdateData.VerticalInput == 0f || delta.y == 0f) {
                    angle = 0;
                }
                else {
                    // Example: right and up gives 1 × 1 × 30 = 30 degrees, and left and up gives
                    // -30.
                    angle = MovementUpdateData.HorizontalInput * MovementUpdateData.VerticalInput * ROTATION_ANGLE;
                }

                Creature.TrRotation = Quaternion.Euler(new Vector3(0, 0,
                    angle));
            }
            else {
                MovementUpdateData.HorizontalInput = 0f;
                MovementUpdateData.VerticalInput = 0f;
            }

            base.Tick();
        }
        
        protected override void Reset() {
            _tickCounter = 0;
            _lastPosition = Vector2.zero;
            
            base.Reset();
        }
    }
}
