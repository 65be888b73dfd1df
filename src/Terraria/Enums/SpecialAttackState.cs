/*
 * Names the special attack states; None is zero, the default.
 */
namespace Terraria.Enums
{
    public enum SpecialAttackState
    {
        None,
        Rush,
        Bomb,
        Ray
    }
}
