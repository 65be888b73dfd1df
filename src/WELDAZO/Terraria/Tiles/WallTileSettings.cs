/*
 * Base settings for background walls. Walls let movement pass through, but they block building and
 * sit on the Wall chunklet layer. They are harvested with the hammer tools listed here and are
 * drawn in the Wall submesh. Subclasses mostly swap the dig sound and color. CanBuild allows
 * placing a wall only on an unblocked cell with a nearest neighbor and reports that single cell as
 * the candidate.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Loot;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Tiles
{
    public class WallTileSettings : TileSettings
    {
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override ChunkletLayer ChunkletLayer => ChunkletLayer.Wall;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override bool MultipleTiles => true;
        public override ToolType[] HarvestTools { get; } = { ToolType.Hammer };

        public override Color32 Color => new Color32(52, 52, 52, 0);
        public override float DigTimeMultiplyer => 70f;

        /// <summary>
        /// The hammer items are looked up once per settings instance, when it is constructed.
        /// </summary>
        public override Item[] HarvestMaterials { get; } =
        {
            ItemSet.GetItem(ItemId.WoodenHammer),
            ItemSet.GetItem(ItemId.CopperHammer),
            ItemSet.GetItem(ItemId.IronHammer),
            ItemSet.GetItem(ItemId.SilverHammer),
            ItemSet.GetItem(ItemId.GoldHammer),
            ItemSet.GetItem(ItemId.PlatinumHammer)
        };

        public override Submesh Submesh => Submesh.Wall;

        public override bool CanBuild(Vector2i worldPos, ItemId itemId, MoveDirection faceDirection, ChunkletLayer layer,
            IWorld world, out TileData[] oldBlocks,
            out Dictionary<Vector2i, ItemId> buildCandidates, out List<Vector2i> ground)
        {
            // Every out parameter is assigned before any return, so callers always get non-null
            // candidate and ground collections. On failure, oldBlocks stays null.
            oldBlocks = null;
            ground = new List<Vector2i>();
            buildCandidates = new Dictionary<Vector2i, ItemId>();

            var td = world.GetTileData(worldPos);
            // The check reads the settings of the layer passed in, not of the Wall layer. Because
            // walls set IsColliderForBuild, a wall already on that layer rejects a new one.
            if (td.TileSettings(layer).IsColliderForBuild)
            {
                return false;
            }

            // The neighbor check decides placement. Its out result is discarded.
            if (BuildManager.CheckNeighbors(worldPos, NeighborType.Nearest, world, out var _))
            {
                buildCandidates.Add(worldPos, itemId);
            }
            else
            {
                return false;
            }

            // On success, the tile being replaced is returned as the only old block.
            oldBlocks = new[] { td };
            return true;
        }
    }
}
