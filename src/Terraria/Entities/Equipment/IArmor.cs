/*
 * Contract for something that holds armor items: equip an item, remove one, look up its slot, and
 * be notified through an event with two items and a flag.
 */
using System;
using Terraria.Enums;
using WELDAZO.Terraria.Items;

namespace Terraria.Entities.Equipment
{
    public interface IArmor
    {
        event Action<Item, Item, bool> ArmorEquiped;
        
        Item[] ArmorItems { get; }
        void EquipArmor(Item armor, bool fromSave);
        void Disarm(Item armor);
        int GetSlotByType(Item armor);
    }
}
