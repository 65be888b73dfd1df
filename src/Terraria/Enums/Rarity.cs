/*
 * Orders item rarity, with Common at zero up to Legendary at five.
 */
namespace Terraria.Enums
{
    public enum Rarity
    {
        Common,
        Uncommon,
        Rare,
        Ancient,
        Epic,
        Legendary
    }
}
