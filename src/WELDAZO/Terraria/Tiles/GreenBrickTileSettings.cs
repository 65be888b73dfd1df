/*
 * Settings for a solid, opaque green brick tile with the stone digging sound and the regular build
 * manager.
 */
namespace WELDAZO.Terraria.Tiles
{
    using global::Terraria.Enums;
    using Client.Sound;

    public class GreenBrickTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsTransparent => false;

        public override UnityEngine.Color32 Color => new UnityEngine.Color32(84, 100, 63, 0);

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override SoundType SoundDuringDigging => SoundType.DigStone;

        public override bool MultipleTiles => true;

        /// <summary>
        /// Green brick is the only non-wall tile here that sets IsNaturallyGenerated.
        /// </summary>
        public override bool IsNaturallyGenerated => true;
    }
}
