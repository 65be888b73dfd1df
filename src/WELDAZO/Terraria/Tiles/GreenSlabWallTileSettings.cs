/*
 * Naturally generated wall with the stone dig sound and color (31, 39, 26, 0), shared with the
 * green brick and green tiled walls; the rest is inherited.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class GreenSlabWallTileSettings : WallTileSettings
    {
        public GreenSlabWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override bool IsNaturallyGenerated => true;
        public override Color32 Color => new Color32(31, 39, 26, 0);
    }
}
