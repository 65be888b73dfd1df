/*
 * Wall that digs with the pumpkin sound and reports color (135, 58, 0, 0), with all other members
 * inherited from WallTileSettings.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class PumpkinWallTileSettings : WallTileSettings
    {
        public PumpkinWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigPumpkin;
        public override Color32 Color => new Color32(135, 58, 0, 0);
    }
}
