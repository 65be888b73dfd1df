/*
 * Configures an opaque, solid clay tile with the dirt digging sound and regular building. Its
 * dig-time multiplier of 50 is one tenth of the boreal wood trunk's 500.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using UnityEngine;
using Terraria.Enums;

namespace WELDAZO.Terraria.Tiles
{
    public class ClayTileSettings : TileSettings
    {
		public override bool IsCollider => true;
		public override bool IsColliderForBuild => true;
		public override bool IsTransparent => false;
		public override Color32 Color => new Color32(146, 81, 68, 0);
		public override SoundType SoundDuringDigging => SoundType.DigDirt;
		public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
		public override bool MultipleTiles => true;
		public override float DigTimeMultiplyer => 50;
	}
}
