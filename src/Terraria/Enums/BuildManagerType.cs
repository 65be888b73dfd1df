/*
 * Names the kinds of build handling; Regular is zero, the default value.
 */
namespace Terraria.Enums
{
    public enum BuildManagerType
    {
        Regular,
        Door,
        Bed,
        Tree,
        Water,
        Cactus,
        Lava,
        Chest,
        Torch,
        Campfire,
        ShiningFlower
    }
}
