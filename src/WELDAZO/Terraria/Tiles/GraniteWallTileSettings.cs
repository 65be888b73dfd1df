/*
 * Wall that digs with the stone sound and reports color (25, 23, 54, 0), with all other members
 * inherited from WallTileSettings.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class GraniteWallTileSettings : WallTileSettings
    {
        public GraniteWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override Color32 Color => new Color32(25, 23, 54, 0);
    }
}
