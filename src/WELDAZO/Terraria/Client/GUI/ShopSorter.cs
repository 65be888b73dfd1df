/*
 * Splits every item with a positive buy price into potion and non-potion lists, and picks a daily
 * rotation from the non-potion goods. Sort must run before either getter, or both return empty
 * results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Items;
using Terraria.Enums;

namespace WELDAZO.Terraria.Client.GUI
{
    public static class ShopSorter
    {
        private const int RotationSize = 36;

        private static readonly List<Item> _goods = new List<Item>();
        private static readonly List<Item> _potions = new List<Item>();

        public static void Sort()
        {
            _goods.Clear();
            _potions.Clear();

            foreach (ItemId itemId in Enum.GetValues(typeof(ItemId)))
            {
                var item = ItemSet.GetItem(itemId);
                // Skips null items, items with a zero or negative price, and items already added
                // in case ItemSet returns the same item for more than one id.
                if (item == null || item.BuyPrice <= 0 || _goods.Contains(item) || _potions.Contains(item))
                    continue;

                if (item.ItemCategory == ItemCategory.Potions ||
                    item.Properties.ConsumableProperties.ConsumableType == ConsumableType.Potion)
                    _potions.Add(item);
                else
                    _goods.Add(item);
            }
        }

        public static IReadOnlyList<Item> GetRotationItems()
        {
            // The seed is the count of whole UTC days since DateTime's epoch, so with the same
            // goods list the same 36 goods come back all day and change at UTC midnight.
            var random = new Random((int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerDay));
            return _goods.OrderBy(item => random.Next()).Take(RotationSize).ToList();
        }

        public static IReadOnlyList<Item> GetPotions()
        {
            // Returns the internal list itself, which the next Sort clears and refills.
            return _potions;
        }
    }
}
