/*
 * Names the crafting stations; the byte base type makes each value fit one byte, and None is zero.
 */
namespace Terraria.Enums
{
    public enum CraftingStation : byte
    {
        None,
        ByHand,
        Workbench,
        Furnace,
        Anvil,
        Sawmill,
        Loom,
        AlchemyTable,
        PlacedBottle,
        All,
        HeavyAnvil,
        Hellforge,
        TinkerersWorkbench,
    }
}
