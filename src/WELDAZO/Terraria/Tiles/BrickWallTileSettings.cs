/*
 * Configures a naturally generated brick wall that plays the stone digging sound and reports
 * itself as not destroyable.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class BrickWallTileSettings : WallTileSettings
    {
		public override SoundType SoundDuringDigging => SoundType.DigStone;
		public override bool IsNaturallyGenerated => true;
		public override bool IsDestroyable => false;
	}
}
