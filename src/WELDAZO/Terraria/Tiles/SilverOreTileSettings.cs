/*
 * Silver ore settings: an opaque collider for play and building with the stone digging sound, the
 * regular build manager and MultipleTiles on.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;
using UnityEngine;
namespace WELDAZO.Terraria.Tiles
{
    public class SilverOreTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override bool IsTransparent => false;

        public override SoundType SoundDuringDigging => SoundType.DigStone;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        /// <summary>
        /// Shares its color with the silver bar and brick.
        /// </summary>
        public override Color32 Color => new Color32(185, 194, 195, 0);

        public override bool MultipleTiles => true;
    }
}
