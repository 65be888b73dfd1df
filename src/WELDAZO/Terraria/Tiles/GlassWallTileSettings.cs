/*
 * Wall that digs with the glass sound and reports color (255, 255, 255, 0), with all other members
 * inherited from WallTileSettings.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class GlassWallTileSettings : WallTileSettings
    {
        public GlassWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigGlass;
        public override Color32 Color => new Color32(255, 255, 255, 0);
    }
}
