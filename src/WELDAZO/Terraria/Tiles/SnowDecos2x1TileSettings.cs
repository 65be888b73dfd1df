/*
 * Snow 2x1 decoration settings reuse Decos2x1TileSettings and change only the digging sound, to
 * DigIce.
 */
using WELDAZO.Terraria.Client.Sound;

namespace WELDAZO.Terraria.Tiles
{
    public class SnowDecos2x1TileSettings : Decos2x1TileSettings
    {
        public override WELDAZO.Terraria.Client.Sound.SoundType SoundDuringDigging => SoundType.DigIce;
    }
}
