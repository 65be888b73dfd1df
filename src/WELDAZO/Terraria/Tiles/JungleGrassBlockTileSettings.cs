/*
 * The jungle grass block is a solid, opaque MultipleTiles tile with the grass dig sound. Its loot
 * is replaced by a single Dirt entry, and its dig time uses a multiplier of 50.
 */
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Tiles
{
    public class JungleGrassBlockTileSettings : TileSettings
    {
        public JungleGrassBlockTileSettings()
        {
        }

        public override bool IsCollider => true;

        public override bool IsTransparent => false;

        public override Color32 Color => new Color32(143, 215, 29, 0);

        public override SoundType SoundDuringDigging => SoundType.DigGrass;

        public override bool MultipleTiles => true;

        /// <summary>
        /// Because this is an expression body, a new LootData is built on every read.
        /// </summary>
        protected override LootData Loot => new LootData(new LootItem[] {
                new LootItem(ItemId.Dirt, LootType.Common, 1, 1, 1f),
            });

        public override float DigTimeMultiplyer => 50f;
    }
}
