/*
 * Platinum brick settings: an opaque collider with the metal digging sound, the regular build
 * manager and MultipleTiles on.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;
using UnityEngine;
namespace WELDAZO.Terraria.Tiles
{
    public class PlatinumBrickTileSettings : TileSettings
    {
        /// <summary>
        /// IsColliderForBuild is not overridden here, so the base class value applies.
        /// </summary>
        public override bool IsCollider => true;

        public override bool IsTransparent => false;

        public override Color32 Color => new Color32(152, 171, 198, 0);

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override SoundType SoundDuringDigging => SoundType.DigMetal;

        public override bool MultipleTiles => true;
    }
}
