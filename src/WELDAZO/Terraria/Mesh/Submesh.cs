/*
 * The five submesh kinds, from Mask at 0 to Wall at 4.
 */
namespace WELDAZO.Terraria.Mesh
{
    public enum Submesh
    {
        Mask,
        Water,
        Tiles,
        NonColliders,
        Wall
    }
}
