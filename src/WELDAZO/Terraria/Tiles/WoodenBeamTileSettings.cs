/*
 * Decorative wooden beam. Movement passes through it, but it blocks building. It is transparent
 * and drawn in the non-collider submesh. It shares its color with the wooden wall.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Tiles
{
    public class WoodenBeamTileSettings : TileSettings
    {
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override Color32 Color => new Color32(73, 51, 36, 0);
        public override bool IsTransparent => true;
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override Submesh Submesh => Submesh.NonColliders;
        /// <summary>
        /// Unlike the other wood tiles shown, MultipleTiles is false here.
        /// </summary>
        public override bool MultipleTiles => false;
    }
}
