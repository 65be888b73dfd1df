/*
 * Describes a 2-by-4 bottom-anchored tile that cannot levitate, needs support beneath it and plays
 * the grass digging sound.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class SunflowerSettings : BigTileSettings
    {
        public override byte SizeX => 2;
        public override byte SizeY => 4;
        public override bool IsCollider => false;
        public override Color32 Color => new Color32(226, 196, 49, 0);
        public override bool IsColliderForBuild => true;
        /// <summary>
        /// CanLevitate is false here, as for the pot and the closed door, while the clock, anvil,
        /// loom, sawmill, statue and table keep the base value.
        /// </summary>
        public override bool CanLevitate => false;
        public override Pivot Pivot => Pivot.Bottom;
        public override bool IsTransparent => true;
        public override bool NeedColliderUnder => true;
        public override SoundType SoundDuringDigging => SoundType.DigGrass;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
    }
}
