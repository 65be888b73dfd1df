/*
 * Names the vertical world layers that IWorld.WorldPosToLayer returns; Undefined is zero.
 */
namespace Terraria.Enums
{
    public enum WorldLayer
    {
        Undefined,
        Space,
        Surface,
        Underground,
        Caverns,
        Underworld
    }
}
