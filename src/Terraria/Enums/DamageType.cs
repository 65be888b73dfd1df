/*
 * Names the sources damage can come from; None is zero, the default.
 */
namespace Terraria.Enums
{
    public enum DamageType
    {
        None,
        Mob,
        Drowning,
        Blast,
        Player,
        Falling,
        Fire,
        Lava,
        Projectile,
        Ray,
        Debuff,
    }
}
