/*
 * Describes a 2-by-1 decoration that sits on its bottom and needs a collider beneath it. It lets
 * entities pass but collides for building, and is drawn in the non-collider submesh.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using WELDAZO.Terraria.Mesh;
using UnityEngine;
using Terraria.Enums;

namespace WELDAZO.Terraria.Tiles
{
    public class Decos2x1TileSettings : BigTileSettings
    {
        public override byte SizeX => 2;
        public override byte SizeY => 1;
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override Color32 Color => new Color32(255, 0, 255, 0);
        public override bool IsTransparent => true;
        public override bool NeedColliderUnder => true;
        public override Pivot Pivot => Pivot.Bottom;
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override Submesh Submesh => Submesh.NonColliders;
        /// <summary>
        /// Loot is built from null rather than from an item array, unlike the boreal trunk's single
        /// Wood entry, and a new instance is made on every read.
        /// </summary>
        protected override LootData Loot => new LootData(null);
    }
}
