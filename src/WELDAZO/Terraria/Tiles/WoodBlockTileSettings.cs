/*
 * Solid wood block that collides for both movement and building, uses the regular build manager
 * and wood digging sound, and has its own color.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class WoodBlockTileSettings : TileSettings
    {
        public override bool IsCollider => true;
        public override bool IsColliderForBuild => true;
        public override Color32 Color => new Color32(170, 120, 84, 0);
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override bool MultipleTiles => true;

        /// <summary>
        /// Loot is rebuilt on each read and holds one common Wood entry.
        /// </summary>
        protected override LootData Loot => new LootData(
            new[]
            {
                new LootItem(ItemId.Wood, LootType.Common, 1, 1, 1f)
            }
        );
    }
}
