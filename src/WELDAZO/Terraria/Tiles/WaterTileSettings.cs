/*
 * Settings for water tiles. Water is transparent and non-colliding, can levitate, survives
 * falling, and is drawn in the Water submesh through the Water build manager. CanBuild rejects a
 * cell whose tile on the given layer collides or that holds lava. It also rejects water that is
 * already deep, and otherwise records the cell as the only candidate.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Tiles
{
    public class WaterTileSettings : TileSettings
    {
        public override bool IsCollider => false;
        public override bool IsTransparent => true;
        public override bool CanLevitate => true;
        public override bool DestroyAfterFall => false;
        public override Color32 Color => new Color32(0, 0, 255, 0);
        public override BuildManagerType BuildManagerType => BuildManagerType.Water;
        public override bool MultipleTiles => true;
        public override Submesh Submesh => Submesh.Water;
        public override bool CanBuild(Vector2i worldPos, ItemId itemId, MoveDirection faceDirection, ChunkletLayer layer,
            IWorld world, out TileData[] oldBlocks,
            out Dictionary<Vector2i, ItemId> buildCandidates, out List<Vector2i> ground)
        {
            // The out parameters are set up front, so failed checks return with empty collections
            // and a null oldBlocks.
            oldBlocks = null;
            buildCandidates = new Dictionary<Vector2i, ItemId>();
            ground = new List<Vector2i>();

            var td = world.GetTileData(worldPos);
            if (td.TileSettings(layer).IsCollider || td.ContainsLava())
            {
                return false;
            }

            if (td.ContainsLava() && td.Depth >= 64f)
            {
                return false;
            }
            // The water limit is 64 × 1.8 = 115.2. A depth of 120 rejects the placement, while a
            // depth of 100 allows more water to be added.
            if (td.ContainsWater() && td.Depth >= 64f * 1.8f)
            {
                return false;
            }

            oldBlocks = new[] { td };
            // The cell goes in under the item being placed, and the existing tile is reported as
            // replaced.
            buildCandidates.Add(worldPos, itemId);
            return true;
        }
    }
}
