/*
 * Wall tile that keeps the base wall rules and the stone digging sound, has its own color, and
 * overrides Loot with a LootData built from null.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class SpiderWallTileSettings : WallTileSettings
    {
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override Color32 Color => new Color32(39, 33, 26, 0);

        /// <summary>
        /// A new LootData is built on every read, and no item list is given.
        /// </summary>
        protected override LootData Loot => new LootData(null);
    }
}
