/*
 * Settings for a solid, opaque grass block that uses the grass digging sound and yields a Dirt
 * item when mined.
 */
namespace WELDAZO.Terraria.Tiles
{
    using Client.Sound;
    using Loot;

    public class GreenGrassBlockTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsTransparent => false;

        public override SoundType SoundDuringDigging => SoundType.DigGrass;

        public override bool MultipleTiles => true;

        public override UnityEngine.Color32 Color => new UnityEngine.Color32(28, 216, 94, 0);

        /// <summary>
        /// The drop is Dirt, not a grass item, so the loot matches the dirt tile's loot.
        /// </summary>
        protected override LootData Loot => new LootData(new[] { new LootItem(ItemId.Dirt, LootType.Common, 1, 1, 1) });

        public override float DigTimeMultiplyer => 50;

        /// <summary>
        /// Only this tile sets MultipleAtalses. BuildManagerType is left at its base value.
        /// </summary>
        public override bool MultipleAtalses => true;
    }
}
