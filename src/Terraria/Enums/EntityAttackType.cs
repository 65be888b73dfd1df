/*
 * Distinguishes melee from ranged attacks; Melee is the zero default.
 */
namespace Terraria.Enums
{
    public enum EntityAttackType
    {
        Melee,
        Ranged
    }
}
