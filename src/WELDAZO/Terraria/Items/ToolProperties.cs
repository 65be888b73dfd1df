/*
 * Immutable tool settings for an item, fixed at construction.
 */
using System;
using Terraria.Enums;

namespace WELDAZO.Terraria.Items
{
    public class ToolProperties : ICloneable
    {
        /// <summary>
        /// All parameters default to None or zero; Clone passes each property back through this
        /// constructor, so a new property must be added in both places.
        /// </summary>
        public ToolProperties(ToolType toolType = ToolType.None, float damage = 0, float power = 0, float knockback = 0,
            int miningSpeed = 0)
        {
            ToolType = toolType;
            Damage = damage;
            Power = power;
            Knockback = knockback;
            MiningSpeed = miningSpeed;
        }

        public ToolType ToolType { get; }

        public float Damage { get; }

        public float Power { get; }

        public float Knockback { get; }

        public int MiningSpeed { get; }

        public object Clone()
        {
            return new ToolProperties(ToolType, Damage, Power, Knockback, MiningSpeed);
        }
    }
}
