/*
 * Names the special block kinds that SpecialBlockData carries; None is zero.
 */
namespace Terraria.Enums
{
    public enum SpecialBlockType
    {
        None,
        Torch, 
        Campfire,
        Ore, 
        Flowers
    }
}
