/*
 * Tracks a creature's health in its LivingCreatureData and turns EffectManager values into healing
 * or debuff damage on each tick. Tick drives periodic regeneration through RegenerationCounter.
 * ReceiveDamage, Restore and IncreaseMaxHealth change health directly. Every health write that
 * goes through UpdateHealth is clamped to [0, MaxHealth] and raises HealthChanged only when the
 * value really changes. Subclasses hook in through the virtual ProcessOxygen, ProcessRegeneration,
 * ResetRegenerationTime and the health caps.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Helpers;
using UnityEngine;

namespace WELDAZO.Terraria.Entities
{
    public class LivingCreatureStatsController : ILivingCreatureStatsController
    {
        /// <summary>
        /// Both events start with an empty handler, so they can be invoked without a null check
        /// even when nobody has subscribed.
        /// </summary>
        public event System.Action<float, float> HealthChanged = (a, b) => { };
        public event System.Action<ILivingCreature, DamageType, bool> DamageReceived = ((attacker, damageType, died) => { });

        private readonly ILivingCreature _livingCreature;

        public LivingCreatureStatsController(ILivingCreature creature)
        {
            _livingCreature = creature;
        }

        public bool IsAlive => _livingCreature.LivingCreatureData.Health > 0;

        public virtual float Health => _livingCreature.LivingCreatureData.Health;
        public virtual float MaxHealth => _livingCreature.LivingCreatureData.MaxHealth;
        public virtual float Attack
        {
            get
            {
                // Melee creatures use Damage and all others use RangedDamage; an empty hand makes
                // the item term null, which adds 0.
                var item = (_livingCreature.AttackSettings.BaseAttackType == EntityAttackType.Melee)
                    ? _livingCreature.AttackSettings.Damage
                    : _livingCreature.AttackSettings.RangedDamage;
                var itemProp = _livingCreature.ItemInHand?.Properties.Damage;
                return item + (itemProp ?? 0);
            }
        }
        public virtual float Defence => 0;

        /// <summary>
        /// Both caps return the current MaxHealth here, so IncreaseMaxHealth cannot change
        /// MaxHealth unless a subclass overrides them.
        /// </summary>
        protected virtual float MinHealthCap => _livingCreature.LivingCreatureData.MaxHealth;
        protected virtual float MaxHealthCap => _livingCreature.LivingCreatureData.MaxHealth;

        /// <summary>
        /// Accumulates regeneration in 120-unit steps: positive values heal and negative values
        /// deal debuff damage once they pass the effect manager's cap.
        /// </summary>
        protected float RegenerationCounter;

        public virtual void Tick(long tick)
        {
            // Every 20th tick (0, 20, 40...) applies the flat RegenerationValue; UpdateHealth
            // ignores a value of 0.
            if (tick % 20 == 0)
                UpdateHealth(_livingCreature.EffectManager.RegenerationValue);

            ProcessOxygen();


            // A pending reset clears the counter and is then acknowledged, so it is handled only
            // once.
            if (_livingCreature.EffectManager.RegenerationTimeReset)
            {
                ResetRegenerationTime();
                _livingCreature.EffectManager.DiscardRegenerationTimeReset();
            }

            ProcessRegeneration();

            // Example: a counter of 200 plus 3 * 20 gives 260; if that reaches the cap, count = 2,
            // the counter drops to 20 and 2 health is restored.
            RegenerationCounter += 3 * RegenerationRate;
            if (RegenerationCounter >= _livingCreature.EffectManager.RegenerationCounterCap)
            {
                int count = (int) (RegenerationCounter / 120f);
                RegenerationCounter -= 120 * count;
                
                UpdateHealth(count);
            }

            // Example: a counter of -250 gives (int)(-2.08) = -2, so count = 2, the counter rises
            // to -10, and 2 debuff damage goes through the creature's own ReceiveDamage with no
            // attacker.
            if (RegenerationCounter <= -_livingCreature.EffectManager.RegenerationCounterCap)
            {
                int count = -(int)(RegenerationCounter / 120f);
                RegenerationCounter += 120 * count;

                _livingCreature.ReceiveDamage(null, Vector2.zero, DamageType.Debuff, count, 0f);
            }
        }

        public virtual bool ReceiveDamage(float damage, ILivingCreature attacker, DamageType damageType)
        {
            // Dead creatures take no damage and get false; lava is ignored while an ObsidianSkin
            // effect is active.
            if (IsAlive)
            {
                if (_livingCreature.EffectManager.Effects.Exists(e => e.Properties.BuffId == BuffId.ObsidianSkin) &&
                    damageType == DamageType.Lava)
                    return false;

                UpdateHealth(-damage);
                // The died flag is read after the health change, so the hit that reaches 0 reports
                // true; that hit also calls ResetRegenerationTime.
                RaiseDamageReceived(attacker, damageType, _livingCreature.LivingCreatureData.Health <= 0);
                
                if (_livingCreature.LivingCreatureData.Health <= 0)
                    ResetRegenerationTime();

                return true;
            }

            return false;
        }

        public virtual void Restore()
        {
            _livingCreature.LivingCreatureData.Health = _livingCreature.LivingCreatureData.MaxHealth;
            // Passes Health twice; after the assignment both values equal MaxHealth.
            HealthChanged(_livingCreature.LivingCreatureData.Health, _livingCreature.LivingCreatureData.Health);
        }

        public void UpdateHealth(float val)
        {
            // Example with MaxHealth 100: health 95 plus 10 clamps to 100 and raises
            // HealthChanged(100, 100); at 100, another +10 clamps to 100 again and raises nothing.
            if (val == 0) return;
            float clampedValue = Mathf.Clamp(_livingCreature.LivingCreatureData.Health + val, 0, _livingCreature.LivingCreatureData.MaxHealth);

            if (_livingCreature.LivingCreatureData.Health != clampedValue)
            {
                _livingCreature.LivingCreatureData.Health = Mathf.Clamp(_livingCreature.LivingCreatureData.Health + val,
                    0, _livingCreature.LivingCreatureData.MaxHealth);

                HealthChanged(Health, MaxHealth);
            }
        }

        public virtual void IncreaseMaxHealth(float value)
        {
            var clampedValue = Mathf.Clamp(_livingCreature.LivingCreatureData.MaxHealth + value, MinHealthCap, MaxHealthCap);
            if (_livingCreature.LivingCreatureData.MaxHealth != clampedValue)
            {
                _livingCreature.LivingCreatureData.MaxHealth = clampedValue;
            }

            // HealthChanged is raised even when MaxHealth stays the same, and Health is not
            // re-clamped to a lowered maximum.
            HealthChanged(Health, MaxHealth);
        }

        public virtual float RegenerationRate => _livingCreature.EffectManager.RegenerationBonus;

        protected virtual void ProcessOxygen() { }

        protected virtual void ResetRegenerationTime()
        {
            RegenerationCounter = 0;
        }

        protected virtual void ProcessRegeneration()
        {
        }


        protected void RaiseDamageReceived(ILivingCreature attacker, DamageType damageType, bool died)
        {
            DamageReceived(attacker, damageType, died);
        }
    }
}
