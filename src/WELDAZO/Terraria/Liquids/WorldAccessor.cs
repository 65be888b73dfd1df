/*
 * Converts between chunk tiles and the cells of the liquid simulation, and collects the resulting
 * tile changes. Tile depth 0–128 maps to a cell amount of 0–10000 on the way in and back again on
 * the way out. UpdateBlock writes the chunk's liquid layer and adds visible changes to a pending
 * batch, which TryGetChanges hands over and resets. All batch access is guarded by one static
 * lock.
 */
using Terraria.Generators;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Structs;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;
using ThreadPool = Terraria.ThreadPool.ThreadProcessor;
using Priority = Utilities.ThreadPool.Priority;
using LiquidType = Terraria.Tiles.LiquidType;
using BrickStyle = Terraria.Tiles.BrickStyle;
using ChunkletLayer = Terraria.Enums.ChunkletLayer;
using MoveDirection = Terraria.Enums.MoveDirection;

namespace WELDAZO.Terraria.Liquids
{
    public class WorldAccessor : IWorldAccessor
    {
        /// <summary>
        /// Static, so every accessor instance serializes on the same lock.
        /// </summary>
        private static readonly object Lock = new object();
        private static readonly TileData NoLiquid = new TileData(ItemId.Air, 0, ItemId.Air, 0, 0, LiquidType.None, MoveDirection.Undefined, BrickStyle.Full, 0);

        private readonly IMainInstance _mainInstance;

        private readonly IWorld _world;

        /// <summary>
        /// Null after each drain; recreated on the next update call.
        /// </summary>
        private EvolvedBlocks _updates;

        public WorldAccessor(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
            _world = _mainInstance.World;
        }

        public LiquidCell GetWaterCell(int x, int y)
        {
            TileDataPosition data = _world.GetTileDataPosition(new Vector2i(x, y));
            return data.Chunk == null ? null : ConvertToWaterCell(x, y, data.Chunk.GetTile(data.InChunkPos));
        }

        /// <summary>
        /// Water is checked before lava, and liquid before solidity, so a liquid tile becomes a
        /// liquid cell even if it is a collider. Depth 64 gives 64 * 10000 / 128 = 5000, half of
        /// full.
        /// </summary>
        private LiquidCell ConvertToWaterCell(int x, int y, TileData tileData)
        {
            var settings = tileData.TileSettings(ChunkletLayer.Main);
            if (tileData.ContainsWater())
            {
                return new LiquidCell(x, y, tileData.Depth * 10000 / 128, 0, false, false, tileData.BrickStyle);
            }

            if (tileData.ContainsLava())
            {
                return new LiquidCell(x, y, 0, tileData.Depth * 10000 / 128, false, false, tileData.BrickStyle);
            }

            if (settings.IsCollider)
            {
                // Only a full-brick collider with a nonzero tile id is solid here; obsidian ore is
                // flagged separately.
                return new LiquidCell(x, y, 0, 0, tileData.TileId != 0 && tileData.BrickStyle == BrickStyle.Full, tileData.TileId == ItemId.ObsidianOre, tileData.BrickStyle);
            }

            return new LiquidCell(x, y);
        }

        /// <summary>
        /// Writes one simulated cell back to the world under the shared lock and returns whether a
        /// change was recorded; false when the chunk is unavailable or nothing differs.
        /// </summary>
        public bool UpdateBlock(LiquidCell cell)
        {

            lock (Lock)
            {
                // Created before the chunk check, so after any call TryGetChanges reports a batch
                // until it is drained.
                if (_updates == null)
                {
                    _updates = new EvolvedBlocks();
                }

                TileDataPosition data = _world.GetTileDataPosition(new Vector2i(cell.X, cell.Y));
                if (data.Chunk == null)
                {
                    return false;
                }

                TileData currentTileData = data.Chunk.GetTile(data.InChunkPos);

                // Lava 5000 gives round(5000 * 128 / 10000) = 64; any lava depth forces water
                // depth to 0.
                int lavaDepth = Mathf.Clamp(Mathf.RoundToInt(cell.Lava * 128 * 1f / 10000f), 0, 128);
                // Water from 1 to 77 is lifted to 78, giving depth 1; without this, amounts below
                // 40 round to depth 0 (39 * 128 / 10000 ≈ 0.499) and the water would vanish.
                int waterDepth = lavaDepth > 0 ? 0 : Mathf.Clamp(Mathf.RoundToInt((cell.Water > 0 && cell.Water < 78 ? 78 : cell.Water) * 128 * 1f / 10000f), 0, 128);

                bool isDirty = GetWaterDepth(currentTileData) != waterDepth || GetLavaDepth(currentTileData) != lavaDepth ||
                               (currentTileData.TileId == ItemId.ObsidianOre) != cell.IsObsidian;

                if (cell.X == 2119 && cell.Y == 957)
                {
                    Debug.Log($"Changed. Water{waterDepth}");
                }
                var tileSettings = currentTileData.TileSettings(ChunkletLayer.Main);
                if (isDirty)
                {
                    // Obsidian bypasses the batch: the liquid layer is cleared through the build
                    // manager and obsidian ore is written to the main layer, returning the world's
                    // own result.
                    if (cell.IsObsidian)
                    {
                        _mainInstance.BuildManager.Destroy(null, false, data.WorldPos, true, true, ChunkletLayer.Liquid);
                        return _mainInstance.World.UpdateBlock(data.WorldPos, new TileData(ItemId.ObsidianOre, 0, ItemId.Air, 0, 0, LiquidType.None, MoveDirection.Undefined, BrickStyle.Full, 0), ChunkletLayer.Main, true, false, true);
                    }
                    // Lava destroys tiles whose settings don't ignore lava and that aren't
                    // colliders; the destruction is queued to the main thread.
                    if (waterDepth == 0 && lavaDepth > 0 && !tileSettings.IsIgnoreLava)
                    {
                        ThreadPool.Instance.AddTask(() =>
                        {
                            if (!tileSettings.IsCollider)
                            {
                                _mainInstance.BuildManager.Destroy(null, true, data.WorldPos, true, true, ChunkletLayer.Main);
                            }
                        }, Priority.MainThread);
                        currentTileData = data.Chunk.GetTile(data.InChunkPos);
                    }
                    
                    if (waterDepth > 0)
                    {
                        // Torches and campfires are destroyed on the main thread when water
                        // reaches them.
                        if (currentTileData.TileId == ItemId.Torch || currentTileData.TileId == ItemId.Campfire)
                        {
                            ThreadPool.Instance.AddTask(() =>
                            {
                                _mainInstance.BuildManager.Destroy(null, true, data.WorldPos, true, true, ChunkletLayer.Main);
                            }, Priority.MainThread);
                            currentTileData = data.Chunk.GetTile(data.InChunkPos);
                        }
                    }


                    LiquidType liquidType;
                    TileData newTileData;
                    if (waterDepth != 0)
                    {
                        liquidType = LiquidType.Water;
                    }
                    else if (lavaDepth != 0)
                    {
                        liquidType = LiquidType.Lava;
                    }
                    else
                    {
                        liquidType = LiquidType.None;
                    }

                    // At most one depth is nonzero, so the max picks it; with both zero the result
                    // is an empty liquid tile.
                    newTileData = new TileData(ItemId.Air, 0, ItemId.Air, 0, (byte)Mathf.Max(waterDepth, lavaDepth), liquidType, MoveDirection.Undefined, BrickStyle.Full, 0);
                    data.Chunk.SetTile(data.InChunkPos, newTileData, ChunkletLayer.Liquid, true);
                    return UpdateBlock(data.Chunk, data.WorldPos, currentTileData, newTileData);
                }
            }

            return false;
        }

