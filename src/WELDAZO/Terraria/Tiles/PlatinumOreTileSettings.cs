/*
 * Platinum ore settings: an opaque collider in play and building, in the same color as the
 * platinum bar and brick, with MultipleTiles on.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;
using UnityEngine;
namespace WELDAZO.Terraria.Tiles
{
    public class PlatinumOreTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override Color32 Color => new Color32(152, 171, 198, 0);

        public override bool IsTransparent => false;

        /// <summary>
        /// The ore uses the stone digging sound, not the metal one that the bar and brick use.
        /// </summary>
        public override SoundType SoundDuringDigging => SoundType.DigStone;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override bool MultipleTiles => true;
    }
}
