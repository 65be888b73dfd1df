/*
 * States of an item's scene object; Idle is the zero default.
 */
namespace WELDAZO.Terraria.Entities
{
    public enum ItemGOState
    {
        Idle,
        Disposed,
        MoveToPosition,
        MoveToPlayer,
        MoveToDrop
    }
}
