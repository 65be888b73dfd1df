/*
 * Stone brick settings: a solid, opaque block placed through the regular build manager that uses
 * the stone digging sound and has MultipleTiles set.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Client.Sound;

namespace WELDAZO.Terraria.Tiles
{
	public class StoneBrickTileSettings : TileSettings
	{
		public override bool IsCollider => true;
		public override bool IsTransparent => false;

		public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

		public override SoundType SoundDuringDigging => SoundType.DigStone;
		public override bool MultipleTiles => true;
	}
}
