/*
 * Makes a slime hop in random directions. While grounded it waits out a 0.5 second cooldown, then
 * presses jump with a random horizontal direction and keeps pressing until it leaves the ground.
 * In the air it holds the chosen direction with no vertical input, and swimming forces upward
 * input.
 */
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class RoamSlimeAction : RoamCreatureAction
    {
        private static readonly int[] MoveX = new int[] { -1, 1 };

        private float _groundCooldown;
        private int _direction;
        private bool _needJump;

        public override void PlayOnCreature(LivingCreature creature, long tick, global::Terraria.Entities.Movement.MovementUpdateData movementUpdateData)
        {
            base.PlayOnCreature(creature, tick, movementUpdateData);
            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.Rotation = Creature.TrRotation;
            MovementUpdateData.HorizontalInput = 0;
            MovementUpdateData.VerticalInput = 0;
        }

        public override void Tick()
        {
            // Clearing the flag first means the jump inputs stop on the first tick the creature is
            // airborne.
            if (!Creature.LivingCreatureController.MovementController.IsGrounded)
            {
                _needJump = false;
            }

            if (Creature.LivingCreatureController.MovementController.IsGrounded && _groundCooldown > 0)
            {
                _groundCooldown -= Time.deltaTime;
            }

            const float GROUND_COOLDOWN_DURATION = 0.5f;

            // Reads as (grounded and cooldown done) or still waiting to lift off; a zero cooldown
            // after Reset means the first grounded tick jumps.
            if (Creature.LivingCreatureController.MovementController.IsGrounded
                && _groundCooldown <= 0
                || _needJump)
            {
                _groundCooldown = GROUND_COOLDOWN_DURATION;
                MovementUpdateData.Position = Creature.TrPosition;
                _direction = MoveX[RandomManager.Next(0, MoveX.Length)];
                _needJump = true;
                MovementUpdateData.HorizontalInput = _direction;
                MovementUpdateData.VerticalInput = 1f;
            }
            else if (!Creature.LivingCreatureController.MovementController.IsGrounded)
            {
                // A creature that has never jumped but sits in water, or in lava it is immune to,
                // picks a random direction instead of holding 0.
                if (_direction == 0
                    && (Creature.LivingCreatureController.SurroundingController.IsInWater ||
                        Creature.MovementBaseData.LavaImmunity &&
                        Creature.LivingCreatureController.SurroundingController.IsInLava))
                {
                    _direction = MoveX[RandomManager.Next(0, MoveX.Length)];
                }

                MovementUpdateData.Position = Creature.TrPosition;
                MovementUpdateData.HorizontalInput = _direction;
                MovementUpdateData.VerticalInput = 0f;
            }
            else
            {
                // Grounded during the cooldown: no input.
                MovementUpdateData.Position = Creature.TrPosition;
                MovementUpdateData.HorizontalInput = 0f;
                MovementUpdateData.VerticalInput = 0f;
            }

            // Applied after the branches, so swimming overrides any vertical input chosen above.
            if (Creature.LivingCreatureController.SurroundingController.IsSwim)
            {
                MovementUpdateData.VerticalInput = 1;
            }

            TickResult = TickResult.Yield;
        }

        protected override void Reset()
        {
            base.Reset();
            _groundCooldown = 0f;
            _direction = 0;
            _needJump = false;
        }
    }
}
