/*
 * Seashell settings built on HerbTileSettings: no light, a pale color and the stone digging sound.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class SeashellTileSettings : HerbTileSettings
    {
        public override bool IsLightSource => false;

        public override Color32 Color => new Color32(228, 213, 173, 0);

        /// <summary>
        /// This is written as a get accessor, and it returns false for seashells.
        /// </summary>
        public override bool DestroyBySwingAttack { get => false; }

        public override SoundType SoundDuringDigging => SoundType.DigStone;
    }
}
