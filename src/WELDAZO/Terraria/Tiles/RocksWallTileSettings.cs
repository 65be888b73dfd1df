/*
 * Wall tile that keeps every base wall rule but digs with the stone sound and has its own map
 * color.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class RocksWallTileSettings : WallTileSettings
    {
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override Color32 Color => new Color32(88, 87, 80, 0);
    }
}
