/*
 * Solid, opaque ore tile that also blocks building, digs with the stone sound, is placed by the
 * regular build manager and sets MultipleTiles.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class TopazOreTileSettings : TileSettings
    {
        public override bool IsCollider => true;
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => false;
        public override Color32 Color => new Color32(160, 118, 58, 0);
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override bool MultipleTiles => true;

        /// <summary>
        /// Every read builds a fresh table holding one Topaz entry of LootType.Common with
        /// arguments 1, 1 and 1f, whose meaning is set by LootItem.
        /// </summary>
        protected override LootData Loot => new LootData(new LootItem[]
        {
            new LootItem(ItemId.Topaz, LootType.Common, 1, 1, 1f)
        });

        public TopazOreTileSettings() { }
    }
}
