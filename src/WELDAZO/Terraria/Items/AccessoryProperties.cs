/*
 * Holds an accessory's stat values, fixed at construction and read-only afterwards. The
 * parameterless constructor gives type None, 0 for every numeric stat and 1 for
 * ChaseRangeMultiplier; the full constructor sets all eight properties.
 */
using System;
using Terraria.Enums;

namespace WELDAZO.Terraria.Items
{
    public class AccessoryProperties : ICloneable
    {
        public AccessoryProperties()
        {
            DefencePoints = 0;
            Movespeed = 0;
            HealthRegeneration = 0 ;
            AttackPoints = 0;
            // JumpHeight and Health are not assigned here and keep the float default of 0.
            ChaseRangeMultiplier = 1;
            AccessoryType = AccessoryType.None;
        }

        public AccessoryProperties(AccessoryType accessoryType, float defencePoints, float movespeed,
            float healthRegeneration, float attackPoints, float jumpHeight, float health, float chaseRangeMultiplier)
        {
            DefencePoints = defencePoints;
            Movespeed = movespeed;
            HealthRegeneration = healthRegeneration;
            AttackPoints = attackPoints;
            AccessoryType = accessoryType;
            JumpHeight = jumpHeight;
            Health = health;
            ChaseRangeMultiplier = chaseRangeMultiplier;
        }

        public float DefencePoints { get; }

        public float Movespeed { get; }

        public float HealthRegeneration { get; }

        public float AttackPoints { get; }
        
        public float JumpHeight { get; }
        
        public float Health { get; }
        
        public float ChaseRangeMultiplier { get; }

        public AccessoryType AccessoryType { get; }

        /// <summary>
        /// Rebuilds through the full constructor with every property, giving a separate instance
        /// equal to this one field by field.
        /// </summary>
        public object Clone()
        {
            var accessory = new AccessoryProperties(AccessoryType, DefencePoints, Movespeed, HealthRegeneration,
                AttackPoints, JumpHeight, Health, ChaseRangeMultiplier);
            return accessory;
        }
    }
}
