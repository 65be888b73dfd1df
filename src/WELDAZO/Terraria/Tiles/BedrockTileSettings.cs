/*
 * Settings for a solid, opaque, naturally generated tile that cannot be destroyed and uses the
 * stone digging sound. Unlike the other solid tiles shown, it leaves IsColliderForBuild at its
 * base value.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;

namespace WELDAZO.Terraria.Tiles {
    public class BedrockTileSettings : TileSettings
    {
        public BedrockTileSettings() { }

        public override bool IsCollider => true;
        public override bool IsTransparent => false;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override bool MultipleTiles => true;
        public override bool IsNaturallyGenerated => true;
        public override bool IsDestroyable => false;
    }
}
