/*
 * Contract for a creature's accessory slots: equip with a from-save flag, disarm one, and an equip
 * event.
 */
using System;
using WELDAZO.Terraria.Items;

namespace WELDAZO.Terraria.Entities.Equipment
{
    public interface IAccessory
    {
        event Action<Item, Item, bool> AccessoryEquiped;
        Item[] AccessoryItems { get; }
        void EquipAccessory(Item accessory, bool fromSave);
        void Disarm(Item accessory);
    }
}
