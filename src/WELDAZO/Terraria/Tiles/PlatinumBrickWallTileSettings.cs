/*
 * Wall that overrides only its dig sound, metal, so its color and other members come from
 * WallTileSettings.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class PlatinumBrickWallTileSettings : WallTileSettings
    {
        public PlatinumBrickWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigMetal;
    }
}
