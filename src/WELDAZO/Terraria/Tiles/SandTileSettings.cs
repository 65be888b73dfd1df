/*
 * Sand settings: a collider with the sand digging sound, the regular build manager and both
 * MultipleTiles and MultipleAtalses on, while transparency and build collision keep the base
 * values.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;
using UnityEngine;
namespace WELDAZO.Terraria.Tiles
{
    public class SandTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override Color32 Color => new Color32(255, 218, 56, 0);
        public override SoundType SoundDuringDigging => SoundType.DigSand;
        public override bool MultipleTiles => true;

        /// <summary>
        /// This is the same value as silt, slush and snow grass.
        /// </summary>
        public override float DigTimeMultiplyer => 50;
        public override bool MultipleAtalses => true;
    }
}
