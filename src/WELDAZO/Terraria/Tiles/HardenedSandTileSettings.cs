/*
 * Settings for a solid, opaque hardened sand tile that collides for both movement and building and
 * uses the sand digging sound and the regular build manager.
 */
namespace WELDAZO.Terraria.Tiles
{
    using global::Terraria.Enums;
    using Client.Sound;

    public class HardenedSandTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override bool IsTransparent => false;

        public override UnityEngine.Color32 Color => new UnityEngine.Color32(212, 192, 100, 0);

        /// <summary>
        /// No other tile here uses the sand digging sound.
        /// </summary>
        public override SoundType SoundDuringDigging => SoundType.DigSand;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override bool MultipleTiles => true;
    }
}
