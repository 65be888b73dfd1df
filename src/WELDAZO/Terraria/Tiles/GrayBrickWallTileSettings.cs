/*
 * Wall that overrides only its dig sound, stone, so its color and other members come from
 * WallTileSettings.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Tiles;

namespace WELDAZO.Terraria.Tiles
{
    public class GrayBrickWallTileSettings : WallTileSettings
    {
        public GrayBrickWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigStone;
    }
}
