/*
 * Iron brick is a solid, opaque MultipleTiles tile dug with the metal sound and built through the
 * regular build manager. It overrides no Color, so the inherited one applies.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class IronBrickTileSettings : TileSettings
    {
        public IronBrickTileSettings()
        {
        }

        public override bool IsCollider => true;

        public override bool IsTransparent => false;

        public override global::Terraria.Enums.BuildManagerType BuildManagerType => global::Terraria.Enums.BuildManagerType.Regular;

        public override SoundType SoundDuringDigging => SoundType.DigMetal;

        public override bool MultipleTiles => true;
    }
}
