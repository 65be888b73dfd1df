/*
 * Sandstone brick settings: an opaque collider with the sand digging sound, the regular build
 * manager and MultipleTiles on, with IsColliderForBuild left to the base class.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class SandstoneBrickTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsTransparent => false;

        public override Color32 Color => new Color32(190, 171, 94, 0);

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override SoundType SoundDuringDigging => SoundType.DigSand;

        public override bool MultipleTiles => true;
    }
}
