/*
 * Plain attack data for an entity: attack types, damage, knockback, cooldowns, ranges,
 * line-of-sight handling, weapon and ammo.
 */
using Terraria.Enums;

namespace WELDAZO.Terraria.Entities.Settings
{
    public class AttackSettings
    {
        public EntityAttackType BaseAttackType;
        public EntityAttackType UltimateAttackType;
        public float Damage;
        public float RangedDamage;
        public float Knockback;
        public int AttackCooldown;
        public int UltimateCooldown;
        public float EffectiveAttackRange;
        public float MaxChaseDistance;
        public bool IgnoreLineOfSight;
        public ItemId Weapon;
        public ItemId Ammo;

        /// <summary>
        /// The range scales with the target's multiplier; for example, 20 with multiplier 0.5 gives
        /// 10.
        /// </summary>
        public float GetChaseDistance(ILivingCreature target)
        {
            return MaxChaseDistance * target.EffectManager.ChaseRangeMultiplier;
        }
    }
}
