/*
 * Ranged chase built on the melee chase. Each tick it ends the action when the target dies, leaves
 * chase distance or exceeds the failed-chase limit. It attacks from within EffectiveAttackRange
 * when line of sight allows and records a failed chase attempt otherwise. Stuck detection only
 * matters after an attack was skipped for lack of sight, because IsStuck requires _skippedAttack
 * as well as the base condition.
 */
using WELDAZO.Terraria.Helpers;
using UnityEngine;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class ChaseRangedCreatureAction : ChaseMeleeCreatureAction
    {
        public override bool IsStuck => _skippedAttack && base.IsStuck;
        private bool _skippedAttack;
        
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
            if (ExceedImpossibleChaseAttempts) {
                TickResult = TickResult.CanNotReachTarget;
                return;
            }

            // CheckStuck only runs after a blocked attempt, so a shooter standing still in range
            // with a clear view never reports Stuck.
            if (_skippedAttack) {
                CheckStuck();
                if (IsStuck) {
                    TickResult = TickResult.Stuck;
                    return;
                }
            }

            MovementUpdateData.Position = Creature.TrPosition;

            if (CanAttack(Target)) {
                
                if (Creature.CanAttack()) {

                    if (Creature.AttackSettings.IgnoreLineOfSight || Creature.CanSeeTarget(Target)) {
                        Creature.Attack(Target);
                        StuckCounter = 0;

                        MovementUpdateData.HorizontalInput = 0;
                        MovementUpdateData.VerticalInput = 0;
                        _skippedAttack = false;
                    }else {
                        // A target in range but out of sight counts as a failed chase and arms the
                        // stuck check for the next tick.
                        CheckFailedChase();
                        _skippedAttack = true;
                    }
                }
            }
            else {
                // Out of range also counts toward ExceedImpossibleChaseAttempts, which ends the
                // action with CanNotReachTarget on a later tick.
                CheckFailedChase();
            }

            TickResult = TickResult.Yield;
        }

        private bool CanAttack(ILivingCreature target) {
            return Target.StatsController.IsAlive && Helper.Distance(Creature, target) <= Creature.AttackSettings.EffectiveAttackRange;
        }

        /// <summary>
        /// Steers only when the horizontal gap exceeds FailedChaseDistance and otherwise keeps the
        /// old input. For example, creature at x 10, target at x 20 and FailedChaseDistance 3 give
        /// a gap of 10 and input 1 (right).
        /// </summary>
        protected override void UpdateDirection() {
            if(Mathf.Abs(HostileEntity.Bounds.center.x - Target.Bounds.center.x) > FailedChaseDistance) 
                MovementUpdateData.HorizontalInput = HostileEntity.Bounds.center.x < Target.Bounds.center.x ? 1 : -1;
        }

        protected override void Reset() {
            _skippedAttack = false;
            
            base.Reset();
        }
    }
}
