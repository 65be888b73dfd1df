/*
 * Natural ice collides for both movement and building, shares the ice brick color and dig sound,
 * uses the regular build manager and leaves IsTransparent at the inherited value.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class IceTileSettings : TileSettings
    {
        public IceTileSettings()
        {
        }

        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override Color32 Color => new Color32(128, 204, 230, 0);

        public override SoundType SoundDuringDigging => SoundType.DigIce;

        public override global::Terraria.Enums.BuildManagerType BuildManagerType => global::Terraria.Enums.BuildManagerType.Regular;

        public override bool MultipleTiles => true;
    }
}
