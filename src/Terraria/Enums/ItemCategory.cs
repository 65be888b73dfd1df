/*
 * Groups items into categories; Default is zero, the default value.
 */
namespace Terraria.Enums
{
    public enum ItemCategory
    {
        Default,
        Furniture,
        Tool,
        Equipment, 
        Potions, 
        Misc
    }
}
