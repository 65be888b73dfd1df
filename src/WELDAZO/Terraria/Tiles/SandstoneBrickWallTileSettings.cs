/*
 * Wall tile that keeps every base wall rule but digs with the sand sound and has its own map
 * color.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class SandstoneBrickWallTileSettings : WallTileSettings
    {
        public override SoundType SoundDuringDigging => SoundType.DigSand;
        public override Color32 Color => new Color32(69, 67, 41, 0);
    }
}
