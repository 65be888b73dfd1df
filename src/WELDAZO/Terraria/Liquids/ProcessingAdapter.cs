/*
 * Per-liquid strategy that LiquidController runs over the active cells, water first and then lava,
 * to read and change that liquid's amount and decide evaporation and obsidian forming.
 */
namespace WELDAZO.Terraria.Liquids
{
    public abstract class ProcessingAdapter
    {
        public abstract int GetLiquidAmount(LiquidCell cell);

        public abstract void UpdateLiquidAmount(LiquidCell cell, int delta);

        public abstract bool CanEvaporate(LiquidCell current, LiquidCell right, LiquidCell left);

        public abstract bool TryTransitionToObsidian(LiquidCell current, LiquidCell next, LiquidCellState top,
            LiquidCellState bottom, LiquidCellState right, LiquidCellState left);
    }
}
