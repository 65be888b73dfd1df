/*
 * Byte-sized tile shape: full, half brick, or one of four slopes.
 */
namespace Terraria.Tiles
{
    public enum BrickStyle : byte
    {
        Full,
        HalfBrick,
        SlopeTopRight,
        SlopeTopLeft,
        SlopeBottomRight,
        SlopeBottomLeft
    }
}
