/*
 * Names the projectile kinds, from None at zero through Base as the last value.
 */
namespace Terraria.Enums
{
    public enum ProjectileType
    {
        None,
        Arrow,
        Shuriken,
        Boomerang,
        Bomb,
        Snowball,
        ThrowingKnife,
        MagicMissile,
        MegaSkeletonArrow,
        Prickle,
        Spicke,
        Base
    }
}
