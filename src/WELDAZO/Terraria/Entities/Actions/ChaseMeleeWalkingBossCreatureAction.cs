/*
 * Adds a timed ultimate attack to the melee chase for walking bosses. A per-tick cooldown starts
 * at the full UltimateCooldown and counts down. Once it reaches zero and the target qualifies, the
 * boss stops and fires UltimateAttack. The melee chase in the base class is then suspended until
 * the ultimate reports completion through its callback. Reset clears the cooldown, the boss
 * reference and the in-progress flag.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Helpers;

namespace WELDAZO.Terraria.Entities.Actions {
    public class ChaseMeleeWalkingBossCreatureAction : ChaseMeleeCreatureAction {
        private float _ultaCooldown;
        private HostileMeleeWalkingBoss _boss;
        private bool _ultimateInProgress;

        public override void PlayOnCreature(LivingCreature livingCreature, ILivingCreature target, long tick,
                                            global::Terraria.Entities.Movement.MovementUpdateData movementUpdateData) {
            base.PlayOnCreature(livingCreature, target, tick, movementUpdateData);

            // Starting at the full cooldown means the ultimate cannot fire at once: with
            // UltimateCooldown 100, the counter first reaches 0 on the 100th Tick.
            _ultaCooldown = Creature.AttackSettings.UltimateCooldown;
            _boss = Creature as HostileMeleeWalkingBoss;
        }

        public override void Tick() {
            if (_ultaCooldown > 0) {
                _ultaCooldown--;
            }

            if (CanUseUltimate(Target) && _ultaCooldown <= 0f && _boss.CanUltimateAttack()) {
                _ultimateInProgress = true;
                _ultaCooldown = Creature.AttackSettings.UltimateCooldown;

                MovementUpdateData.HorizontalInput = 0;
                MovementUpdateData.VerticalInput = 0;
                MovementUpdateData.Position = Creature.TrPosition;

                // The flag stays set, and base.Tick is skipped, until this callback runs; the
                // cooldown was restarted above, so it already counts down while the ultimate
                // plays.
                _boss.UltimateAttack(Target, () => { _ultimateInProgress = false; });
            }

            if (_ultimateInProgress){
                return;
            }
            
            base.Tick();
        }

        /// <summary>
        /// Melee ultimates need the two bounds to overlap, ranged ultimates need the target within
        /// EffectiveAttackRange, and any other type never qualifies. The cooldown is checked by the
        /// caller, not here.
        /// </summary>
        protected virtual bool CanUseUltimate(ILivingCreature target) {
            switch (Creature.AttackSettings.UltimateAttackType) {
                case EntityAttackType.Melee:
                    return Target.StatsController.IsAlive && Creature.Bounds.Intersects(Target.Bounds) &&
                           _boss.CanUltimateAttack();

                case EntityAttackType.Ranged:
                    return Target.StatsController.IsAlive && _boss.CanUltimateAttack() &&
                           Helper.Distance(Creature, target) <= Creature.AttackSettings.EffectiveAttackRange;

                default:
                    return false;
            }
        }

        protected override void Reset() {
            _ultaCooldown = 0f;
            _boss = null;
            _ultimateInProgress = false;
            
            base.Reset();
        }
    }
}
