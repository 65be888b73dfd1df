/*
 * Holds up to five equipped accessories in fixed slots. Every change raises AccessoryEquiped with
 * the removed item, the added item and whether the change came from loading a save.
 */
using System;
using WELDAZO.Terraria.Items;

namespace WELDAZO.Terraria.Entities.Equipment
{
    public class Accessory : IAccessory
    {
        public event Action<Item, Item, bool> AccessoryEquiped = (a, b, c) => { };

        private readonly Item[] _accessories = new Item[5];

        public Item[] AccessoryItems => _accessories;

        public void EquipAccessory(Item accessory, bool fromSave)
        {
            // A null argument, or an accessory whose ItemId is already equipped, is ignored, so
            // each ItemId fills at most one slot.
            if (accessory == null || Array.Exists(_accessories, a => a != null && a.ItemId == accessory.ItemId))
            {
                return;
            }

            // The first empty slot is used; when all five are filled the call does nothing.
            int slot = Array.IndexOf(_accessories, null);
            if (slot == -1)
            {
                return;
            }

            // The slot stores the result of Clone, not the passed instance.
            _accessories[slot] = (Item)accessory.Clone();
            AccessoryEquiped.Invoke(null, _accessories[slot], fromSave);
        }

        public void Disarm(Item accessory)
        {
            if (accessory == null)
            {
                return;
            }

            int slot = Array.FindIndex(_accessories, a => a != null && a.ItemId == accessory.ItemId);
            if (slot == -1)
            {
                return;
            }

            Item disarmed = _accessories[slot];
            _accessories[slot] = null;
            // Removal always reports fromSave as false.
            AccessoryEquiped.Invoke(disarmed, null, false);
        }
    }
}
