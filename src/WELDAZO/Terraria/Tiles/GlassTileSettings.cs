/*
 * Settings for a glass tile that collides for both movement and building, is reported as opaque
 * and uses the regular build manager.
 */
namespace WELDAZO.Terraria.Tiles
{
    using global::Terraria.Enums;
    using Client.Sound;

    public class GlassTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override UnityEngine.Color32 Color => new UnityEngine.Color32(200, 246, 254, 0);

        public override bool IsTransparent => false;

        /// <summary>
        /// No other tile here uses the glass digging sound. Loot is not overridden, so the base
        /// class supplies it.
        /// </summary>
        public override SoundType SoundDuringDigging => SoundType.DigGlass;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override bool MultipleTiles => true;
    }
}
