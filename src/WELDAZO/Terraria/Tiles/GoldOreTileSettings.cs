/*
 * Settings for a solid, opaque gold ore tile that collides for both movement and building and uses
 * the stone digging sound.
 */
namespace WELDAZO.Terraria.Tiles
{
    using global::Terraria.Enums;
    using Client.Sound;

    public class GoldOreTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override bool IsTransparent => false;

        public override SoundType SoundDuringDigging => SoundType.DigStone;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override UnityEngine.Color32 Color => new UnityEngine.Color32(185, 164, 23, 0);

        /// <summary>
        /// Loot is not overridden here, unlike on the diamond and emerald ore tiles, so the base
        /// class supplies it.
        /// </summary>
        public override bool MultipleTiles => true;
    }
}
