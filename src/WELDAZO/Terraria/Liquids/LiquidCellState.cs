/*
 * Pairs a cell's value at the start of a liquid step (Current) with the value being built for the
 * next one (Next).
 */
namespace WELDAZO.Terraria.Liquids
{
    public class LiquidCellState
    {
        public LiquidCellState(LiquidCell current, LiquidCell next)
        {
            Current = current;
            Next = next;
        }

        public LiquidCell Current { get; }

        public LiquidCell Next { get; }
    }
}
