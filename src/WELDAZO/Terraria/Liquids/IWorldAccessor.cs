/*
 * Liquid-side view of the world: read a cell at x and y, or write one back with a bool result.
 */
namespace WELDAZO.Terraria.Liquids
{
    public interface IWorldAccessor
    {
        LiquidCell GetWaterCell(int x, int y);
        bool UpdateBlock(LiquidCell cell);
    }
}
