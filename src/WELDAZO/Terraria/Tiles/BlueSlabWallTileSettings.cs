/*
 * Naturally generated wall with the stone dig sound and color (27, 31, 42, 0), shared with the
 * blue brick and blue tiled walls; the rest is inherited.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class BlueSlabWallTileSettings : WallTileSettings
    {
        public BlueSlabWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override bool IsNaturallyGenerated => true;
        public override Color32 Color => new Color32(27, 31, 42, 0);
    }
}
