/*
 * Hellstone brick is a solid, opaque tile that shares the hellstone color, digs with the stone
 * sound and is built through the regular build manager.
 */
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class HellstoneBrickTileSettings : TileSettings
    {
        public HellstoneBrickTileSettings()
        {
        }

        public override bool IsCollider => true;

        public override bool IsTransparent => false;

        public override Color32 Color => new Color32(142, 66, 66, 0);

        public override global::Terraria.Enums.BuildManagerType BuildManagerType => global::Terraria.Enums.BuildManagerType.Regular;

        public override Client.Sound.SoundType SoundDuringDigging => Client.Sound.SoundType.DigStone;

        /// <summary>
        /// Unlike the bar, the brick sets MultipleTiles and leaves IsColliderForBuild and
        /// NeedColliderUnder at their inherited values.
        /// </summary>
        public override bool MultipleTiles => true;
    }
}
