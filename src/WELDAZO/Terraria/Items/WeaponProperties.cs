/*
 * Immutable weapon settings for an item; each parameter defaults to None or zero, and Clone
 * rebuilds an equal instance by passing every property back to the constructor.
 */
using System;
using Terraria.Enums;

namespace WELDAZO.Terraria.Items
{
    public class WeaponProperties : ICloneable
    {
        public WeaponProperties(WeaponType weaponType = WeaponType.None, float damage = 0, float knockback = 0,
            float velocity = 0)
        {
            WeaponType = weaponType;
            Damage = damage;
            Knockback = knockback;
            Velocity = velocity;
        }

        public WeaponType WeaponType { get; }

        public float Damage { get; }

        public float Knockback { get; }

        public float Velocity { get; }

        public object Clone()
        {
            return new WeaponProperties(WeaponType, Damage, Knockback, Velocity);
        }
    }
}
