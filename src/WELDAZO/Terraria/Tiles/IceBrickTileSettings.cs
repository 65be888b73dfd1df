/*
 * Ice brick is a solid, opaque MultipleTiles tile with the ice color and ice dig sound, built
 * through the regular build manager. Unlike the plain ice settings, it leaves IsColliderForBuild
 * at the inherited value.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class IceBrickTileSettings : TileSettings
    {
        public IceBrickTileSettings()
        {
        }

        public override bool IsCollider => true;

        public override bool IsTransparent => false;

        public override Color32 Color => new Color32(128, 204, 230, 0);

        public override global::Terraria.Enums.BuildManagerType BuildManagerType => global::Terraria.Enums.BuildManagerType.Regular;

        public override SoundType SoundDuringDigging => SoundType.DigIce;

        public override bool MultipleTiles => true;
    }
}
