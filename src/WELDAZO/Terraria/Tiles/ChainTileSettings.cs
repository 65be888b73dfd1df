/*
 * Describes a chain tile that blocks movement and counts as a collider for building while staying
 * transparent. It has its own chain digging sound and uses the regular build manager.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class ChainTileSettings : TileSettings
    {
        public override bool IsCollider => true;
        public override Color32 Color => new Color32(103, 103, 103, 0);
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => true;
        public override SoundType SoundDuringDigging => SoundType.DigChain;
		public override global::Terraria.Enums.BuildManagerType BuildManagerType => global::Terraria.Enums.BuildManagerType.Regular;
        public override bool MultipleTiles => true;
    }
}
