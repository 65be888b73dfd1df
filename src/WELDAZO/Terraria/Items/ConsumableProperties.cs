/*
 * Holds the fixed settings of a consumable item (type, buff, total duration, reset flag) and uses
 * them to build the matching Consumable effect for a given item id. GetConsumable is a switch
 * factory. Each recognised ItemId maps to one effect class, and that class receives this instance
 * so it can read its settings from it. HealingPotion, also defined here, is one such effect: it
 * gives a fixed amount of health and shows that amount as green floating text over the target.
 */
using System;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Enums = Terraria.Enums;

namespace WELDAZO.Terraria.Items
{
    public class ConsumableProperties : ICloneable
    {
        /// <summary>
        /// Default for items with no consumable role: type None and zero duration, while BuffId and
        /// CanReset keep their type defaults.
        /// </summary>
        public ConsumableProperties()
        {
            ConsumableType = Enums.ConsumableType.None;
            TotalDuration = 0;
        }

        public ConsumableProperties(Enums.ConsumableType type, Enums.BuffId buffId, int totalDuration, bool canReset)
        {
            ConsumableType = type;
            BuffId = buffId;
            TotalDuration = totalDuration;
            CanReset = canReset;
        }

        public Enums.ConsumableType ConsumableType { get; }

        public Enums.BuffId BuffId { get; }

        public int TotalDuration { get; }

        public bool CanReset { get; }

        /// <summary>
        /// Returns null for any ItemId not listed, so callers must expect null for non-consumables.
        /// The CozyFire and Burning effects are built without the duration argument. SpiritInBottle
        /// and WyvernEgg fall through to the same SummonItem case.
        /// </summary>
        public Effects.Consumable GetConsumable(ItemId itemId, int duration)
        {
            switch (itemId)
            {
                case ItemId.LesserHealingPotion:
                    return new LesserHealingPotion(itemId, this, duration);
                case ItemId.HealingPotion:
                    return new HealingPotion(itemId, this, duration);
                case ItemId.Mushroom:
                    return new MushroomPotion(itemId, this, duration);
                case ItemId.CrystalHeart:
                    return new CrystalHeart(itemId, this, duration);
                case ItemId.OnFire:
                    return new OnFireDebuff(itemId, this, duration);
                case ItemId.ObsidianSkinPotion:
                    return new ObsidianSkinPotion(itemId, this, duration);
                case ItemId.CozyFire:
                    return new CozyFireBuff(itemId, this);
                case ItemId.Burning:
                    return new BurningDebuff(itemId, this);
                case ItemId.RecallPotion:
                    return new RecalPotion(itemId, this, duration);
                case ItemId.ManaCrystal:
                    return new ManaCrystal(itemId, this, duration);
                case ItemId.ManaRegeneration:
                    return new ManaRegenerationBuff(itemId, this, duration);
                case ItemId.SpiritInBottle:
                case ItemId.WyvernEgg:
                    return new SummonItem(itemId, this, duration);
            }

            return null;
        }

        /// <summary>
        /// All four properties are value types, so rebuilding through the full constructor gives a
        /// copy that shares nothing with the original.
        /// </summary>
        public object Clone()
        {
            var clone = new ConsumableProperties(ConsumableType, BuffId, TotalDuration, CanReset);
            return clone;
        }
    }

    internal class HealingPotion : Consumable
    {
        /// <summary>
        /// Used both as the amount passed to UpdateHealth and as the text shown, so the two always
        /// agree.
        /// </summary>
        private const int HealthValue = 100;

        public HealingPotion(ItemId itemId, ConsumableProperties consumableProperties, int duration) : base(itemId,
            consumableProperties, duration) { }

        /// <summary>
        /// Runs the base Apply first, then passes 100 to UpdateHealth and shows "100" at the centre
        /// of the target's bounds. It reports true on every call.
        /// </summary>
        public override bool Apply(ILivingCreature target, IMainInstance mainInstance)
        {
            base.Apply(target, mainInstance);
            target.StatsController.UpdateHealth(HealthValue);
            mainInstance.FloatingTextManager.ShowFloatingCombatText(HealthValue.ToString(), target.Bounds.center,
                Color.green);
            return true;
        }
    }
}
