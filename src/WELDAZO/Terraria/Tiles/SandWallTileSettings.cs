/*
 * Sand wall settings: a naturally generated wall that is not destroyable and uses the sand digging
 * sound.
 */
using WELDAZO.Terraria.Client.Sound;
namespace WELDAZO.Terraria.Tiles
{
    public class SandWallTileSettings : WallTileSettings
    {
        public override SoundType SoundDuringDigging => SoundType.DigSand;

        public override bool IsNaturallyGenerated => true;
        public override bool IsDestroyable => false;
    }
}
