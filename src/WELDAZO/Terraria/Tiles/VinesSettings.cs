/*
 * Non-solid, transparent tile with a top pivot, drawn in the non-collider submesh, destroyed by
 * swing attacks, not allowed to levitate, and placed by the regular build manager.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using WELDAZO.Terraria.Mesh;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class VinesSettings : TileSettings
    {
        public override bool IsCollider => false;
        /// <summary>
        /// Though players pass through it, it still counts as a collider for building, so
        /// TorchTileSettings.CanBuild refuses a cell whose tile in that layer is a vine.
        /// </summary>
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => true;
        public override Color32 Color => new Color32(23, 177, 76, 0);
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override SoundType SoundDuringDigging => SoundType.DigGrass;
        public override bool DestroyBySwingAttack => true;
        public override bool CanLevitate => false;
        public override Pivot Pivot => Pivot.Top;
        public override Submesh Submesh => Submesh.NonColliders;

        /// <summary>
        /// A new LootData is built from null on every read.
        /// </summary>
        protected override LootData Loot => new LootData(null);
        
        public VinesSettings() { }
    }
}
