/*
 * Names the world kinds that IWorld.WorldType reports: Endless is zero, Flat is one.
 */
namespace Terraria.Enums
{
    public enum WorldType
    {
        Endless,
        Flat
    }
}
