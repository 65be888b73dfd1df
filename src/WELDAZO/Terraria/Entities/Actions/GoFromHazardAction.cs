/*
 * Moves a creature away from a hazard by reversing its incoming direction. Walkers reverse their
 * horizontal input, while fliers only turn a downward vertical input upward. A stuck creature
 * turns around. The action ends once the creature has stayed out of both lava and water for 30
 * consecutive ticks.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Helpers;
using Terraria.Entities.Movement;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class GoFromHazardAction : BaseMovingCreatureAction
    {
        private int _outFromHazardTick;
        private readonly int _maxTick = 30;

        public override void PlayOnCreature(LivingCreature creature, long tick, MovementUpdateData movementUpdateData) {
            base.PlayOnCreature(creature, tick, movementUpdateData);
            
            _outFromHazardTick = 0;
            
            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.Rotation = Creature.TrRotation;

            // Example: a flier arriving with VerticalInput -1 gets +1, while one at 0 or already
            // climbing keeps its value; the horizontal input is not touched in this branch.
            if (Creature.MovementBaseData.IsFlying) {
                if (movementUpdateData.VerticalInput < 0) {
                    MovementUpdateData.VerticalInput = movementUpdateData.VerticalInput * -1;
                }
            }
            else {
                MovementUpdateData.HorizontalInput = movementUpdateData.HorizontalInput * -1;
            }
        }

        public override void Tick() {
            CheckStuck();
            if (IsStuck) {
                MovementUpdateData.HorizontalInput = MovementUpdateData.HorizontalInput * -1;
                StuckCounter = 0;
            }

            // Any tick back in lava or water resets the count, so the 30 ticks must be
            // consecutive; on the 30th dry tick the action breaks.
            if (!Creature.LivingCreatureController.SurroundingController.IsInLava &&
                !Creature.LivingCreatureController.SurroundingController.IsInWater) {
                _outFromHazardTick++;
                if (_outFromHazardTick >= _maxTick) {
                    TickResult = TickResult.Break;
                    return;
                }
            }
            else {
                _outFromHazardTick = 0;
            }

            TickResult = TickResult.Yield;
        }

        protected override void Reset() {
            _outFromHazardTick = 0;
            
            base.Reset();
        }
    }
}
