/*
 * Drop categories, including equipped items and experience; Common is the zero default.
 */
namespace WELDAZO.Terraria.Loot
{
    public enum LootType
    {
        Common,
        Uncommon,
        Rare,
        Equiped,
        Experience
    }
}
