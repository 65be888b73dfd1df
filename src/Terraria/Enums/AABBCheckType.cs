/*
 * Selects which sides of a box a collision check examines.
 */
namespace Terraria.Enums
{
    public enum AABBCheckType { TopOnly, BottomOnly, BottomOnlyGroundState, SidesOnly, SidesOnlySneaking, FastCheckAllSides, AllSides }
}
