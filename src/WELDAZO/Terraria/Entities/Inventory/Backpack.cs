/*
 * Stores items in a fixed array of 36 slots; AddNewItem sets each new item's BackpackId to its
 * slot index, which Remove relies on to clear the slot. Adding clones the item, tops up existing
 * stacks of the same id in slot order and puts any remainder into the first free slot. Removing
 * drains stacks in slot order and clears emptied slots. Changes are reported through ItemAdded,
 * ItemUpdated or ItemRemoved, and SwapItems moves items by removing and re-adding them before
 * raising ItemsSwaped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using UnityEngine;

namespace WELDAZO.Terraria.Entities.Inventory
{
    public class Backpack : IBackpack
    {
        public event Action<Item, OriginOfItem> ItemAdded = (a, b) => { };
        public event Action<Item, OriginOfItem> ItemUpdated = (a, b) => { };
        public event Action<Item> ItemRemoved = (a) => { };
        public event Action<Item, Item> ItemsSwaped = (a, b) => { };

        protected Item[] _items;

        public Backpack()
        {
            _items = new Item[36];
        }

        public virtual int Size => 36;
        public bool IsOpened { get; set; }
        
        public IReadOnlyList<Item> Items => _items;


        /// <summary>
        /// Works on a clone whose StackCount is set to count, so the caller's instance is not the
        /// one stored.
        /// </summary>
        public virtual int AddItem(Item item, int count = 1, OriginOfItem origin = OriginOfItem.Generated, int backpackId = -1)
        {
            item = (Item)item.Clone();
            item.StackCount = count; 

            // With an explicit slot, an empty slot receives the clone and an occupied one just has
            // count added to its stack.
            if (backpackId != -1)
            {
                if (_items[backpackId] == null)
                {
                    AddNewItem(item, backpackId, origin);
                    return backpackId;
                }

                _items[backpackId].StackCount += count;
                ItemUpdated.Invoke(_items[backpackId], origin);
                return backpackId;
            }

            foreach (Item existingItem in _items)
            {
                if (existingItem == null) 
                    continue;
                // Example with MaxStackCount 99: adding 10 to a stack of 95 fills it to 99 and
                // carries 6 on to later stacks or a new slot.
                if (existingItem.ItemId == item.ItemId && existingItem.StackCount < existingItem.MaxStackCount)
                {
                    int subtrMinMaxCount = existingItem.MaxStackCount - existingItem.StackCount;
                    if (subtrMinMaxCount >= item.StackCount)
                    {
                        existingItem.StackCount += item.StackCount;
                        ItemUpdated.Invoke(existingItem, origin);
                        return existingItem.BackpackId;
                    }

                    existingItem.StackCount += subtrMinMaxCount;
                    ItemUpdated.Invoke(existingItem, origin);
                    item.StackCount -= subtrMinMaxCount;
                }
            }

            // Leftover units go to the first free slot, whose index is returned; -1 means no slot
            // was free.
            if (item.StackCount > 0)
            {
                return AddNewItem(item, backpackId, origin);
            }

            return -1;
        }

        public virtual void RemoveItem(Item item, int count, bool considedId = false)
        {
            // With considedId only the slot named by item.BackpackId is drained, and auxI is a
            // throwaway index for Remove.
            if (considedId)
            {
                if (_items[item.BackpackId] != null)
                {
                    int auxCount = count;
                    int auxI = 0;
                    Remove(_items[item.BackpackId], ref auxCount, ref auxI);
                }

                return;
            }

            for (int i = 0; i < _items.Length; ++i)
            {
                var it = _items[i];
                if (it != null && it.ItemId == item.ItemId)
                {
                    // Remove lowers count by what it took, and the loop stops once count reaches
                    // 0; if the matching stacks hold less than count, all of them are removed.
                    Remove(it, ref count, ref i);
                }

                if (count == 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// An exact match empties the slot, a larger stack is reduced in place, and a smaller stack
        /// is emptied with the rest of count left for the next stack.
        /// </summary>
        private void Remove(Item it, ref int count, ref int i)
        {
            if (it.StackCount == count)
            {
                _items[it.BackpackId] = null;

                ItemRemoved.Invoke(it);
                count = 0;
            }
            else if (it.StackCount > count)
            {
                it.StackCount -= count;
                ItemUpdated.Invoke(it, OriginOfItem.Backpack);
                count = 0;
            }
            else if (it.StackCount < count)
            {
                count -= it.StackCount;
                _items[it.BackpackId] = null;

                ItemRemoved.Invoke(it);
                // Stepping i back makes the caller's ++i revisit this now-empty slot before moving
                // on.
                --i;
            }
        }

        public virtual void UpdateItem(Item item)
        {
            // Matches on slot and item id and copies only the stack count.
            Item existingItem = _items
                .FirstOrDefault(i => i != null
                && i.BackpackId == item.BackpackId
                && i.ItemId == item.ItemId
                && i.BackpackId == item.BackpackId);

            if(existingItem != null)
            {
                existingItem.StackCount = item.StackCount;
            }
        }

        public void SwapItems(int id_1, int id_2, OriginOfItem origin)
        {
            Item item_1 = id_1 == -1 ? null : _items.FirstOrDefault(item => item != null && item.BackpackId == id_1);
            Item item_2 = id_2 == -1 ? null : _items.FirstOrDefault(item => item != null && item.BackpackId == id_2);

            // With both slots occupied, each item is removed and re-added at the other's slot,
            // arriving there as a fresh clone.
            if (item_1 != null && item_2 != null)
            {
                RemoveItem(item_1, item_1.StackCount, true);
                RemoveItem(item_2, item_2.StackCount, true);
                AddItem(item_1, item_1.StackCount, origin, id_2);
                AddItem(item_2, item_2.StackCount, origin, id_1);
            }
            else if (item_1 != null && item_2 == null)
            {
                // Only the first slot's item moves into an empty second slot; if the first slot is
                // empty nothing moves, yet ItemsSwaped is still raised.
                RemoveItem(item_1, item_1.StackCount, true);
                AddItem(item_1, item_1.StackCount, origin, id_2);
            }

            ItemsSwaped.Invoke(item_1, item_2);
        }

        /// <summary>
        /// Sums the stacks of the given id across all slots; the GetItemCount overloads compute the
        /// same sum, returning 0 for a null item.
        /// </summary>
        public virtual int ItemAvailable(ItemId itemId)
        {
            int count = 0;

            foreach (Item it in _items)
            {
                if (it != null && it.ItemId == itemId)
                {
                    count += it.StackCount;
                }
            }

            return count;
        }

        public Item ContainsItem(ItemId itemId)
        {
            foreach (Item it in _items)
            {
                if (it != null && it.ItemId == itemId)
                {
                    return it;
                }
            }

            return null;
        }

        public int GetItemCount(Item it)
        {
            if (it == null)
                return 0;

            int count = 0;
            foreach (Item item in _items)
            {
                if (item != null && item.ItemId == it.ItemId)
                {
                    count += item.StackCount;
                }
            }
            return count;
        }

        public int GetItemCount(ItemId itemId)
        {
            int count = 0;
            foreach (Item item in _items)
            {
                if (item != null && item.ItemId == itemId)
                {
                    count += item.StackCount;
                }
            }
            return count;
        }

        private int AddNewItem(Item item, int backpackId, OriginOfItem origin)
        {
            if (item.StackCount > 0)
            {
                int freeId = backpackId;
                if (freeId == -1)
                    freeId = GetFreeId();

                if (freeId >= 0)
                {
                    // Slots at or past Size are refused, so a subclass that lowers Size limits the
                    // usable slots even though the array holds 36.
                    if (freeId >= Size)
                        return -1;

                    item.BackpackId = freeId;
                    _items[freeId] = item;
                    ItemAdded.Invoke(item, origin);

                    return freeId;
                }
            }

            return -1;
        }

        /// <summary>
        /// First empty slot in array order, or -1 when all are filled.
        /// </summary>
        private int GetFreeId()
        {
            for (int i = 0; i < _items.Length; i++)
            {
                if (_items[i] == null)
                    return i;
            }

            return -1;
        }
    }
}
