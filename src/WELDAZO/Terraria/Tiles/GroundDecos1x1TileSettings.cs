/*
 * Configures a single-cell ground decoration, derived from TileSettings rather than
 * BigTileSettings. It is passable but collides for building, is bottom-anchored, is drawn in the
 * non-collider submesh and is not allowed to levitate.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using WELDAZO.Terraria.Mesh;
using UnityEngine;
using Terraria.Enums;

namespace WELDAZO.Terraria.Tiles
{
    public class GroundDecos1x1TileSettings : TileSettings
    {
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override Color32 Color => new Color32(255, 0, 255, 0);
        public override bool IsTransparent => true;
        public override bool CanLevitate => false;
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override Pivot Pivot => Pivot.Bottom;
        /// <summary>
        /// MultipleTiles is explicitly false here, whereas the bricks, ores, clay, chain and cobweb
        /// set it true.
        /// </summary>
        public override bool MultipleTiles => false;
        public override Submesh Submesh => Submesh.NonColliders;
        /// <summary>
        /// A new LootData built from null is returned on every read, as in the larger decorations.
        /// </summary>
        protected override LootData Loot => new LootData(null);
    }
}
