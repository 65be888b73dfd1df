/*
 * Wall tile that keeps every base wall rule but digs with the snow sound and has its own map
 * color.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class SnowBrickWallTileSettings : WallTileSettings
    {
        public override SoundType SoundDuringDigging => SoundType.DigSnow;
        public override Color32 Color => new Color32(78, 87, 99, 0);
    }
}
