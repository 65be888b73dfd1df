/*
 * Settings for a palm tree trunk block that is transparent, anchored at its bottom and occupied
 * for building but not for movement. It is placed through the tree build manager, is drawn in the
 * non-collider submesh and drops one Wood.
 */
namespace WELDAZO.Terraria.Tiles
{
    using global::Terraria.Enums;
    using UnityEngine;
    using Client.Sound;
    using Loot;
    using Mesh;

    public class PalmWoodTreeBlockTileSettings : TileSettings
    {
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => true;
        public override Color32 Color => new Color32(r: 151, g: 107, b: 75, a: 0);
        public override Pivot Pivot => Pivot.Bottom;
        public override BuildManagerType BuildManagerType => BuildManagerType.Tree;
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        /// <summary>
        /// At 500, this is the largest dig-time multiplier in this set, ten times mud's 50.
        /// </summary>
        public override float DigTimeMultiplyer => 500;
        protected override LootData Loot => new LootData(new LootItem(ItemId.Wood, LootType.Common, 1, 1, 1));
        public override Submesh Submesh => Submesh.NonColliders;
    }
}
