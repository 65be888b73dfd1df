/*
 * Settings for a solid, opaque gold bar tile. It collides for both movement and building, uses the
 * metal digging sound and needs a collider beneath it.
 */
namespace WELDAZO.Terraria.Tiles
{
    using global::Terraria.Enums;
    using Client.Sound;

    public class GoldBarTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override bool IsTransparent => false;

        /// <summary>
        /// This block sets NeedColliderUnder and leaves MultipleTiles at its base value, unlike the
        /// gold brick and gold ore tiles.
        /// </summary>
        public override bool NeedColliderUnder => true;

        public override UnityEngine.Color32 Color => new UnityEngine.Color32(185, 164, 23, 0);

        public override SoundType SoundDuringDigging => SoundType.DigMetal;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
    }
}
