/*
 * Sandstone settings: an opaque collider for play and building with the sand digging sound, the
 * regular build manager and MultipleTiles on, unlike sandstone brick, which leaves build collision
 * to the base.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;
using UnityEngine;
namespace WELDAZO.Terraria.Tiles
{
    public class SandstoneTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override bool IsTransparent => false;

        public override Color32 Color => new Color32(198, 124, 78, 0);

        public override SoundType SoundDuringDigging => SoundType.DigSand;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override bool MultipleTiles => true;
    }
}
