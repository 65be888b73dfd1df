/*
 * Wall that digs with the sand sound and reports color (158, 100, 64, 0), with all other members
 * inherited from WallTileSettings.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class HardenedSandWallTileSettings : WallTileSettings
    {
        public HardenedSandWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigSand;
        public override Color32 Color => new Color32(158, 100, 64, 0);
    }
}
