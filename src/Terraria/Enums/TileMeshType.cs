/*
 * Selects the tile mesh shape, regular or stairs; Regular is zero.
 */
namespace Terraria.Enums
{
    public enum TileMeshType
    {
        Regular,
        Stairs
    }
}
