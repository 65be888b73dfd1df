/*
 * Naturally generated wall that digs with the stone sound and reports color (31, 39, 26, 0), the
 * same as the green slab and green tiled walls.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class GreenBrickWallTileSettings : WallTileSettings
    {
        public GreenBrickWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override bool IsNaturallyGenerated => true;
        public override Color32 Color => new Color32(31, 39, 26, 0);
    }
}
