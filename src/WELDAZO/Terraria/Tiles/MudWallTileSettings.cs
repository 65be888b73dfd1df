/*
 * A mud wall keeps the wall defaults and only changes the digging sound to dirt.
 */
namespace WELDAZO.Terraria.Tiles
{
    using Client.Sound;

    public class MudWallTileSettings : WallTileSettings
    {
        public override SoundType SoundDuringDigging => SoundType.DigDirt;
    }
}
