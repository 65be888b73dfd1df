/*
 * Describes a 3-by-3 bottom-anchored tile that reports the Sawmill crafting station. It needs
 * support beneath it and uses the wood digging sound.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class SawmillTileSettings : BigTileSettings
    {
        public override byte SizeX => 3;
        public override byte SizeY => 3;
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override Color32 Color => new Color32(191, 142, 111, 0);
        public override Pivot Pivot => Pivot.Bottom;
        public override bool IsTransparent => true;
        public override bool NeedColliderUnder => true;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        /// <summary>
        /// Apart from size, overriding CraftingStation is what separates this tile from the table,
        /// which has the same color, sound, pivot and support settings.
        /// </summary>
        public override CraftingStation CraftingStation => CraftingStation.Sawmill;
    }
}
