/*
 * Pumpkin plant settings built on HerbTileSettings, changing only its loot, its light and its
 * digging sound.
 */
using WELDAZO.Terraria.Client.Sound;

namespace WELDAZO.Terraria.Tiles
{
    internal class PumpkinTileSettings : HerbTileSettings
    {
        /// <summary>
        /// Each read builds a new LootData with one common PumpkinBlock item, passing 7 and 8 where
        /// the ore tiles pass 1 and 1.
        /// </summary>
        protected override WELDAZO.Terraria.Loot.LootData Loot => new WELDAZO.Terraria.Loot.LootData(new WELDAZO.Terraria.Loot.LootItem[] { new WELDAZO.Terraria.Loot.LootItem(ItemId.PumpkinBlock, WELDAZO.Terraria.Loot.LootType.Common, 7, 8, 1f) });

        public override bool IsLightSource => false;

        public override SoundType SoundDuringDigging => SoundType.DigPumpkin;
    }
}
