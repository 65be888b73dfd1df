/*
 * Rich mahogany trunk settings: a see-through tile that the player passes through but that still
 * counts as a collider for building, drawn from a bottom pivot and placed by the tree build
 * manager.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Mesh;
using Terraria.Enums;
using UnityEngine;
namespace WELDAZO.Terraria.Tiles
{
    public class RichMahoganyTreeBlockTileSettings : TileSettings
    {
        public override bool IsCollider => false;

        public override bool IsColliderForBuild => true;

        public override bool IsTransparent => true;

        public override Color32 Color => new Color32(151, 107, 75, 0);

        public override Pivot Pivot => Pivot.Bottom;

        public override BuildManagerType BuildManagerType => BuildManagerType.Tree;

        public override SoundType SoundDuringDigging => SoundType.DigWood;

        /// <summary>
        /// This is ten times the 50 used by sand, silt and slush.
        /// </summary>
        public override float DigTimeMultiplyer => 500;
        protected override WELDAZO.Terraria.Loot.LootData Loot => new WELDAZO.Terraria.Loot.LootData(new WELDAZO.Terraria.Loot.LootItem[] { new WELDAZO.Terraria.Loot.LootItem(ItemId.Wood, WELDAZO.Terraria.Loot.LootType.Common, 1, 1, 1f) });

        /// <summary>
        /// This matches IsCollider being false.
        /// </summary>
        public override Submesh Submesh => Submesh.NonColliders;
    }
}
