/*
 * Wall that digs with the dirt sound and reports color (88, 61, 46, 0), keeping the inherited
 * Loot, unlike the cave wall of the same color.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class DirtWallTileSettings : WallTileSettings
    {
        public DirtWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigDirt;
        public override Color32 Color => new Color32(88, 61, 46, 0);
    }
}
