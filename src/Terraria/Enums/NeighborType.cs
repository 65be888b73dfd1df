/*
 * Selects a neighbor set: nearest, diagonal, further or all; Nearest is zero.
 */
namespace Terraria.Enums
{
    public enum NeighborType
    {
        Nearest,
        Diagonal,
        Further,
        All,
    }
}
