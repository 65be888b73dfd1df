/*
 * One recipe entry: an item, a count that defaults to 1, and a UseSameComponents flag.
 */
using WELDAZO.Terraria.Items;

namespace WELDAZO.Terraria.Crafting
{
    public class RecipeItem
    {
        public RecipeItem(Item item, int count = 1, bool useSameComponents = false)
        {
            // Holds the result of Clone rather than the caller's item; a null item throws here.
            Item = (Item)item.Clone();
            Count = count;
            UseSameComponents = useSameComponents;
        }

        public Item Item { get; }

        public int Count { get; }

        public bool UseSameComponents { get; }
    }
}
