/*
 * Names the armor slot kinds; None is zero, the default value.
 */
namespace Terraria.Enums
{
    public enum ArmorType
    {
        None,
        Helmet,
        Chestplate,
        Greaves,
    }
}
