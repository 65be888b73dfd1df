/*
 * Holds a creature still. Starting the action records its position and rotation in the movement
 * data, zeroes both inputs and sets the creature upright. Every Tick only yields.
 */
using Terraria.Enums;
using Terraria.Entities.Movement;
using UnityEngine;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class IdleCreatureAction : BaseMovingCreatureAction
    {
        public override void PlayOnCreature(LivingCreature creature, long tick, MovementUpdateData movementUpdateData) {
            base.PlayOnCreature(creature, tick, movementUpdateData);
            
            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.Rotation = Creature.TrRotation;
            MovementUpdateData.HorizontalInput = 0f;
            MovementUpdateData.VerticalInput = 0f;
            
            // This runs after the rotation was copied, so MovementUpdateData keeps the earlier
            // rotation while the creature itself is turned back to identity.
            Creature.TrRotation = Quaternion.identity;
        }

        public override void Tick() {
            TickResult = TickResult.Yield;
        }
        
        protected override void Reset() {
        }
    }
}
