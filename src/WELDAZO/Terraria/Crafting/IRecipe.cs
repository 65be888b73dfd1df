/*
 * Recipe contract: input items, a result item, the required crafting station, and an id assigned
 * after creation.
 */
using System.Collections.Generic;
using Terraria.Enums;

namespace WELDAZO.Terraria.Crafting
{
    public interface IRecipe
    {
        int Id { get; }
        IReadOnlyCollection<RecipeItem> InputItems { get; }
        RecipeItem ResultItem { get; }
        CraftingStation CraftingStation { get; }

        void SetId(int id);
    }
}
