/*
 * Names what an item does when used; None is the default.
 */
namespace Terraria.Enums
{
    public enum ItemAction
    {
        None,
        Breaking,
        Tilling,
        Hitting,
        Shearing,
        Using,
        Firing
    }
}
