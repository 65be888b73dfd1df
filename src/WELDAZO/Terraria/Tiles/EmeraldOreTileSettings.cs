/*
 * Settings for a solid, opaque emerald ore tile. It collides for both movement and building, uses
 * the stone digging sound and the regular build manager, and yields an Emerald item when mined.
 */
namespace WELDAZO.Terraria.Tiles
{
    using global::Terraria.Enums;
    using Client.Sound;
    using Loot;

    public class EmeraldOreTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override UnityEngine.Color32 Color => new UnityEngine.Color32(56, 150, 97, 0);

        public override bool IsTransparent => false;

        public override SoundType SoundDuringDigging => SoundType.DigStone;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override bool MultipleTiles => true;

        /// <summary>
        /// Each read of this property builds a new LootData holding a single Common Emerald entry.
        /// </summary>
        protected override LootData Loot => new LootData(new[] { new LootItem(ItemId.Emerald, LootType.Common, 1, 1, 1) });
    }
}
