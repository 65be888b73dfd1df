/*
 * Describes a cobweb that lets entities pass but counts as a collider for building. It is
 * transparent, plays the grass sound when dug and is flagged to be destroyed by swing attacks.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class CobwebTileSettings : TileSettings
    {
		public override bool IsCollider => false;
		public override bool IsColliderForBuild => true;
		public override bool IsTransparent => true;
		public override Color32 Color => new Color32(192, 202, 203, 0);
		public override SoundType SoundDuringDigging => SoundType.DigGrass;
		public override global::Terraria.Enums.BuildManagerType BuildManagerType => global::Terraria.Enums.BuildManagerType.Regular;
		public override bool MultipleTiles => true;
		public override bool DestroyBySwingAttack => true;
	}
}
