/*
 * Silver bar settings: an opaque collider for play and building with the metal digging sound and
 * the regular build manager, and it also sets NeedColliderUnder like the platinum bar.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;
using UnityEngine;
namespace WELDAZO.Terraria.Tiles
{
    public class SilverBarTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override bool IsTransparent => false;

        /// <summary>
        /// This is the same RGB as the silver brick and ore settings.
        /// </summary>
        public override Color32 Color => new Color32(185, 194, 195, 0);

        /// <summary>
        /// Помечает за необходимость ставить под блоки коллайдер пола 
        /// </summary>
        public override bool NeedColliderUnder => true;

        public override SoundType SoundDuringDigging => SoundType.DigMetal;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
    }
}
