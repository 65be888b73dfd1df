/*
 * Names the four sides a bounds check can look at.
 */
namespace Terraria.Enums
{
    public enum BoundsCheckerSide
    {
        Up,
        Down,
        Left,
        Right
    }
}
