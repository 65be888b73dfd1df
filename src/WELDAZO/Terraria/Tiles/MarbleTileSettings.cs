/*
 * Marble is a solid, opaque tile that blocks both movement and building, digs with the stone
 * sound, uses the regular build manager and sets MultipleTiles.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class MarbleTileSettings : TileSettings
    {
        public MarbleTileSettings()
        {
        }

        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override bool IsTransparent => false;

        public override Color32 Color => new Color32(168, 178, 204, 0);

        public override SoundType SoundDuringDigging => SoundType.DigStone;

        public override global::Terraria.Enums.BuildManagerType BuildManagerType => global::Terraria.Enums.BuildManagerType.Regular;

        public override bool MultipleTiles => true;
    }
}
