/*
 * Where an item came from; Unknown is the zero default.
 */
namespace WELDAZO.Terraria.Entities.Inventory
{
    public enum OriginOfItem
    {
        Unknown,
        Generated,
        Drop,
        Chest,
        Backpack,
        Shop,
        Craft,
        Quest
    }
}
