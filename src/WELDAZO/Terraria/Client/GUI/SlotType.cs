/*
 * Eight slot kinds, with Default as the zero value.
 */
namespace WELDAZO.Terraria.Client.GUI
{
    public enum SlotType
    {
        Default,
        Backpack,
        HotbarInBackpack,
        Hotbar,
        Chest,
        Craft,
        Shop,
        Equipment
    }
}
