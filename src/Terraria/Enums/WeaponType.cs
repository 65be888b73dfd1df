/*
 * Names the weapon kinds, with None as the zero default value.
 */
namespace Terraria.Enums
{
    public enum WeaponType
    {
        None, 
        Shortsword,
        Bow,
        Broadsword,
        SnowCannon,
        Spear
    }
}
