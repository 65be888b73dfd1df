/*
 * Sapphire ore settings: an opaque, bluish collider for play and building with the stone digging
 * sound, the regular build manager and MultipleTiles on.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;
using UnityEngine;
namespace WELDAZO.Terraria.Tiles
{
    public class SapphireOreTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override bool IsTransparent => false;

        public override Color32 Color => new Color32(110, 140, 182, 0);

        public override SoundType SoundDuringDigging => SoundType.DigStone;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override bool MultipleTiles => true;

        /// <summary>
        /// Each read builds a new LootData holding one common Sapphire item, with the arguments 1,
        /// 1, 1f.
        /// </summary>
        protected override WELDAZO.Terraria.Loot.LootData Loot => new WELDAZO.Terraria.Loot.LootData(new WELDAZO.Terraria.Loot.LootItem[] { new WELDAZO.Terraria.Loot.LootItem(ItemId.Sapphire, WELDAZO.Terraria.Loot.LootType.Common, 1, 1, 1f) });
    }
}
