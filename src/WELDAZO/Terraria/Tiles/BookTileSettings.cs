/*
 * Settings for a book tile that is transparent and does not collide, is anchored at its bottom,
 * needs a collider under it and digs with the wood sound.
 */
namespace WELDAZO.Terraria.Tiles
{
    using global::Terraria.Enums;
    using UnityEngine;
    using Client.Sound;
    using Mesh;

    public class BookTileSettings : TileSettings
    {
        public override bool IsCollider => false;
        /// <summary>
        /// It does not block movement, but it still counts as occupied in the build checks that
        /// test IsColliderForBuild.
        /// </summary>
        public override bool IsColliderForBuild => true;
        public override Color32 Color => new Color32(r: 170, g: 48, b: 114, a: 0);
        public override bool IsTransparent => true;
        public override bool NeedColliderUnder => true;
        public override Pivot Pivot => Pivot.Bottom;
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override Submesh Submesh => Submesh.NonColliders;
    }
}
