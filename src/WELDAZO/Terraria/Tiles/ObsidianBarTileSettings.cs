/*
 * Settings for a solid, opaque obsidian bar that collides for movement and building, needs a
 * collider under it and digs with the stone sound.
 */
namespace WELDAZO.Terraria.Tiles
{
    using global::Terraria.Enums;
    using UnityEngine;
    using Client.Sound;

    public class ObsidianBarTileSettings : TileSettings
    {
        public override bool IsCollider => true;
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => false;
        /// <summary>
        /// This colour is the same as on the obsidian brick and obsidian ore tiles.
        /// </summary>
        public override Color32 Color => new Color32(r: 43, g: 40, b: 84, a: 0);
        public override bool NeedColliderUnder => true;
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
    }
}
