/*
 * Contract for a creature's health and combat stats. Tick takes the game tick, and ReceiveDamage
 * returns a bool, with the attacker defaulting to null and the damage type to DamageType.None.
 * HealthChanged passes two floats.
 */
using System;
using Terraria.Enums;

namespace WELDAZO.Terraria.Entities
{
    public interface ILivingCreatureStatsController
    {
        bool IsAlive { get; }
        float Health { get; }
        float MaxHealth { get; }
        float Attack { get; }
        float Defence { get; }
        float RegenerationRate { get; }

        void Tick(long tick);
        bool ReceiveDamage(float damage, ILivingCreature attacker = null, DamageType damageType = DamageType.None);
        void Restore();
        void UpdateHealth(float val);
        void IncreaseMaxHealth(float value);

        event Action<float, float> HealthChanged;
        event Action<ILivingCreature, DamageType, bool> DamageReceived;
    }
}
