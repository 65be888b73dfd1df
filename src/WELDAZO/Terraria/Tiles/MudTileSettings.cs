/*
 * Settings for a solid, opaque mud block that collides for both movement and building, digs with
 * the dirt sound and drops one common Mud.
 */
namespace WELDAZO.Terraria.Tiles
{
    using Client.Sound;
    using global::Terraria.Enums;
    using UnityEngine;

    public class MudTileSettings : TileSettings
    {
        public override bool IsCollider => true;
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => false;
        public override Color32 Color => new Color32(r: 92, g: 68, b: 73, a: 0);
        public override SoundType SoundDuringDigging => SoundType.DigDirt;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override bool MultipleTiles => true;
        /// <summary>
        /// The Loot types are written with full qualifiers because this file has no using directive
        /// for the Loot namespace.
        /// </summary>
        protected override Loot.LootData Loot => new Loot.LootData(new Loot.LootItem(ItemId.Mud, WELDAZO.Terraria.Loot.LootType.Common, 1, 1, 1));
        /// <summary>
        /// A dig-time multiplier of 50 is a tenth of the palm trunk's 500.
        /// </summary>
        public override float DigTimeMultiplyer => 50;
    }
}
