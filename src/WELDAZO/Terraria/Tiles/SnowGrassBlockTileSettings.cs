/*
 * Snow grass block settings: an opaque collider with the grass digging sound and MultipleTiles on,
 * while BuildManagerType and color keep the base values.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;

namespace WELDAZO.Terraria.Tiles
{
    public class SnowGrassBlockTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsTransparent => false;

        public override SoundType SoundDuringDigging => SoundType.DigGrass;

        public override bool MultipleTiles => true;
        /// <summary>
        /// Each read returns a new LootData with one common Dirt item.
        /// </summary>
        protected override LootData Loot => new LootData(new LootItem[] { new LootItem(ItemId.Dirt, LootType.Common, 1, 1, 1) });
        public override float DigTimeMultiplyer => 50;
    }
}
