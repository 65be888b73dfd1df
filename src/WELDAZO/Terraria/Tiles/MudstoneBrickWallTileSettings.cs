/*
 * Wall that digs with the stone sound and reports color (53, 39, 41, 0), with all other members
 * inherited from WallTileSettings.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class MudstoneBrickWallTileSettings : WallTileSettings
    {
        public MudstoneBrickWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override Color32 Color => new Color32(53, 39, 41, 0);
    }
}
