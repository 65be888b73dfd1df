/*
 * Settings for a solid, opaque dirt tile. It collides, uses the dirt digging sound and the regular
 * build manager, and yields one Dirt loot entry.
 */
namespace WELDAZO.Terraria.Tiles
{
    using global::Terraria.Enums;
    using Client.Sound;
    using Loot;

    public class DirtTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsTransparent => false;

        public override SoundType SoundDuringDigging => SoundType.DigDirt;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        /// <summary>
        /// BlastResistance is overridden only here among these tile settings; every other tile
        /// keeps the base value.
        /// </summary>
        public override float BlastResistance => 2.5f;

        public override bool MultipleTiles => true;

        public override UnityEngine.Color32 Color => new UnityEngine.Color32(151, 107, 75, 0);

        protected override LootData Loot => new LootData(new[] { new LootItem(ItemId.Dirt, LootType.Common, 1, 1, 1) });

        /// <summary>
        /// The green grass block tile uses the same DigTimeMultiplyer value.
        /// </summary>
        public override float DigTimeMultiplyer => 50f;
    }
}