        /// <summary>
        /// Swaps the batch out under the lock, so each change is returned once and later updates
        /// start a fresh batch.
        /// </summary>
        public bool TryGetChanges(out EvolvedBlocks updates)
        {
            lock (Lock)
            {
                if (_updates != null)
                {
                    updates = _updates;
                    _updates = null;
                    return true;
                }
            }

            updates = null;
            return false;
        }

        private int GetWaterDepth(TileData tile)
        {
            return tile.ContainsWater() ? tile.Depth : 0;
        }

        private int GetLavaDepth(TileData tile)
        {
            return tile.ContainsLava() ? tile.Depth : 0;
        }

        /// <summary>
        /// Records a liquid-layer change only when it is visible: depths are bucketed into states
        /// 0–16, so 64 → 70 (8 → round(8.75) = 9) is recorded and 64 → 66 (8 → 8) is not, though
        /// the chunk already holds the new depth. Re-locking when called from the public
        /// UpdateBlock works because C# locks are re-entrant.
        /// </summary>
        private bool UpdateBlock(IChunk chunk, Vector2i worldPos, TileData oldBlock, TileData newBlock)
        {
            int oldLava = GetLavaDepth(oldBlock);
            int oldWater = GetWaterDepth(oldBlock);
            int newLava = GetLavaDepth(newBlock);
            int newWater = GetWaterDepth(newBlock);

            int oldLavaState = Mathf.Clamp(Mathf.RoundToInt(oldLava * 16 * 1f / 128f), 0, 16);
            int oldWaterState = Mathf.Clamp(Mathf.RoundToInt(oldWater * 16 * 1f / 128f), 0, 16);
            int newLavaState = Mathf.Clamp(Mathf.RoundToInt(newLava * 16 * 1f / 128f), 0, 16);
            int newWaterState = Mathf.Clamp(Mathf.RoundToInt(newWater * 16 * 1f / 128f), 0, 16);

            bool isDirty = oldLavaState != newLavaState || oldWaterState != newWaterState;


            // Appearance or disappearance counts on its own, so 1 → 0, which stays in state 0, is
            // still recorded.
            bool isLavaUpdate = oldLava > 0 && newLava == 0 || oldLava == 0 && newLava > 0;
            bool isWaterUpdate = oldWater > 0 && newWater == 0 || oldWater == 0 && newWater > 0;


            if (isDirty || isLavaUpdate || isWaterUpdate)
            {
                lock (Lock)
                {
                    if (_updates == null)
                    {
                        _updates = new EvolvedBlocks();
                    }

                    _updates.AddUpdatedBlock(chunk, worldPos, oldBlock, newBlock, ChunkletLayer.Liquid);
                }

                return true;
            }

            return false;
        }

        private bool UpdateBlock(IChunk chunk, Vector2i worldPos, TileData oldBlock, TileData tempBlock, TileData newBlock)
        {
            lock (Lock)
            {
                if (_updates == null)
                {
                    _updates = new EvolvedBlocks();
                }

                _updates.AddUpdatedBlock(chunk, worldPos, oldBlock, NoLiquid, ChunkletLayer.Liquid);
                _updates.AddUpdatedBlock(chunk, worldPos, tempBlock, newBlock, ChunkletLayer.Main);
            }

            return true;
        }
    }
}
