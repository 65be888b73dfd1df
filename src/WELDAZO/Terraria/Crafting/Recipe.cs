/*
 * Recipe data that cannot change after construction, except for Id, which stays 0 until SetId
 * assigns it.
 */
using System.Collections.Generic;
using Terraria.Enums;

namespace WELDAZO.Terraria.Crafting
{
    public class Recipe : IRecipe
    {
        public Recipe(RecipeItem[] inputItems, RecipeItem resultItem, CraftingStation craftingStation)
        {
            // The passed array is kept as is, so changing it later also changes InputItems.
            InputItems = inputItems;
            ResultItem = resultItem;
            CraftingStation = craftingStation;
        }

        public int Id { get; private set; }

        public IReadOnlyCollection<RecipeItem> InputItems { get; }

        public RecipeItem ResultItem { get; }

        public CraftingStation CraftingStation { get; }

        public void SetId(int id)
        {
            Id = id;
        }
    }
}
