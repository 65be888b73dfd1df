/*
 * Wall that digs with the grass sound and reports color (30, 80, 48, 0), matching the grass wall,
 * and whose Loot builds a new LootData from null on each read.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;
using WELDAZO.Terraria.Loot;

namespace WELDAZO.Terraria.Tiles
{
    public class FlowerWallTileSettings : WallTileSettings
    {
        public FlowerWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigGrass;
        public override Color32 Color => new Color32(30, 80, 48, 0);
        protected override LootData Loot => new LootData(null);
    }
}
