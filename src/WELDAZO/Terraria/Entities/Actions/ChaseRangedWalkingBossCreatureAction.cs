/*
 * Adds a ranged ultimate to the ranged chase for walking bosses, with StuckDuration raised to 60.
 * The cooldown counts down once per Tick from the full UltimateCooldown set at start. When the
 * target is alive, within EffectiveAttackRange and the cooldown is spent, the boss fires
 * UltimateAttack and stands still for that tick. On every other tick it runs the ranged chase
 * instead.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Helpers;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class ChaseRangedWalkingBossCreatureAction : ChaseRangedCreatureAction
    {
        protected override int StuckDuration => 60;

        private float _ultaCooldown;
        private HostileRangedWalkingBoss _boss;

        public override void PlayOnCreature(LivingCreature livingCreature, ILivingCreature target, long tick,
            global::Terraria.Entities.Movement.MovementUpdateData movementUpdateData) {
            base.PlayOnCreature(livingCreature, target, tick, movementUpdateData);

            _ultaCooldown = Creature.AttackSettings.UltimateCooldown;
            _boss = Creature as HostileRangedWalkingBoss;
        }

        public override void Tick() {
            // Once TickResult is anything other than Yield, later calls return here without doing
            // anything.
            if (TickResult != TickResult.Yield) {
                return;
            }

            if (_ultaCooldown > 0) {
                _ultaCooldown--;
            }

            // No in-progress flag is kept: after firing, the cooldown is restarted, so
            // CanUseUltimate fails and the ranged chase resumes on the next tick.
            if (CanUseUltimate(Target)) {
                if (_boss.CanUltimateAttack()) {
                    _boss.UltimateAttack(Target);
                    _ultaCooldown = Creature.AttackSettings.UltimateCooldown;

                    MovementUpdateData.HorizontalInput = 0;
                    MovementUpdateData.VerticalInput = 0;
                    MovementUpdateData.Position = Creature.TrPosition;
                }
            }
            else {
                base.Tick();
            }

            TickResult = TickResult.Yield;
        }

        /// <summary>
        /// Only ranged ultimates qualify, and unlike the melee boss the cooldown test is part of
        /// this check.
        /// </summary>
        protected virtual bool CanUseUltimate(ILivingCreature target) {
            switch (Creature.AttackSettings.UltimateAttackType) {
                case EntityAttackType.Ranged:
                    return Target.StatsController.IsAlive && _boss.CanUltimateAttack() &&
                           Helper.Distance(Creature, target) <= Creature.AttackSettings.EffectiveAttackRange &&
                           _ultaCooldown <= 0f;
                default:
                    return false;
            }
        }
        
        protected override void Reset() {
            _boss = null;
            _ultaCooldown = 0;
            
            base.Reset();
        }
    }
}
