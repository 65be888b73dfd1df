/*
 * Settings for a solid, opaque pink brick that collides, digs with the stone sound and is flagged
 * as naturally generated.
 */
namespace WELDAZO.Terraria.Tiles
{
    using global::Terraria.Enums;
    using UnityEngine;
    using Client.Sound;

    public class PinkBrickTileSettings : TileSettings
    {
        public override bool IsCollider => true;
        public override bool IsTransparent => false;
        public override Color32 Color => new Color32(r: 107, g: 68, b: 99, a: 0);
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override bool MultipleTiles => true;
        /// <summary>
        /// Of the tiles shown here, only this one overrides IsNaturallyGenerated.
        /// </summary>
        public override bool IsNaturallyGenerated => true;
    }
}
