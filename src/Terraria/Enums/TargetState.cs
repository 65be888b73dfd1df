/*
 * Names what a target state points at: none, UI, world or HUD.
 */
namespace Terraria.Enums
{
    public enum TargetState
    {
        None,
        UI,
        World,
        HUD
    }
}
