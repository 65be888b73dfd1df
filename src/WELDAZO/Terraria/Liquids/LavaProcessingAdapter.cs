/*
 * Specialises liquid processing for lava. It reads and changes a cell's Lava amount, marks the
 * cell dirty on change, decides when lava may evaporate, and resolves contact with water. Contact
 * is resolved by reading the Current states of neighbouring cells and writing only to next-step
 * states: removing water or lava and turning a cell into obsidian.
 */
namespace WELDAZO.Terraria.Liquids
{
    public class LavaProcessingAdapter : ProcessingAdapter
    {
        public override int GetLiquidAmount(LiquidCell cell)
        {
            return cell.Lava;
        }

        public override void UpdateLiquidAmount(LiquidCell cell, int delta)
        {
            // A zero delta leaves IsDirty untouched.
            cell.Lava += delta;

            if (delta != 0)
                cell.IsDirty = true;
        }

        public override bool CanEvaporate(LiquidCell current, LiquidCell right, LiquidCell left)
        {
            // Lava evaporates only when it and both horizontal neighbours hold less than 10.
            return current.Lava < 10 &&
                   right.Lava < 10 &&
                   left.Lava < 10;
        }

        public override bool TryTransitionToObsidian(LiquidCell current, LiquidCell next,
            LiquidCellState top, LiquidCellState bottom,
            LiquidCellState right, LiquidCellState left)
        {
            // Water above takes priority over every other side. That water is always removed, and
            // the lava cell turns to obsidian only when the water held at least 1000, whatever the
            // lava amount.
            if (top.Current.Water > 0)
            {
                var flag1 = top.Current.Water >= 1000;
                var flag2 = current.Lava >= 1000;
                if (flag1 && flag2)
                {
                    top.Next.Water = 0;
                    next.SetObsidian();
                }
                else if (flag1 && !flag2)
                {
                    top.Next.Water = 0;
                    next.SetObsidian();
                }
                else if (!flag1 && flag2)
                {
                    top.Next.Water = 0;
                }
                else
                {
                    top.Next.Water = 0;
                }

                return true;
            }

            // Water below is checked only when none lies above. The lava is always removed, and
            // the water cell below turns to obsidian only when the lava held at least 1000.
            if (bottom.Current.Water > 0)
            {
                var flag1 = bottom.Current.Water >= 1000;
                var flag2 = current.Lava >= 1000;
                if (flag1 && flag2)
                {
                    bottom.Next.SetObsidian();
                    next.Lava = 0;
                }

                else if (flag1 && !flag2)
                {
                    next.Lava = 0;
                }

                else if (!flag1 && flag2)
                {
                    bottom.Next.SetObsidian();
                    next.Lava = 0;
                }
                else
                {
                    next.Lava = 0;
                }

                return true;
            }

            // Both sides are checked, and either one with water loses it while the lava cell
            // becomes obsidian. The method returns true if any side touched water.
            var tp = false;
            if (right.Current.Water > 0)
            {
                right.Next.Water = 0;
                next.SetObsidian();
                tp = true;
            }

            if (left.Current.Water > 0)
            {
                left.Next.Water = 0;
                next.SetObsidian();
                tp = true;
            }

            return tp;
        }
    }
}
