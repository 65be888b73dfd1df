/*
 * Holds the three equipped armor items in slots chosen by armor type (helmet 0, chestplate 1,
 * greaves 2). Each change raises ArmorEquiped with the removed item, the newly stored item and
 * whether the change comes from a save.
 */
using System;
using WELDAZO.Terraria.Items;
using Terraria.Enums;

namespace Terraria.Entities.Equipment
{
    public class Armor : IArmor
    {
        public event Action<Item, Item, bool> ArmorEquiped = (a, b, c) => { };

        private readonly Item[] _armor = new Item[3];

        public Item[] ArmorItems => _armor;

        public void EquipArmor(Item armor, bool fromSave)
        {
            if (armor == null)
            {
                return;
            }

            int slot = GetSlotByType(armor);
            Item disarmed = _armor[slot];

            // Re-equipping the same item id keeps the stored item and raises no event.
            if (disarmed != null && disarmed.ItemId == armor.ItemId)
            {
                return;
            }

            // The slot holds a clone, not the caller's instance.
            _armor[slot] = (Item)armor.Clone();
            ArmorEquiped.Invoke(disarmed, _armor[slot], fromSave);
        }

        public void Disarm(Item armor)
        {
            if (armor == null)
            {
                return;
            }

            int slot = GetSlotByType(armor);
            Item disarmed = _armor[slot];
            _armor[slot] = null;
            // Fires even when the slot was already empty, passing null as the removed item.
            ArmorEquiped.Invoke(disarmed, null, false);
        }

        public int GetSlotByType(Item armor)
        {
            return armor.Properties.Armor.ArmorType switch
            {
                ArmorType.Greaves => 2,
                ArmorType.Chestplate => 1,
                ArmorType.Helmet => 0,
                _ => -1,
            };
        }
    }
}
