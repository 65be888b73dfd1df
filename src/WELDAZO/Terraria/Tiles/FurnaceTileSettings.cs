/*
 * Settings for a 3×2 furnace that must stand on solid ground, gives off light, uses the stone
 * digging sound and reports itself as the furnace crafting station. Placement comes unchanged from
 * the base multi-cell logic, which checks six cells and the three beneath them.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles {
    public class FurnaceTileSettings : BigTileSettings
    {
        public FurnaceTileSettings() {}

        public override byte SizeX => 3;
        public override byte SizeY => 2;
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override Color32 Color => new Color32(144, 148, 144, 0);
        public override bool IsTransparent => true;
        public override bool NeedColliderUnder => true;
        public override Pivot Pivot => Pivot.Bottom;
        public override bool IsLightSource => true;
        public override float BrightnessLow => 80.0f;
        public override float BrightnessHigh => 80.0f;
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override CraftingStation CraftingStation => CraftingStation.Furnace;
    }
}
