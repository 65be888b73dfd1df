/*
 * Names the tile types; None is zero and Simple is one.
 */
namespace Terraria.Enums
{
    public enum TileType
    {
        None,
        Simple
    }
}
