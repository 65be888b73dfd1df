/*
 * Silt block settings: an opaque gray collider for play and building with the dirt digging sound,
 * the regular build manager and MultipleTiles on.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;
using UnityEngine;
namespace WELDAZO.Terraria.Tiles
{
    public class SiltBlockTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override bool IsTransparent => false;
        public override Color32 Color => new Color32(106, 107, 118, 0);

        public override SoundType SoundDuringDigging => SoundType.DigDirt;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override bool MultipleTiles => true;
        /// <summary>
        /// This is the same multiplier as slush, sand and snow grass.
        /// </summary>
        public override float DigTimeMultiplyer => 50;
    }
}
