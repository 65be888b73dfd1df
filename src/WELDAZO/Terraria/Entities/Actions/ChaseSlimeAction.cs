/*
 * Makes a slime chase by hopping. On land it waits on the ground for a random 0.1 to 0.4 seconds,
 * then jumps toward the target's side and keeps that horizontal input while airborne. In liquid it
 * swims sideways toward the target and backs off briefly after touching it. It gives up with
 * CanNotReachTarget after repeated direction changes, and like the other chases it breaks when the
 * target dies or moves beyond chase distance.
 */
using WELDAZO.Terraria.Helpers;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class ChaseSlimeAction : ChaseMeleeCreatureAction
    {
        private const float GroundCooldownDurationMin = 0.1f;
        private const float GroundCooldownDurationMax = 0.4f;
        private const int HIT_COOLDOWN = 20;

        private float _groundCooldown;

        private int _hitCooldown;
        private int _chaseAttemptsFailed;

        private int _direction;

        /// <summary>
        /// Keeps the jump input pressed from the tick a jump starts until the slime is seen off the
        /// ground.
        /// </summary>
        private bool _needJump;

        public override void Enter() {
            base.Enter();
            TickResult = TickResult.Yield;
        }

        public override void Tick() {
            Distance = Helper.Distance(Creature, Target);

            if (Distance >= Creature.AttackSettings.GetChaseDistance(Target)) {
                TickResult = TickResult.Break;
                return;
            }

            if (!Target.StatsController.IsAlive) {
                TickResult = TickResult.Break;
                return;
            }

            // Leaving the ground clears the jump request so the airborne branch takes over.
            if (!Creature.LivingCreatureController.MovementController.IsGrounded) {
                _needJump = false;
            }

            // The hop delay is in seconds of frame time and only counts down while standing, so
            // time in the air does not shorten the next wait.
            if (Creature.LivingCreatureController.MovementController.IsGrounded && _groundCooldown > 0f) {
                _groundCooldown -= Time.deltaTime;
            }

            if (Creature.LivingCreatureController.SurroundingController.IsSwim) {
                LiquidChase();
                MovementUpdateData.Position = Creature.TrPosition;
                MovementUpdateData.HorizontalInput = _direction;

                // Four direction changes without touching the target, counted in LiquidChase, end
                // the chase as unreachable.
                if (_chaseAttemptsFailed >= 4) {
                    TickResult = TickResult.CanNotReachTarget;
                    return;
                }
            }
            else if (_groundCooldown <= 0f && Creature.LivingCreatureController.MovementController.IsGrounded ||
                     _needJump) {
                // Reached when the delay has run out on the ground, or while _needJump is still
                // set, since && binds before ||. The delay is re-rolled and the jump input
                // repeated on each such tick until the slime leaves the ground.
                _groundCooldown = RandomManager.NextFloat(GroundCooldownDurationMin, GroundCooldownDurationMax);
                MovementUpdateData.Position = Creature.TrPosition;

                // The direction is fixed at takeoff and reused by the airborne branch, so the
                // slime does not steer mid-jump.
                _direction = Creature.Bounds.center.x < Target.Bounds.center.x ? 1 : -1;

                _needJump = true;
                MovementUpdateData.HorizontalInput = _direction;
                MovementUpdateData.VerticalInput = 1f;
            }
            else if (!Creature.LivingCreatureController.MovementController.IsGrounded) {
                MovementUpdateData.Position = Creature.TrPosition;
                MovementUpdateData.HorizontalInput = _direction;
                MovementUpdateData.VerticalInput = 0;
            }
            else {
                // Grounded and still waiting out the hop delay, so the slime stands still.
                MovementUpdateData.Position = Creature.TrPosition;
                MovementUpdateData.HorizontalInput = 0f;
                MovementUpdateData.VerticalInput = 0f;
            }

            // Being under water, or under lava when immune to it, forces upward input and
            // overrides whatever the branches above chose.
            if (Creature.LivingCreatureController.SurroundingController.IsUnderWater ||
                Creature.MovementBaseData.LavaImmunity && Creature.LivingCreatureController.SurroundingController.IsUnderLava) {
                MovementUpdateData.VerticalInput = 1;
            }

            TickResult = TickResult.Yield;
        }

        /// <summary>
        /// Sets _direction toward the target, reversed while _hitCooldown is positive. After
        /// contact _hitCooldown is 20; the next call drops it to 19 and swims away, and the 20th
        /// call, at 0, turns back. Each change of direction, including these reversals, adds to
        /// _chaseAttemptsFailed unless the bodies overlap on that call.
        /// </summary>
        private void LiquidChase() {
            _hitCooldown--;

            var dir = (int) Mathf.Sign(Target.Bounds.center.x - Creature.Bounds.center.x);
            dir = _hitCooldown <= 0 ? dir : -dir;
            if (_direction != dir) {
                _chaseAttemptsFailed++;
            }

            _direction = dir;

            if (Creature.Bounds.Intersects(Target.Bounds)) {
                _hitCooldown = HIT_COOLDOWN;
                _chaseAttemptsFailed = 0;
            }
        }

        protected override void Reset() {
            _groundCooldown = 0;
            _chaseAttemptsFailed = 0;
            _hitCooldown = 0;
            _direction = 0;
            _needJump = false;
            
            base.Reset();
        }
    }
}
