/*
 * Wall that digs with the wood sound and reports color (63, 39, 26, 0), and whose Loot builds a
 * new LootData from null on every read.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;
using WELDAZO.Terraria.Loot;

namespace WELDAZO.Terraria.Tiles
{
    public class LivingWoodWallTileSettings : WallTileSettings
    {
        public LivingWoodWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override Color32 Color => new Color32(63, 39, 26, 0);
        protected override LootData Loot => new LootData(null);
    }
}
