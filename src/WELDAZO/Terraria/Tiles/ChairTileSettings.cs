/*
 * Settings for a 1×2 chair that must stand on solid ground and uses the base multi-cell placement
 * unchanged. Both cells must be free of build colliders and lava, and the single cell beneath them
 * must be a collider.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles {
    public class ChairTileSettings : BigTileSettings
    {
        public ChairTileSettings() { }

        public override byte SizeX => 1;
        public override byte SizeY => 2;
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override Color32 Color => new Color32(191, 142, 111, 0);
        public override Pivot Pivot => Pivot.Bottom;
        public override bool IsTransparent => true;
        public override bool NeedColliderUnder => true;
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
    }
}
