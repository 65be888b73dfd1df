/*
 * Byte-sized liquid kind: none, water or lava; None is zero.
 */
namespace Terraria.Tiles
{
    public enum LiquidType : byte
    {
        None,
        Water,
        Lava
    }
}
