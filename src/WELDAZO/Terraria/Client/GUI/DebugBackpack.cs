/*
 * A DebugPanel subtype with no members of its own, giving the backpack debug panel a distinct
 * type.
 */
namespace WELDAZO.Terraria.Client.GUI
{
    public class DebugBackpack : DebugPanel
    {
    }
}
