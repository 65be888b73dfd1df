/*
 * Contract for a creature's item store with a fixed Size. Items is exposed as a read-only list,
 * and changes go through AddItem, RemoveItem, UpdateItem and SwapItems. Each of these has a
 * matching event that passes the item and, where one is given, its OriginOfItem.
 */
using System;
using System.Collections.Generic;
using WELDAZO.Terraria.Items;

namespace WELDAZO.Terraria.Entities.Inventory
{
    public interface IBackpack
    {
        bool IsOpened { get; set; }
        int Size { get; }
        IReadOnlyList<Item> Items { get; }

        int AddItem(Item item, int count = 1, OriginOfItem origin = OriginOfItem.Generated, int backpackId = -1);
        void RemoveItem(Item item, int count, bool considedId = false);
        void UpdateItem(Item item);
        int ItemAvailable(ItemId itemId);
        Item ContainsItem(ItemId itemId);
        int GetItemCount(Item it);
        int GetItemCount(ItemId itemId);
        /// <summary>
        /// Swaps by two integer indices; ItemsSwaped carries both Item values.
        /// </summary>
        void SwapItems(int id_1, int id_2, OriginOfItem origin);

        event Action<Item, OriginOfItem> ItemAdded;
        event Action<Item, OriginOfItem> ItemUpdated;
        event Action<Item> ItemRemoved;
        event Action<Item, Item> ItemsSwaped;
    }
}
