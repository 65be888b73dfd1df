/*
 * Tree trunk segment. Players pass through it, yet it blocks building. It is transparent, anchored
 * at its bottom pivot, and placed through the Tree build manager. Its dig time multiplier is 500,
 * against 70 for walls, so it is slower to dig. It drops one common Wood entry.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Loot;
using WELDAZO.Terraria.Mesh;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class WoodTreeBlockTileSettings : TileSettings
    {
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => true;
        public override Color32 Color => new Color32(151, 107, 75, 0);
        public override Pivot Pivot => Pivot.Bottom;
        public override BuildManagerType BuildManagerType => BuildManagerType.Tree;
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override float DigTimeMultiplyer => 500f;

        protected override LootData Loot => new LootData(
            new[]
            {
                new LootItem(ItemId.Wood, LootType.Common, 1, 1, 1f)
            }
        );
        /// <summary>
        /// Because the tile does not collide, it is drawn with the non-collider submesh rather than
        /// a solid one.
        /// </summary>
        public override Submesh Submesh => Submesh.NonColliders;
    }
}
