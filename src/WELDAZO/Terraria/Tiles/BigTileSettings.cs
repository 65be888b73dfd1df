/*
 * Base placement logic for tiles that span several cells. Footprint offsets come from
 * BigTilePositionsCreator and are mirrored when the tile faces left. CanBuild checks every
 * footprint cell, and the row beneath when NeedColliderUnder is set. BuildBlock expands the placed
 * tile into one TileData per cell and writes each cell through SetBlock. TileMainPosition maps any
 * cell back to the tile's origin using the footprint index stored in the cell.
 */
using System;
using System.Collections.Generic;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using Terraria.Tiles;

using Utilities;

namespace WELDAZO.Terraria.Tiles {
    public class BigTileSettings : TileSettings
    {
        public BigTileSettings() { }
        
        public override bool IsBigTileEntity => true;
        /// <summary>
        /// Both footprint properties build a new array on every read.
        /// </summary>
        protected Vector2i[] RightTiles => BigTilePositionsCreator.GetRightTilePositions(SizeX, SizeY, true);
        protected Vector2i[] LeftTiles => BigTilePositionsCreator.GetRightTilePositions(SizeX, SizeY, false);
        public override Submesh Submesh => Submesh.NonColliders;
        public override bool CanLevitate => false;

        public override Vector2i[] GetBigTileDataLocalPositions(MoveDirection faceDirection) {
            return GetTiles(faceDirection);
        }

        public override Vector2i TileMainPosition(TileData tileData, Vector2i worldPos) {
            Vector2i[] poss = GetBigTileDataLocalPositions(tileData.FaceDirection);
            // TileDecorId indexes the footprint, so subtracting that offset recovers the origin.
            // Example: for a 2×2 tile facing left, index 3 has offset (-1, 1), so cell (9, 6) maps
            // to (10, 5).
            Vector2i local = poss[tileData.TileDecorId];
            return worldPos - local;
        }
        
        public override Dictionary<Vector2i, TileData> CreateBigTileData(Vector2i worldPos, TileData tileData, MoveDirection faceDirection) {
            Vector2i[] tiles = GetTiles(faceDirection);
            if (tiles == null) {
                // Only Undefined, Right and Left are supported; any other facing throws.
                throw new ArgumentOutOfRangeException(nameof(faceDirection), faceDirection, null);
            }
            Dictionary<Vector2i, TileData> newTileDatas = new Dictionary<Vector2i, TileData>();
            // Create blocks.
            for (byte i = 0; i < tiles.Length; i++) {
                // The loop index i is stored in each cell, and TileMainPosition indexes the
                // footprint with TileDecorId, so the two must stay in step.
                newTileDatas.Add(worldPos + tiles[i],
                    new TileData(tileData.TileId, i, ItemId.Air, 0, 0, LiquidType.None, faceDirection, BrickStyle.Full, 0));
            }

            return newTileDatas;
        }

        public override bool CanBuild(Vector2i worldPos, ItemId itemId, MoveDirection faceDirection,
            ChunkletLayer layer, IWorld world, out TileData[] oldBlocks, out System.Collections.Generic.Dictionary<Vector2i, ItemId> buildCandidates, out System.Collections.Generic.List<Vector2i> ground) {
            Vector2i[] tiles = GetTiles(faceDirection);
            if (tiles == null) {
                throw new ArgumentOutOfRangeException(nameof(faceDirection), faceDirection, null);
            }

            oldBlocks = new TileData[tiles.Length];
            ground = new System.Collections.Generic.List<Vector2i>();
            buildCandidates = new System.Collections.Generic.Dictionary<Vector2i, ItemId>();
            
            for (byte i = 0; i < tiles.Length; i++) {
                TileData tileData = world.GetTileData(worldPos + tiles[i]);
                // Any cell that already blocks building or holds lava rejects the placement. Here
                // the caller's layer is used.
                if (tileData.TileSettings(layer).IsColliderForBuild || tileData.ContainsLava()) {
                    // A null oldBlocks makes BuildBlock do nothing.
                    oldBlocks = null;
                    return false;
                }

                oldBlocks[i] = tileData;
            }

            // Checks the row directly below worldPos across the tile's width. Any facing other
            // than Right steps to the left here, including Undefined, which GetTiles treats as
            // Right.
            if (NeedColliderUnder) {
                for (int x = 0; x < SizeX; x++) {
                    int posX = x * (faceDirection == MoveDirection.Right ? 1 : -1);
                    Vector2i wPos = worldPos + new Vector2i(posX, -1);
                    TileData collider = world.GetTileData(wPos);
                    
                    // Each cell is added to ground before it is tested, so a failed check still
                    // returns the cells examined up to that point.
                    ground.Add(wPos);
                    if (!collider.TileSettings(layer).IsCollider) {
                        return false;
                    }
                }
            }

            // Only the origin cell is proposed as a build candidate.
            buildCandidates.Add(worldPos, itemId);
            return true;
        }

        public override void BuildBlock(Vector2i worldPos, TileData newTileData, MoveDirection faceDirection,
            TileData[] oldBlocks, ChunkletLayer layer, IWorld world, EvolvedBlocks updated) {
            Dictionary<Vector2i, TileData> tileDatas = CreateBigTileData(worldPos, newTileData, faceDirection);
            // Returns without writing anything if oldBlocks is null or shorter than the footprint,
            // as happens after a rejected CanBuild.
            if (tileDatas == null || oldBlocks == null || oldBlocks.Length < tileDatas.Count) {
                return;
            }
            
            int i = 0;
            // Pairs each new cell with oldBlocks by position in the enumeration. This relies on
            // the freshly filled dictionary enumerating in insertion order, which is the same
            // footprint order CanBuild used.
            foreach (KeyValuePair<Vector2i, TileData> kvp in tileDatas) {
                SetBlock(kvp.Key, oldBlocks[i], kvp.Value, layer, world, updated);
                i++;
            }
        }

        /// <summary>
        /// Undefined is treated like Right. Any other direction returns null, which the callers
        /// here turn into an exception.
        /// </summary>
        protected Vector2i[] GetTiles(MoveDirection faceDirection) {
            switch (faceDirection) {
                case MoveDirection.Undefined:
                case MoveDirection.Right:
                    return RightTiles;
                case MoveDirection.Left:
                    return LeftTiles;
            }

            return null;
        }
    }
}
