/*
 * Names the anchor points for placement, with Center as the zero default.
 */
namespace Terraria.Enums
{
    public enum Pivot
    {
        Center,
        Bottom,
        Left,
        Top,
        Right
    }
}
