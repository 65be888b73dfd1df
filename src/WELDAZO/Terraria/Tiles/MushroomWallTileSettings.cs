/*
 * Wall that overrides only its dig sound, grass, so its color and other members come from
 * WallTileSettings.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class MushroomWallTileSettings : WallTileSettings
    {
        public MushroomWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigGrass;
    }
}
