/*
 * Settings for a solid, opaque ore tile that blocks both movement and building and uses the stone
 * digging sound.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles {
    public class AmethystOreTileSettings : TileSettings
    {
        public AmethystOreTileSettings() { }

        public override bool IsCollider => true;
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => false;
        public override Color32 Color => new Color32(140, 58, 166, 0);
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override bool MultipleTiles => true;

        /// <summary>
        /// Each read builds a new loot table, which holds a single common amethyst entry.
        /// </summary>
        protected override LootData Loot => new LootData(new[]
        {
            new LootItem(ItemId.Amethyst, LootType.Common, 1, 1, 1f)
        });
    }
}
