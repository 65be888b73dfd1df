/*
 * Chooses between ballistic and straight flight paths; Ballistic is zero.
 */
namespace Terraria.Enums
{
    public enum ProjectileTrajectory
    {
        Ballistic,
        Straight
    }
}
