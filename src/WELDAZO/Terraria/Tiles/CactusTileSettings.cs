/*
 * Settings for a cactus tile that is transparent and does not collide for movement but is occupied
 * for building. It cannot levitate, is anchored at its bottom and drops one common Wood.
 */
namespace WELDAZO.Terraria.Tiles
{
    using global::Terraria.Enums;
    using UnityEngine;
    using Client.Sound;
    using Loot;
    using Mesh;

    public class CactusTileSettings : TileSettings
    {
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => true;
        public override bool CanLevitate => false;
        public override Color32 Color => new Color32(r: 73, g: 120, b: 17, a: 0);
        /// <summary>
        /// Cactus placement goes through its own build manager type instead of the Regular one.
        /// </summary>
        public override BuildManagerType BuildManagerType => BuildManagerType.Cactus;
        public override SoundType SoundDuringDigging => SoundType.DigGrass;
        public override Pivot Pivot => Pivot.Bottom;
        protected override LootData Loot => new LootData(new LootItem(ItemId.Wood, LootType.Common, 1, 1, 1));
        /// <summary>
        /// It is drawn with the non-collider submesh, like the other tiles here that do not
        /// collide.
        /// </summary>
        public override Submesh Submesh => Submesh.NonColliders;
    }
}
