/*
 * Wall that digs with the metal sound and reports color (74, 62, 12, 0), with all other members
 * inherited from WallTileSettings.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class GoldBrickWallTileSettings : WallTileSettings
    {
        public GoldBrickWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigMetal;
        public override Color32 Color => new Color32(74, 62, 12, 0);
    }
}
