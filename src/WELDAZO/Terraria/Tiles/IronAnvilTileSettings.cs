/*
 * Describes a 2-by-1 bottom-anchored tile that reports the Anvil crafting station. It needs
 * support beneath it and plays the metal digging sound.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class IronAnvilTileSettings : BigTileSettings
    {
        public override byte SizeX => 2;
        public override byte SizeY => 1;
        public override bool IsCollider => false;
        public override Color32 Color => new Color32(140, 130, 116, 0);
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => true;
        public override bool NeedColliderUnder => true;
        public override Pivot Pivot => Pivot.Bottom;
        public override SoundType SoundDuringDigging => SoundType.DigMetal;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        /// <summary>
        /// Unlike the clock and statue tiles, this one overrides CraftingStation, so code that asks
        /// this tile for its station gets Anvil.
        /// </summary>
        public override CraftingStation CraftingStation => CraftingStation.Anvil;
    }
}
