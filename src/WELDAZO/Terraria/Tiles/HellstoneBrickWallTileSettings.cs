/*
 * Wall that digs with the stone sound and reports color (67, 37, 37, 0), with all other members
 * inherited from WallTileSettings.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class HellstoneBrickWallTileSettings : WallTileSettings
    {
        public HellstoneBrickWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override Color32 Color => new Color32(67, 37, 37, 0);
    }
}
