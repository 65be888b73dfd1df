/*
 * Stone block settings: a solid, opaque block that blocks building, uses the stone digging sound
 * and the regular build manager, and has a grey map color.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
	public class StoneTileSettings : TileSettings
	{
		public override bool IsCollider => true;
		public override bool IsColliderForBuild => true;
		public override bool IsTransparent => false;
		public override SoundType SoundDuringDigging => SoundType.DigStone;
		public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

		public override Color32 Color => new Color32(128, 128, 128, 0);

		public override bool MultipleTiles => true;
	}
}
