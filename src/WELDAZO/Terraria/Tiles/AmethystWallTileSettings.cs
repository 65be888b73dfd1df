/*
 * Settings for a naturally generated wall that cannot be destroyed and uses the stone digging
 * sound.
 */
using WELDAZO.Terraria.Client.Sound;

namespace WELDAZO.Terraria.Tiles {
    public class AmethystWallTileSettings : WallTileSettings
    {
        public AmethystWallTileSettings() {}

        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override bool IsNaturallyGenerated => true;
        public override bool IsDestroyable => false;
    }
}
