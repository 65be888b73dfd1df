/*
 * Naturally generated wall that digs with the stone sound and reports color (27, 31, 42, 0), the
 * same as the blue slab and blue tiled walls.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class BlueBrickWallTileSettings : WallTileSettings
    {
        public BlueBrickWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override bool IsNaturallyGenerated => true;
        public override Color32 Color => new Color32(27, 31, 42, 0);
    }
}
