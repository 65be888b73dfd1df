/*
 * Wall tile that keeps every base wall rule but digs with the metal sound and has its own map
 * color.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class SilverBrickWallTileSettings : WallTileSettings
    {
        public override SoundType SoundDuringDigging => SoundType.DigMetal;
        public override Color32 Color => new Color32(46, 56, 59, 0);
    }
}
