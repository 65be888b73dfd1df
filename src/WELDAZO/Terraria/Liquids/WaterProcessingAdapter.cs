/*
 * Applies the water-specific rules of a liquid step: reading and changing a cell's water, deciding
 * when a thin patch evaporates, and turning water-lava contact into obsidian. Neighbour state is
 * read from Current and written to Next, so every decision uses pre-step values.
 */
using Terraria;


namespace WELDAZO.Terraria.Liquids
{
    public class WaterProcessingAdapter : ProcessingAdapter
    {
        public override int GetLiquidAmount(LiquidCell cell)
        {
            return cell.Water;
        }

        /// <summary>
        /// Only a nonzero change marks the cell dirty.
        /// </summary>
        public override void UpdateLiquidAmount(LiquidCell cell, int delta)
        {
            cell.Water += delta;
            if (delta != 0)
            {
                cell.IsDirty = true;
            }
        }

        /// <summary>
        /// All three amounts, this cell and both sides, must be below 10.
        /// </summary>
        public override bool CanEvaporate(LiquidCell current, LiquidCell right, LiquidCell left)
        {
            return current.Water < 10 && right.Water < 10 &&
                   left.Water < 10;
        }

        public override bool TryTransitionToObsidian(LiquidCell current, LiquidCell next, LiquidCellState top,
            LiquidCellState bottom, LiquidCellState right, LiquidCellState left)
        {
            // Lava below is checked first and ends the call: this cell's water is always removed,
            // and the lava below becomes obsidian only when this cell holds at least 1000 water.
            if (bottom.Current.Lava > 0)
            {
                bool isWater = current.Water >= 1000;
                bool isLava = bottom.Current.Lava >= 1000;
                if (isWater && isLava)
                {
                    next.Water = 0;
                    bottom.Next.SetObsidian();
                }
                else if (isWater && !isLava)
                {
                    next.Water = 0;
                    bottom.Next.SetObsidian();
                }
                else if (!isWater && isLava)
                {
                    next.Water = 0;
                }
                else
                {
                    next.Water = 0;
                }

                return true;
            }

            // Lava above is always removed, and this cell becomes obsidian only when that lava is
            // at least 1000.
            if (top.Current.Lava > 0)
            {
                bool isWater = current.Water >= 1000;
                bool isLava = top.Current.Lava >= 1000;
                if (isWater && isLava)
                {
                    top.Next.Lava = 0;
                    next.SetObsidian();
                }
                else if (isWater && !isLava)
                {
                    top.Next.Lava = 0;
                }
                else if (!isWater && isLava)
                {
                    top.Next.Lava = 0;
                    next.SetObsidian();
                }
                else
                {
                    top.Next.Lava = 0;
                }

                return true;
            }

            // Each side holding lava turns to obsidian and clears this cell's water; both sides
            // may apply in one call.
            bool isUpdated = false;
            if (right.Current.Lava > 0)
            {
                right.Next.SetObsidian();
                next.Water = 0;
                isUpdated = true;
            }

            if (left.Current.Lava > 0)
            {
                left.Next.SetObsidian();
                next.Water = 0;
                isUpdated = true;
            }

            return isUpdated;
        }
    }
}
