/*
 * Pumpkin block settings: an opaque, orange collider for play and building, with the regular build
 * manager and MultipleTiles on.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;
using UnityEngine;
namespace WELDAZO.Terraria.Tiles
{
    public class PumpkinBlockTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override bool IsTransparent => false;

        public override Color32 Color => new Color32(235, 150, 23, 0);

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        /// <summary>
        /// This is the same DigPumpkin sound that the pumpkin plant uses in PumpkinTileSettings.
        /// </summary>
        public override SoundType SoundDuringDigging => SoundType.DigPumpkin;

        public override bool MultipleTiles => true;
    }
}
