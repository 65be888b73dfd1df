/*
 * Naturally generated wall with the stone dig sound and color (41, 28, 36, 0), shared with the
 * pink brick and pink tiled walls; the rest is inherited.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class PinkSlabWallTileSettings : WallTileSettings
    {
        public PinkSlabWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override Color32 Color => new Color32(41, 28, 36, 0);
        public override bool IsNaturallyGenerated => true;
    }
}
