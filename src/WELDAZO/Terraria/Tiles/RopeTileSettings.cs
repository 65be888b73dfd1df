/*
 * Settings for a rope tile and the rules for placing it, which let rope be extended down a column
 * or hung from walls and neighbouring rope. If the target cell already holds rope, CheckBlockUnder
 * scans down the column to the first cell that is not occupied for building and proposes that
 * cell. If the target cell is free and has a wall, that cell is proposed. Otherwise
 * BuildManager.CheckSuitableNeighbors must find adjoining rope. CanBuild returns false only for
 * lava or for a different occupying tile. Every other path returns true, even when buildCandidates
 * ends up empty.
 */
namespace WELDAZO.Terraria.Tiles
{
    using System.Collections.Generic;
    using Entities;
    using Helpers;
    using global::Terraria.Enums;
    using UnityEngine;
    using global::Utilities;
    using WorldDatas;
    using Client.Sound;
    using Mesh;

    public class RopeTileSettings : TileSettings
    {
        /// <summary>
        /// These are the tile ids that CheckSuitableNeighbors accepts as anchors. Here that is only
        /// rope itself.
        /// </summary>
        private readonly ItemId[] _suitableTiles = {ItemId.Rope};

        public override bool MultipleTiles => true;
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => true;
        public override Color32 Color => new Color32(r: 130, g: 120, b: 67, a: 0);
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override SoundType SoundDuringDigging => SoundType.DigGrass;
        /// <summary>
        /// Rope is not destroyed by swing attacks and cannot levitate. It is anchored at its top,
        /// unlike the bottom-pivoted tiles.
        /// </summary>
        public override bool DestroyBySwingAttack => false;
        public override bool CanLevitate => false;
        public override Pivot Pivot => Pivot.Top;
        public override Submesh Submesh => Submesh.NonColliders;

        public override bool CanBuild(Vector2i worldPos, ItemId itemId, MoveDirection faceDirection, ChunkletLayer layer, IWorld world, out TileData[] oldBlocks, out Dictionary<Vector2i, ItemId> buildCandidates, out List<Vector2i> ground)
        {
            oldBlocks = null;
            buildCandidates = new Dictionary<Vector2i, ItemId>();
            ground = new List<Vector2i>();

            var currentBlock = world.GetTileData(worldPos);

            // Lava is tested before anything else, so a rope cell with lava also rejects.
            if (currentBlock.ContainsLava())
            {
                return false;
            }

            if (currentBlock.TileSettings(layer).IsColliderForBuild)
            {
                // An occupied cell is acceptable only when it holds the same item being placed.
                // Building onto rope extends that rope instead of replacing it.
                if (currentBlock.TileId != itemId)
                {
                    return false;
                }

                // The chunk is fetched once for worldPos and handed to the downward scan.
                var blockData = CheckBlockUnder(world.GetChunk(worldPos), worldPos, itemId);

                // If the scan stops on a different occupying tile, nothing is added. The method
                // still returns true, with the clicked rope as the old block.
                if (blockData.IsOk)
                {
                    buildCandidates.Add(blockData.Position.ToV2i(), itemId);
                    // currentBlock is switched to the tile at the extension cell, so oldBlocks
                    // reports what the new rope segment replaces.
                    currentBlock = world.GetTileData(blockData.Position.ToV2i());
                }
            }
            else if (world.GetTileData(worldPos).WallId != ItemId.Air)
            {
                // A free cell with a background wall takes rope directly, with no neighbour
                // needed.
                buildCandidates.Add(worldPos, itemId);
            }
            else
            {
                // Without a wall, the rope needs a neighbouring rope. If none is found, nothing is
                // added but the method still returns true.
                if (BuildManager.CheckSuitableNeighbors(worldPos, NeighborType.All, world, out var suitableTileVector, _suitableTiles))
                {
                    // A non-zero neighbour position from the check is added as a second candidate
                    // next to worldPos. Zero is treated as giving no extra position.
                    if (suitableTileVector != Vector2i.Zero)
                    {
                        buildCandidates.Add(suitableTileVector, itemId);
                    }

                    buildCandidates.Add(worldPos, itemId);
                }
            }

            oldBlocks = new[]
            {
                currentBlock
            };

            return true;
        }

        /// <summary>
        /// Scans the column below worldPos and returns the first cell that is not occupied for
        /// building, with IsOk true. It returns IsOk false at the first occupying tile that is not
        /// itemId. The Position is stored as a Vector3 with z left at zero.
        /// </summary>
        private BlockUnderData CheckBlockUnder(IChunk chunk, Vector2i worldPos, ItemId itemId)
        {
            // The scan starts one row below the clicked cell.
            var y = worldPos.y - 1;

            while (true)
            {
                var checkBlockPosition = new Vector2i(worldPos.x, y);
                // Each probe is converted to in-chunk coordinates and read from the chunk passed
                // in.
                var inChunkPos = checkBlockPosition.WorldToInChunkPos();
                var block = chunk.GetTile(inChunkPos);

                // The scan always uses the Main layer, whatever layer CanBuild was given.
                if (block.TileSettings(ChunkletLayer.Main).IsColliderForBuild)
                {
                    // While the same rope keeps appearing, the scan moves down one more row.
                    if (block.TileId == itemId)
                    {
                        y--;
                        continue;
                    }

                    // For example, with rope clicked at y 10, rope at 9 and stone at 8, y goes 9
                    // and then 8, and the stone gives IsOk false at (x, 8).
                    return new BlockUnderData {IsOk = false, Position = new Vector3(worldPos.x, y)};
                }

                // With air at 8 in that example instead, IsOk is true and (x, 8) is the cell the
                // rope grows into.
                return new BlockUnderData {IsOk = true, Position = new Vector3(worldPos.x, y)};
            }
        }
    }
}
