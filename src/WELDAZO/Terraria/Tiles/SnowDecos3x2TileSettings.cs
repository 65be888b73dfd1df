/*
 * Snow 3x2 decoration settings reuse Decos3x2TileSettings and change only the digging sound, to
 * DigIce.
 */
using WELDAZO.Terraria.Client.Sound;

namespace WELDAZO.Terraria.Tiles
{
    public class SnowDecos3x2TileSettings : Decos3x2TileSettings
    {
        public override WELDAZO.Terraria.Client.Sound.SoundType SoundDuringDigging =>SoundType.DigIce;
    }
}
