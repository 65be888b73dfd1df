/*
 * Settings for a crystal heart object built on the big-tile settings. It is transparent and does
 * not collide, is anchored at its bottom, needs a collider beneath it, digs with the glass sound
 * and drops one CrystalHeart.
 */
namespace WELDAZO.Terraria.Tiles
{
    using global::Terraria.Enums;
    using UnityEngine;
    using Client.Sound;
    using Loot;

    public class CrystalHeartTileSettings : BigTileSettings
    {
        /// <summary>
        /// SizeX and SizeY give the object a 2 by 2 footprint, which is four cells in all.
        /// </summary>
        public override byte SizeX => 2;
        public override byte SizeY => 2;
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => true;
        public override bool NeedColliderUnder => true;
        public override Color32 Color => new Color32(r: 174, g: 24, b: 69, a: 0);
        public override Pivot Pivot => Pivot.Bottom;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override SoundType SoundDuringDigging => SoundType.DigGlass;
        protected override LootData Loot => new LootData(new LootItem(ItemId.CrystalHeart, LootType.Common, 1, 1, 1));
    }
}
