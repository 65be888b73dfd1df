/*
 * Settings for a 3×4 bookcase that stands on solid ground. It uses the base multi-cell placement
 * unchanged, so CanBuild checks twelve cells and the three cells under them. The enum types are
 * written fully qualified rather than imported with a using.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles {
    public class BookcaseTileSettings : BigTileSettings
    {
        public BookcaseTileSettings() {}

        public override byte SizeX => 3;
        public override byte SizeY => 4;
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => true;
        public override Color32 Color => new Color32(191, 142, 111, 0);
        public override bool NeedColliderUnder => true;
        public override global::Terraria.Enums.Pivot Pivot => global::Terraria.Enums.Pivot.Bottom;
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override global::Terraria.Enums.BuildManagerType BuildManagerType => global::Terraria.Enums.BuildManagerType.Regular;
    }
}
