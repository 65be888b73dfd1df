/*
 * Three-way collision result that extends a plain boolean with a Platform case.
 */
namespace Terraria.Structs
{
    public enum CollisionType
    {
        False, True, Platform
    }
}
