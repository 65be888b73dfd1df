/*
 * Byte-sized direction that IWorldGenerator.BuildX and DestroyX take; Undefined is zero.
 */
namespace Terraria.Enums
{
    public enum MoveDirection : byte
    {
        Undefined,
        Right,
        Left,
        Up,
        Down,
    }
}
