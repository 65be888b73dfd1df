/*
 * Extends the living creature stats with player values that are read from and written to
 * _player.PlayerData: mana, oxygen, armor defence with a set bonus, and kill counts. Attack,
 * defence, regeneration and the health and mana caps add bonuses from the player's EffectManager.
 * ProcessOxygen, ProcessRegeneration and ResetRegenerationTime override base hooks, and
 * _regenerationTime links the last two to RegenerationRate.
 */
using System;
using Terraria.Enums;
using UnityEngine;
using Constants = Terraria.Constants;
using PlayerData = Terraria.Entities.PlayerData;

namespace WELDAZO.Terraria.Entities
{
    public class PlayerStatsController : LivingCreatureStatsController
    {
        public event Action<EntityId> EntityKilled = a => { };
        public event Action<float, float> ManaChanged = (a, b) => { };
        public event Action<int, int> OxygenChanged = (a, b) => { };

        /// <summary>
        /// ProcessOxygen acts only on every 40th call; _oxygenCounter counts the calls since its
        /// last action.
        /// </summary>
        private const int OxygenInterval = 40;
        private const float DrowningDamage = 10f;
        private const int MaxRegenerationTime = 1800;

        private readonly IPlayer _player;
        private int _oxygenCounter;
        private int _regenerationTime;
        private float _setBonus;

        public PlayerStatsController(IPlayer player) : base(player)
        {
            _player = player;
        }

        public override float Attack => base.Attack + _player.EffectManager.AttackBonus;
        public override float Defence => _player.PlayerData.Defense + _player.EffectManager.DefenceBonus;

        /// <summary>
        /// _regenerationTime / 600 is integer division, so the multiplier steps up: 0–599 gives 1,
        /// 600–1199 gives 2, 1200–1799 gives 3, and the cap of 1800 gives 4.
        /// </summary>
        public override float RegenerationRate => base.RegenerationRate + (!IsAlive || _player.EffectManager.PreventRegeneration
            ? 0f
            : _player.EffectManager.BaseRegenerationFactor * (1 + _regenerationTime / 600));

        public float Mana => _player.PlayerData.Mana;
        public float MaxMana => _player.PlayerData.MaxMana;
        public int Oxygen => _player.PlayerData.Oxygen;
        public int MaxOxygen => PlayerData.StartOxygen;

        protected override float MinHealthCap => PlayerData.StartHealth;
        protected override float MaxHealthCap => Constants.MaxPlayerHealth + _player.EffectManager.HealthBonus;

        public void AddKilledEntity(EntityId entityId)
        {
            // A missing entry leaves count at 0, so the first kill stores 1.
            _player.PlayerData.KilledEntities.TryGetValue(entityId, out var count);
            _player.PlayerData.KilledEntities[entityId] = count + 1;
            EntityKilled(entityId);
        }

        /// <summary>
        /// Defense is adjusted incrementally: the removed piece's points are subtracted and the new
        /// piece's points are added. The set bonus is then swapped by applying only its difference
        /// from the bonus stored in _setBonus.
        /// </summary>
        public void UpdateArmor(Items.Item disarmed, Items.Item equiped)
        {
            if (disarmed != null)
                _player.PlayerData.Defense -= disarmed.Properties.Armor.DefensePoints;
            if (equiped != null)
                _player.PlayerData.Defense += equiped.Properties.Armor.DefensePoints;

            var armor = _player.Armor.ArmorItems;
            // The bonus applies only when every armor slot is filled and all pieces share slot 0's
            // set, which must not be None. For example, completing a set with bonus 5 adds 5, and
            // breaking it later subtracts 5.
            var setBonus = Array.TrueForAll(armor, a => a != null && a.Properties.Armor.ArmorSet != ArmorSet.None &&
                                                        a.Properties.Armor.ArmorSet == armor[0].Properties.Armor.ArmorSet)
                ? armor[0].Properties.Armor.SetBonus
                : 0f;
            _player.PlayerData.Defense += setBonus - _setBonus;
            _setBonus = setBonus;
        }

        public void UpdateMana(float value)
        {
            // Mana is clamped to 0..MaxMana; if the clamped value equals the current one, no event
            // is raised.
            var mana = Mathf.Clamp(Mana + value, 0, MaxMana);
            if (mana == Mana)
                return;

            _player.PlayerData.Mana = mana;
            ManaChanged(Mana, MaxMana);
        }

        public void IncreaseMaxMana(float value)
        {
            // Max mana stays between StartMana and the global cap plus the effect bonus, and
            // current mana is lowered if it now exceeds the new maximum.
            _player.PlayerData.MaxMana = Mathf.Clamp(MaxMana + value, PlayerData.StartMana,
                Constants.MaxPlayerMana + _player.EffectManager.ManaBonus);
            _player.PlayerData.Mana = Mathf.Min(Mana, MaxMana);
            ManaChanged(Mana, MaxMana);
        }

        protected override void ProcessOxygen()
        {
            if (++_oxygenCounter < OxygenInterval)
                return;

            _oxygenCounter = 0;
            // Out of water, oxygen refills to full in one step; if it is already full, nothing is
            // raised.
            if (!_player.LivingCreatureController.SurroundingController.IsUnderWater)
            {
                if (Oxygen == MaxOxygen)
                    return;

                _player.PlayerData.Oxygen = MaxOxygen;
            }
            else if (Oxygen > 0)
            {
                _player.PlayerData.Oxygen--;
            }
            else
            {
                // Under water with no oxygen left, each interval deals 10 drowning damage and
                // raises no oxygen event.
                _player.ReceiveDamage(null, Vector2.zero, DamageType.Drowning, DrowningDamage, 0f);
                return;
            }

            OxygenChanged(Oxygen, MaxOxygen);
        }

        protected override void ProcessRegeneration()
        {
            // Each call adds 1 plus the effect bonus, capped at 1800; a regeneration-preventing
            // effect resets the value to 0.
            _regenerationTime = _player.EffectManager.PreventRegeneration
                ? 0
                : Math.Min(_regenerationTime + 1 + _player.EffectManager.RegenerationTimeBonus, MaxRegenerationTime);
        }

        protected override void ResetRegenerationTime()
        {
            base.ResetRegenerationTime();
            // Also clears the player timer, so the regeneration multiplier drops back to 1.
            _regenerationTime = 0;
        }
    }
}
