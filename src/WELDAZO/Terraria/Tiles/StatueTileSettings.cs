/*
 * Describes a 2-by-3 bottom-anchored tile that needs support beneath it and plays the stone
 * digging sound. It does not override CraftingStation.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class StatueTileSettings : BigTileSettings
    {
        public override byte SizeX => 2;
        public override byte SizeY => 3;
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        /// <summary>
        /// Besides the size, only this grey color and the stone sound set it apart from the
        /// grandfather clock's settings.
        /// </summary>
        public override Color32 Color => new Color32(144, 148, 144, 0);
        public override bool IsTransparent => true;
        public override bool NeedColliderUnder => true;
        public override Pivot Pivot => Pivot.Bottom;
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
    }
}
