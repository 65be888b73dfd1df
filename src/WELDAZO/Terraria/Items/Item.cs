/*
 * Represents a stack of one item kind: its id, category, rarity, prices, backpack slot and
 * per-kind properties. An event is raised whenever the stack count is assigned. The sell price is
 * derived once from the buy price at construction. Both Clone overloads produce an independent
 * copy with cloned properties and the same slot. GetDescription asks the localization controller
 * for the name and text and joins them.
 */
using System;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Enums = Terraria.Enums;

namespace WELDAZO.Terraria.Items
{
    public class Item : ICloneable
    {
        private int _stackCount;

        /// <summary>
        /// Starts with an empty handler so the setter can invoke it without a null check.
        /// </summary>
        public event Action<Item> StackCountChanged = item => { };

        public Item(ItemId itemId, int stackCount = 1, int maxStackCount = int.MaxValue, ItemProperties properties = null,
            Enums.ItemCategory category = Enums.ItemCategory.Default, int buyPrice = 0, Enums.Rarity rarity = Enums.Rarity.Common)
        {
            ItemId = itemId;
            // Goes through the setter, so StackCountChanged already fires here, when only the
            // initial no-op handler is attached.
            StackCount = stackCount;
            MaxStackCount = maxStackCount;
            // Starts at -1. BackpackId and StackCount are the only settable values, and both Clone
            // overloads carry BackpackId over.
            BackpackId = -1;
            Properties = properties ?? new ItemProperties();
            ItemCategory = category;
            BuyPrice = buyPrice;
            // A quarter of the buy price by integer division, raised to at least 1 for a nonzero
            // price. Examples: 100 gives 25, 3 gives 0 which clamps to 1, and 0 stays 0.
            SellPrice = BuyPrice == 0 ? 0 : Mathf.Clamp(buyPrice / 4, 1, buyPrice);
            Rarity = rarity;
        }

        public ItemId ItemId { get; }

        public Enums.ItemCategory ItemCategory { get; }

        public Enums.Rarity Rarity { get; }

        public int StackCount
        {
            get => _stackCount;
            // Fires the event on every assignment, including when the new value equals the old
            // one.
            set
            {
                _stackCount = value;
                StackCountChanged(this);
            }
        }

        public int MaxStackCount { get; }

        public int BackpackId { get; set; }

        public int BuyPrice { get; }

        public int SellPrice { get; }

        public ItemProperties Properties { get; }

        public object Clone()
        {
            return new Item(ItemId, StackCount, MaxStackCount, (ItemProperties)Properties.Clone(), ItemCategory,
                BuyPrice, Rarity)
            {
                BackpackId = BackpackId
            };
        }

        /// <summary>
        /// Copies this item but takes its properties from the argument, which is cloned so the new
        /// item does not share it with the caller.
        /// </summary>
        public object Clone(ItemProperties properties)
        {
            return new Item(ItemId, StackCount, MaxStackCount, (ItemProperties)properties.Clone(), ItemCategory,
                BuyPrice, Rarity)
            {
                BackpackId = BackpackId
            };
        }

        /// <summary>
        /// The name comes first, and the description is appended after a CRLF only when both parts
        /// are present. Name plus text gives "Name\r\nText", text alone gives just the text, and an
        /// empty description is left out.
        /// </summary>
        public string GetDescription(bool includeName, bool includeDescription)
        {
            Main.Instance.LocalizationController.GetItemDescription(ItemId, out var itemName, out var itemDescription);

            var description = string.Empty;
            if (includeName)
            {
                description += itemName;
            }

            if (includeDescription && !string.IsNullOrEmpty(itemDescription))
            {
                if (!string.IsNullOrEmpty(description))
                {
                    description += "\r\n";
                }

                description += itemDescription;
            }

            return description;
        }

        /// <summary>
        /// Compares only ItemId and ignores stack count, slot and properties.
        /// </summary>
        public bool IsSameItem(Item item)
        {
            return item.ItemId == ItemId;
        }
    }
}
