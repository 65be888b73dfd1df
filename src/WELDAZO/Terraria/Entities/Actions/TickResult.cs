/*
 * Byte-sized outcome of one action tick; Yield is the zero default.
 */
namespace WELDAZO.Terraria.Entities.Actions
{
    public enum TickResult : byte
    {
        Yield,
        Break,
        Stuck,
        CanNotReachTarget
    }
}
