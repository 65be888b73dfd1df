/*
 * Wall that digs with the grass sound and reports color (53, 80, 30, 0), and whose Loot builds a
 * new LootData from null on every read.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;
using WELDAZO.Terraria.Loot;

namespace WELDAZO.Terraria.Tiles
{
    public class JungleWallTileSettings : WallTileSettings
    {
        public JungleWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigGrass;
        public override Color32 Color => new Color32(53, 80, 30, 0);
        protected override LootData Loot => new LootData(null);
    }
}
