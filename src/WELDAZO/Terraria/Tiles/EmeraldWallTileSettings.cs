/*
 * Settings for an emerald wall that is naturally generated, cannot be destroyed and uses the stone
 * digging sound.
 */
namespace WELDAZO.Terraria.Tiles
{
    using Client.Sound;

    public class EmeraldWallTileSettings : WallTileSettings
    {
        public override SoundType SoundDuringDigging => SoundType.DigStone;

        public override bool IsNaturallyGenerated => true;

        public override bool IsDestroyable => false;
    }
}
