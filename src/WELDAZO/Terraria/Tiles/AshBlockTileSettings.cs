/*
 * Settings for a solid, opaque ash block that blocks both movement and building and uses the dirt
 * digging sound. It is the only tile shown that overrides the dig-time factor, which it sets to
 * 50.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles {
    public class AshBlockTileSettings : TileSettings
    {
        public AshBlockTileSettings() { }

        public override bool IsCollider => true;
        public override bool IsColliderForBuild => true;
        public override Color32 Color => new Color32(68, 68, 76, 0);
        public override bool IsTransparent => false;
        public override SoundType SoundDuringDigging => SoundType.DigDirt;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override bool MultipleTiles => true;
        public override float DigTimeMultiplyer => 50.0f;
    }
}
