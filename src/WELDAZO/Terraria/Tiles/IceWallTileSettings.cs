/*
 * Wall that digs with the ice sound and reports color (78, 105, 135, 0), inheriting all other
 * members from WallTileSettings.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class IceWallTileSettings : WallTileSettings
    {
        public IceWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigIce;
        public override Color32 Color => new Color32(78, 105, 135, 0);
    }
}
