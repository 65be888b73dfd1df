/*
 * Two flags that choose whether a bounds check also considers water and platforms.
 */
namespace Terraria.Structs
{
    public struct BoundsRestrictions
    {
        public bool IsCheckWater;
        public bool IsCheckPlatform;
    }
}
