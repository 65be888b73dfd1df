/*
 * Holds an armor piece's type, set, defense and set bonus, fixed at construction; Clone rebuilds
 * an equal instance through the full constructor.
 */
using System;
using Terraria.Enums;

namespace WELDAZO.Terraria.Items
{
    public class ArmorProperties : ICloneable
    {
        /// <summary>
        /// ArmorSet and SetBonus are not assigned here, so they keep their type defaults.
        /// </summary>
        public ArmorProperties()
        {
            ArmorType = ArmorType.None;
            DefensePoints = 0;
        }
        
        public ArmorProperties(ArmorType armorType, ArmorSet armorSet, float defense, float setBonus)
        {
            ArmorType = armorType;
            ArmorSet = armorSet;
            DefensePoints = defense;
            SetBonus = setBonus;
        }

        public ArmorType ArmorType { get; }
        
        public ArmorSet ArmorSet { get; }

        public float DefensePoints { get; }
        
        public float SetBonus { get; }

        public object Clone()
        {
            var armor = new ArmorProperties(ArmorType, ArmorSet, DefensePoints, SetBonus);
            return armor;
        }
    }
}
