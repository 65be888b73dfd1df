/*
 * Applies tile edits to the world: placing blocks, removing them, scooping liquid and changing the
 * brick style of a main-layer tile. Build picks a layer from the tile data and asks that tile's
 * settings whether and where it fits. It then clears each target cell through Destroy, writes the
 * new tiles and hands the collected EvolvedBlocks to World.UpdateBlock. Destroy dispatches on the
 * BuildManagerType of the tile already there; most removals go through RemoveBlock, which
 * re-checks the cells above, below and beside and so can set off further Destroy calls, each
 * committing its own changes. Static helpers scan fixed nearest, diagonal and two-step offsets for
 * support and a free cell to build in. The only state held is the IMainInstance given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using Terraria.Structs;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Tiles;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using UnityEngine;
using Terraria.Tiles;
using WELDAZO.Terraria.Mesh;
using Utilities;

namespace WELDAZO.Terraria.WorldDatas
{
    /// <summary>
    /// Carries no world state of its own: every read and write goes through the main instance, and
    /// each public edit collects its changes in a fresh EvolvedBlocks before committing them.
    /// </summary>
    public class BuildManager : IBuildManager
    {
        /// <summary>
        /// Gives access to the World and to the illumination, particle, sound, tile entity and drop
        /// managers; every instance method reaches the game through it.
        /// </summary>
        private readonly IMainInstance _mainInstance;

        public BuildManager(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
        }

        /// <summary>
        /// Returns false when the tile cannot be placed, when a solid tile would overlap a creature
        /// or player, or when the build type has no case here; otherwise it returns the result of
        /// the final UpdateBlock. In this method updateTileEntity gates only the Door and Chest
        /// registrations, and ignoreEntity skips the overlap check.
        /// </summary>
        public bool Build(IPlayer player, MoveDirection buildDirection, Vector2i worldPos, TileData tileData, bool updateTileEntity, bool updateRender, bool ignoreEntity = false)
        {
            var updated = new EvolvedBlocks();
            var layer = ChunkletLayer.All;
            // A nonzero TileId wins over a nonzero WallId, and a tile with neither is treated as
            // liquid, so tile data holding both a block and a wall is built on the Main layer
            // only. The starting value All is always replaced.
            if ((short) tileData.TileId != 0)
                layer = ChunkletLayer.Main;
            else if ((short) tileData.WallId != 0)
                layer = ChunkletLayer.Wall;
            else
                layer = ChunkletLayer.Liquid;
            var tileSettings = tileData.TileSettings(layer);
            // CanBuild fills three outputs used below: tileDatas is passed unchanged to every
            // BuildBlock, buildCandidates maps each target cell to an ItemId, and brickCandidates
            // lists cells whose brick style is reset after building. A refusal here returns before
            // anything in the world changes.
            if (!tileSettings.CanBuild(worldPos, tileData.TileId, buildDirection, layer, _mainInstance.World, out var tileDatas, out var buildCandidates,
                out var brickCandidates))
                return false;
            // Only solid Main-layer tiles are tested against entity bounds; walls, liquids and
            // non-collider decor may be placed where creatures or players stand.
            if (layer == ChunkletLayer.Main && tileSettings.IsCollider && !ignoreEntity && !CanBuildOverEntity(buildCandidates, worldPos))
                return false;
            var hasBuild = false;
            switch (tileSettings.BuildManagerType)
            {
                case BuildManagerType.Regular:
                    // A big tile spans several cells. Its whole footprint, offset from the first
                    // candidate's position, is cleared before anything is built, so that
                    // BuildBlock writes into emptied cells.
                    if (tileSettings.IsBigTileEntity)
                    {
                        var buildPositions = tileSettings.GetBigTileDataLocalPositions(buildDirection);
                        foreach (var pos in buildPositions)
                        {
                            // Each cleared cell drops its contents as items, and any door or chest
                            // entity there is unregistered, because Destroy is called with drop
                            // and updateTileEntity both true.
                            Destroy(player, true, pos + buildCandidates.FirstOrDefault().Key, true, updateRender, layer);
                        }

                        foreach (var candidate in buildCandidates)
                        {
                            tileSettings.BuildBlock(candidate.Key, tileData, buildDirection, tileDatas,
                                layer, _mainInstance.World, updated);
                        }
                    }
                    else
                    {
                        // Single-cell tiles are cleared and built one candidate at a time. Ore
                        // cells are then reported to the illumination manager with true; Destroy
                        // reports the same cell with false when an ore is removed.
                        foreach (var candidate in buildCandidates)
                        {
                            Destroy(player, true, candidate.Key, true, updateRender, layer);
                            tileSettings.BuildBlock(candidate.Key, tileData, buildDirection, tileDatas,
                                layer, _mainInstance.World, updated);
                            // The candidate's value is the ItemId that CanBuild stored for that
                            // cell, not necessarily the TileId of tileData.
                            if (candidate.Value.IsOre())
                            {
                                _mainInstance.IlluminationManager.UpdateOres(candidate.Key, true);
                            }
                        }
                    }

                    hasBuild = true;
                    break;
                // Torches and shining flowers are built like plain blocks but also show a static
                // particle at each cell; Destroy hides the same particle type at the same
                // position.
                case BuildManagerType.Torch:
                    foreach (var candidate in buildCandidates)
                    {
                        Destroy(player, true, candidate.Key, true, updateRender, layer);
                        tileSettings.BuildBlock(candidate.Key, tileData, buildDirection, tileDatas,
                            layer, _mainInstance.World, updated);
                        _mainInstance.ParticleManager.Show(candidate.Key.ToV2(), ParticleType.TorchStaticLight, 0f);
                    }
                    hasBuild = true;
                    break;
                case BuildManagerType.ShiningFlower:
                    foreach (var candidate in buildCandidates)
                    {
                        Destroy(player, true, candidate.Key, true, updateRender, layer);
                        tileSettings.BuildBlock(candidate.Key, tileData, buildDirection, tileDatas,
                            layer, _mainInstance.World, updated);
                        _mainInstance.ParticleManager.Show(candidate.Key.ToV2(), ParticleType.ShiningFlower, 0f);
                    }
                    hasBuild = true;
                    break;
                // Only worldPos is cleared before the bed is written, unlike the per-candidate
                // loops of the other cases.
                case BuildManagerType.Bed:
                    Destroy(player, true, worldPos, true, updateRender, layer);
                    tileSettings.BuildBlock(worldPos, tileData, buildDirection, tileDatas,
                        layer, _mainInstance.World, updated);
                    hasBuild = true;
                    break;
                // The campfire entity is placed in the cell beside worldPos on the side away from
                // the player. For example, a player at x = 10 and worldPos.x = 12 gives
                // Vector2i.Right, so the entity sits at x = 13. Unlike the Door and Chest cases,
                // this registration does not depend on updateTileEntity.
                case BuildManagerType.Campfire:
                    foreach (var candidate in buildCandidates)
                    {
                        Destroy(player, true, candidate.Key, true, updateRender, layer);
                        tileSettings.BuildBlock(candidate.Key, tileData, buildDirection, tileDatas,
                            layer, _mainInstance.World, updated);
                    }
                    var offset = player.TrPosition.x < worldPos.x ? Vector2i.Right : Vector2i.Left;
                    _mainInstance.TileEntityManager.RegisterTileEntity(tileData.TileId, worldPos + offset);
                    // The entity just registered is looked up again, so that Init can run on the
                    // Campfire instance the manager now holds.
                    var entity = _mainInstance.TileEntityManager.CampfireManager.GetEntity(worldPos + offset) as Campfire;
                    entity.Init(_mainInstance, true);
                    hasBuild = true;
                    break;
                // Pouring water keeps the existing tile at worldPos as the base and asks
                // GetLiquidTile for a copy holding water at depth 128. It is written on the Liquid
                // layer whatever layer was chosen above, and no Destroy runs first.
                case BuildManagerType.Water:
                    var tile = _mainInstance.World.GetTileData(worldPos);
                    var newTile = TileSet.GetLiquidTile(tile, 128, LiquidType.Water, MoveDirection.Undefined);
                    tileSettings.BuildBlock(worldPos, newTile, buildDirection, tileDatas, ChunkletLayer.Liquid, _mainInstance.World, updated);
                    hasBuild = true;
                    break;
                // Same as the Water case but with LiquidType.Lava at depth 128.
                case BuildManagerType.Lava:
                    tile = _mainInstance.World.GetTileData(worldPos);
                    newTile = TileSet.GetLiquidTile(tile, 128, LiquidType.Lava, MoveDirection.Undefined);
                    tileSettings.BuildBlock(worldPos, newTile, buildDirection, tileDatas, ChunkletLayer.Liquid, _mainInstance.World, updated);
                    hasBuild = true;
                    break;
                // When a player is closer than 3 tiles, the WoodenDoorOpened tile is tried first
                // in buildDirection and then in the inverted direction. If neither fits, the
                // requested tile is tried in the original direction. isTileClear becomes false
                // only when the opened tile is placed, and that flag is passed to
                // DoorManager.RegisterEntity.
                case BuildManagerType.Door:
                    var isTileClear = true;
                    if (player != null && Vector2i.Distance(worldPos, player.CurrentPosWorld) < 3f)
                    {
                        var doorClose = TileSet.GetTile(ItemId.WoodenDoorOpened);
                        // tileSettings is replaced here, so the brick-style check after the switch
                        // reads the settings of whichever door tile was tested last.
                        tileSettings = doorClose.TileSettings(ChunkletLayer.Main);
                        if (tileSettings.CanBuild(worldPos, doorClose.TileId, buildDirection, layer, _mainInstance.World, out tileDatas, out buildCandidates,
                            out brickCandidates))
                        {
                            isTileClear = false;
                            var buildPositions = tileSettings.GetBigTileDataLocalPositions(buildDirection);
                            foreach (var pos in buildPositions)
                            {
                                Destroy(player, true, pos + worldPos, true, updateRender, layer);
                            }
                            tileSettings.BuildBlock(worldPos, doorClose, buildDirection, tileDatas,
                                layer, _mainInstance.World, updated);
                        }
                        else
                        {
                            // A door that does not fit on one side may fit mirrored, so the same
                            // opened tile is retried with the inverted direction.
                            buildDirection = buildDirection.Invert();
                            if (tileSettings.CanBuild(worldPos, doorClose.TileId, buildDirection, layer, _mainInstance.World, out tileDatas, out buildCandidates,
                                out brickCandidates))
                            {
                                isTileClear = false;
                                var buildPositions = tileSettings.GetBigTileDataLocalPositions(buildDirection);
                                foreach (var pos in buildPositions)
                                {
                                    Destroy(player, true, pos + worldPos, true, updateRender, layer);
                                }
                                tileSettings.BuildBlock(worldPos, doorClose, buildDirection, tileDatas,
                                    layer, _mainInstance.World, updated);
                            } else
                            {
                                // Inverting a second time restores the caller's direction before
                                // the fallback attempt with the requested tileData.
                                buildDirection = buildDirection.Invert();
                                tileSettings = tileData.TileSettings(ChunkletLayer.Main);
                                if (tileSettings.CanBuild(worldPos, tileData.TileId, buildDirection, layer, _mainInstance.World, out tileDatas, out buildCandidates,
                                out brickCandidates))
                                {
                                    var buildPositions = tileSettings.GetBigTileDataLocalPositions(buildDirection);
                                    foreach (var pos in buildPositions)
                                    {
                                        Destroy(player, true, pos + worldPos, true, updateRender, layer);
                                    }
                                    tileSettings.BuildBlock(worldPos, tileData, buildDirection, tileDatas,
                                        layer, _mainInstance.World, updated);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no player, or a player 3 or more tiles away, the requested door is
                        // built using the CanBuild results from the top of the method.
                        var buildPositions = tileSettings.GetBigTileDataLocalPositions(buildDirection);
                        foreach (var pos in buildPositions)
                        {
                            Destroy(player, true, pos + worldPos, true, updateRender, layer);
                        }

                        tileSettings.BuildBlock(worldPos, tileData, buildDirection, tileDatas,
                           layer, _mainInstance.World, updated);
                    }
                    hasBuild = true;
                    // The door entity is keyed by worldPos; Destroy unregisters doors by their
                    // TileMainPosition.
                    if (updateTileEntity)
                    {
                        _mainInstance.TileEntityManager.DoorManager.RegisterEntity(worldPos, isTileClear);
                    }
                    break;
                // A chest is written at worldPos after that single cell is cleared, and its entity
                // is registered there only when updateTileEntity is set.
                case BuildManagerType.Chest:
                    Destroy(player, true, worldPos, true, updateRender, layer);
                    tileSettings.BuildBlock(worldPos, tileData, buildDirection, tileDatas,
                        layer, _mainInstance.World, updated);

                    hasBuild = true;
                    if (updateTileEntity)
                    {
                        _mainInstance.TileEntityManager.RegisterTileEntity(tileData.TileId, worldPos);
                    }
                    break;
                // Build types without a case here, such as Tree and Cactus, cannot be placed
                // through Build and return false before any world update.
                default:
                    return false;
            }

            if (!hasBuild)
                return false;
            // Only after a tile on the NonColliders submesh is placed do the brick candidates get
            // BrickStyle.Full. Each goes through UpdateBrickStyle, which commits its own update.
            if (tileSettings.Submesh == Submesh.NonColliders && brickCandidates != null)
            {
                foreach (var brickPos in brickCandidates)
                {
                    UpdateBrickStyle(player, brickPos, BrickStyle.Full);
                }
            }
            // Everything recorded in updated is committed in one call, and its result becomes
            // Build's result. The Destroy calls above have already committed their own changes by
            // this point.
            return _mainInstance.World.UpdateBlock(updated, true, false, updateRender);
        }

        /// <summary>
        /// Removes the content of one layer at worldPos. If that layer is empty (no TileId on Main,
        /// no WallId on Wall, no liquid on Liquid), nothing is removed and an empty update is still
        /// committed. A null player marks a removal caused by the world; the cascades in this class
        /// always pass null. Returns false for a chest holding items, a liquid cell outside any
        /// chunk, or an unhandled build type.
        /// </summary>
        public bool Destroy(IPlayer player, bool drop, Vector2i worldPos, bool updateTileEntity, bool updateRender, ChunkletLayer layer = ChunkletLayer.Main)
        {
            var updated = new EvolvedBlocks();
            var worldData = _mainInstance.World.GetTileData(worldPos);
            if ((layer == ChunkletLayer.Main && (short) worldData.TileId != 0) ||
                (layer == ChunkletLayer.Wall && (short) worldData.WallId != 0) ||
                (layer == ChunkletLayer.Liquid && worldData.ContainsLiquid))
            {
                // The BuildManagerType comes from the settings of the tile already on the
                // requested layer, not from the kind of edit being made.
                switch (worldData.TileSettings(layer).BuildManagerType)
                {
                    case BuildManagerType.Regular:
                        // Regular, Torch, ShiningFlower, Campfire and Bed removals first pass
                        // CanDestroy; Door, Chest, Tree, Cactus and liquid removals skip that
                        // check.
                        if (CanDestroy(worldPos, layer))
                        {
                            RemoveBlock(worldPos, worldData, player, drop, layer, updated, updateRender);
                            if (worldData.TileId.IsOre())
                            {
                                _mainInstance.IlluminationManager.UpdateOres(worldPos, false);
                            }
                            else if (worldData.TileId == ItemId.Hellstone && player != null && _mainInstance.World.WorldPosToLayer(worldPos.y) == WorldLayer.Underworld)
                            {
                                // Reached when a player breaks Hellstone in the Underworld layer:
                                // the cell is refilled with lava at depth 64, marked as player
                                // generated on the Liquid layer, and a sound plays. The update is
                                // recorded with the removed block as the old tile.
                                var tileIdMask = (ChunkletLayer.Liquid).GetGeneratedByPlayerMask();
                                var newTile = new TileData(ItemId.Air, 0, ItemId.Air, 0, 64, LiquidType.Lava, MoveDirection.Undefined, BrickStyle.Full, tileIdMask);
                                var lavaPos = _mainInstance.World.GetTileDataPosition(worldPos);
                                if (lavaPos.Chunk != null)
                                {
                                    _mainInstance.SoundController.PlaySound(SoundType.SpillWater, lavaPos.WorldPos.ToV2());
                                    lavaPos.Chunk.SetTile(lavaPos.InChunkPos, newTile, ChunkletLayer.Liquid, true);
                                    updated.AddUpdatedBlock(lavaPos.Chunk, worldPos, worldData, newTile, ChunkletLayer.Liquid);
                                }
                            }
                        }
                        break;
                    case BuildManagerType.Torch:
                        if (CanDestroy(worldPos, layer))
                        {
                            RemoveBlock(worldPos, worldData, player, drop, layer, updated, updateRender);
                            _mainInstance.ParticleManager.Hide(worldPos.ToV2(), ParticleType.TorchStaticLight);
                        }

                        break;
                    case BuildManagerType.ShiningFlower:
                        if (CanDestroy(worldPos, layer))
                        {
                            RemoveBlock(worldPos, worldData, player, drop, layer, updated, updateRender);
                            _mainInstance.ParticleManager.Hide(worldPos.ToV2(), ParticleType.ShiningFlower);
                        }

                        break;
                    case BuildManagerType.Campfire:
                        if (CanDestroy(worldPos, layer))
                        {
                            RemoveBlock(worldPos, worldData, player, drop, layer, updated, updateRender);
                            _mainInstance.ParticleManager.Hide(worldPos.ToV2(), ParticleType.CampfireStaticLight);
                            _mainInstance.TileEntityManager.UnregisterTileEntity(worldData, worldPos);
                        }
                        break;
                    // Before a bed goes, the loop looks for a player whose respawn point equals
                    // the bed's main cell and resets it to the world spawn position. The loop
                    // stops at the first match.
                    case BuildManagerType.Bed:
                        if (CanDestroy(worldPos, layer))
                        {
                            foreach (var worldDataPlayer in _mainInstance.World.Players)
                            {
                                if (_mainInstance.World.WorldData.SpawnPositions.TryGetValue(worldDataPlayer.PlayerId, out var spawnPos)
                                    && spawnPos.RespawnPosition == worldData.TileSettings(layer).TileMainPosition(worldData, worldPos))
                                {
                                    spawnPos.RespawnPosition = _mainInstance.World.WorldData.WorldSpawnPosition;
                                    break;
                                }
                            }

                            RemoveBlock(worldPos, worldData, player, drop, layer, updated, updateRender);
                        }

                        break;
                    // Door removal does not go through CanDestroy. The door entity is unregistered
                    // at the door's main cell only when updateTileEntity is set, and then the
                    // block is removed.
                    case BuildManagerType.Door:
                        if (updateTileEntity)
                        {
                            _mainInstance.TileEntityManager.DoorManager.UnregisterEntity(worldData.TileSettings(layer)
                                .TileMainPosition(worldData, worldPos));
                        }

                        RemoveBlock(worldPos, worldData, player, drop, layer, updated, updateRender);
                        break;
                    // The chest entity is looked up at the chest's main cell. Any non-null item
                    // returns false at once, with nothing committed. If no entity is found, the
                    // chest is left in place and an empty update is committed.
                    case BuildManagerType.Chest:
                        var pos = worldData.TileSettings(layer).TileMainPosition(worldData, worldPos);
                        var chest = _mainInstance.TileEntityManager.ChestManager.GetEntity(pos) as Chest;
                        if (chest != null)
                        {
                            if (chest.Items.Any(it => it != null))
                                return false;
                            if (updateTileEntity)
                            {
                                _mainInstance.TileEntityManager.UnregisterTileEntity(worldData, pos);
                            }

                            RemoveBlock(worldPos, worldData, player, drop, layer, updated, updateRender);
                        }
                        break;
                    // Trees and cacti are removed by walking their connected cells from worldPos,
                    // with no CanDestroy check.
                    case BuildManagerType.Tree:
                        RemoveTree(worldPos, player, drop, updated, updateRender);
                        break;
                    case BuildManagerType.Cactus:
                        RemoveCactus(worldPos, player, drop, updated, updateRender);
                        break;
                    // Liquid removal leaves depth 0 and LiquidType.None. The tile is written on
                    // the requested layer and recorded as a Liquid change.
                    case BuildManagerType.Water:
                    case BuildManagerType.Lava:
                        var tilePos = _mainInstance.World.GetTileDataPosition(worldPos);
                        if (tilePos.Chunk == null)
                            return false;
                        if (worldData.TileSettings(layer).BuildManagerType == BuildManagerType.Water)
                            _mainInstance.SoundController.PlaySound(SoundType.SpillWater, tilePos.WorldPos.ToV2());
                        if (worldData.TileSettings(layer).BuildManagerType == BuildManagerType.Lava)
                            _mainInstance.SoundController.PlaySound(SoundType.SpillWater, tilePos.WorldPos.ToV2());
                        // The player-generated bit is set only for removals made by a player;
                        // removals caused by the world leave the mask at 0.
                        var liquidTileIdMask = (byte)(player == null ? 0 : layer.GetGeneratedByPlayerMask());
                        var emptyTile = new TileData(ItemId.Air, 0, ItemId.Air, 0, 0, LiquidType.None, MoveDirection.Undefined, BrickStyle.Full, liquidTileIdMask);
                        tilePos.Chunk.SetTile(tilePos.InChunkPos, emptyTile, layer, true);
                        updated.AddUpdatedBlock(tilePos.Chunk, tilePos.WorldPos, worldData, emptyTile, ChunkletLayer.Liquid);
                        break;
                    default:
                        return false;
                }
            }
            return _mainInstance.World.UpdateBlock(updated, true, false, updateRender);
        }

        /// <summary>
        /// Empties the liquid at worldPos to depth 0 and lowers the cells to its right and left by
        /// right and left units. For example, right = 30 with a right-hand depth of 100 leaves 70.
        /// Nothing is committed, and false is returned, when no cell changed.
        /// </summary>
        public bool ScoopLiquid(IPlayer player, Vector2i worldPos, int right, int left, bool updateRender)
        {
            var updates = new EvolvedBlocks();
            var hasChanged = false;
            var tile = _mainInstance.World.GetTileData(worldPos);
            if (tile.ContainsLiquid)
            {
                // The |= keeps hasChanged true once any cell is rewritten, even if a later cell
                // lies outside every chunk.
                hasChanged |= UpdateLiquidTile(updates, worldPos, tile, 0);
            }

            if (right > 0)
            {
                tile = _mainInstance.World.GetTileData(worldPos + Vector2i.Right);
                if (tile.ContainsLiquid)
                {
                    hasChanged |= UpdateLiquidTile(updates, worldPos + Vector2i.Right, tile, tile.Depth - right);
                }
            }

            if (left > 0)
            {
                // Subtracting Vector2i.Right gives the left-hand neighbor; the Left constant is
                // not used here.
                tile = _mainInstance.World.GetTileData(worldPos - Vector2i.Right);
                if (tile.ContainsLiquid)
                {
                    hasChanged |= UpdateLiquidTile(updates, worldPos - Vector2i.Right, tile, tile.Depth - left);
                }
            }
            if (!hasChanged)
                return false;
            return _mainInstance.World.UpdateBlock(updates, true, false, updateRender);
        }

        /// <summary>
        /// Changes only the brick style of the main tile at worldPos and keeps its TileId, decor
        /// id, facing and player-generated flag. Returns false outside any chunk or when the cell
        /// has no main tile. It commits at once, always with rendering on.
        /// </summary>
        public bool UpdateBrickStyle(IPlayer player, Vector2i worldPos, BrickStyle brickStyle)
        {
            var tilePos = _mainInstance.World.GetTileDataPosition(worldPos);
            if (tilePos.Chunk == null)
                return false;
            var oldTile = _mainInstance.World.GetTileData(worldPos);
            if ((short)oldTile.TileId == 0)
                return false;
            var newTile = oldTile;
            newTile.UpdateMainTile(newTile.TileId, brickStyle, newTile.TileDecorId, newTile.FaceDirection, newTile.IsLayerGeneratedByPlayer(ChunkletLayer.Main));
            tilePos.Chunk.SetTile(tilePos.InChunkPos, newTile, ChunkletLayer.Main, true);
            var updates = new EvolvedBlocks();
            // oldTile, read before the change, is recorded as the previous state so the update
            // describes the style change.
            updates.AddUpdatedBlock(tilePos.Chunk, worldPos, oldTile, newTile, ChunkletLayer.Main);
            return _mainInstance.World.UpdateBlock(updates, true, false, true);
        }

        /// <summary>
        /// Writes a liquid-only tile to the chunk and records it in the caller's EvolvedBlocks; the
        /// caller commits. At a depth above 0 the old liquid type is kept, and at 0 it becomes
        /// None. The liquid layer is always flagged as player generated. Returns false only when no
        /// chunk holds the cell.
        /// </summary>
        private bool UpdateLiquidTile(EvolvedBlocks updated, Vector2i worldPos, TileData oldTile, int newDepth)
        {
            var tilePos = _mainInstance.World.GetTileDataPosition(worldPos);
            if (tilePos.Chunk == null)
                return false;

            var depth = (byte) newDepth;
            var tileIdMask = (ChunkletLayer.Liquid).GetGeneratedByPlayerMask();
            // Tile and wall ids are both set to Air, so the cell keeps only the new liquid state.
            var newTile = new TileData(ItemId.Air, 0, ItemId.Air, 0, depth, depth > 0 ? oldTile.LiquidType : LiquidType.None, MoveDirection.Undefined, BrickStyle.Full, tileIdMask);
            tilePos.Chunk.SetTile(tilePos.InChunkPos, newTile, ChunkletLayer.Liquid, true);
            updated.AddUpdatedBlock(tilePos.Chunk, tilePos.WorldPos, oldTile, newTile, ChunkletLayer.Liquid);
            return true;
        }

        /// <summary>
        /// The TileDecorId of a tree tile selects the next cells to visit. 0 and 1 go to y+1; 2
        /// goes to x+1 and y+1; 3 to x-1 and y+1; 4 to x+1, x-1 and y+1; 5 to x+1; 6 to x-1; 7 and
        /// 8 stop. For example, decor 4 at (5,10) visits (6,10), (4,10) and then (5,11), restoring
        /// worldPos between branches. Recursion ends at a cell that is not a tree tile.
        /// </summary>
        private void RemoveTree(Vector2i worldPos, IPlayer player, bool drop, EvolvedBlocks updated, bool updateRender)
        {
            var worldData = _mainInstance.World.GetTileData(worldPos);
            if (worldData.TileId.IsTreeTile())
            {
                switch (worldData.TileDecorId)
                {
                    case 0:
                    case 1:
                        RemoveBlock(worldPos, worldData, player, drop, ChunkletLayer.Main, updated, updateRender);
                        worldPos.y++;
                        RemoveTree(worldPos, player, drop, updated, updateRender);
                        break;
                    case 2:
                        RemoveBlock(worldPos, worldData, player, drop, ChunkletLayer.Main, updated, updateRender);
                        worldPos.x++;
                        RemoveTree(worldPos, player, drop, updated, updateRender);
                        worldPos.x--;
                        worldPos.y++;
                        RemoveTree(worldPos, player, drop, updated, updateRender);
                        break;
                    case 3:
                        RemoveBlock(worldPos, worldData, player, drop, ChunkletLayer.Main, updated, updateRender);
                        worldPos.x--;
                        RemoveTree(worldPos, player, drop, updated, updateRender);
                        worldPos.x++;
                        worldPos.y++;
                        RemoveTree(worldPos, player, drop, updated, updateRender);
                        break;
                    case 4:
                        RemoveBlock(worldPos, worldData, player, drop, ChunkletLayer.Main, updated, updateRender);
                        worldPos.x++;
                        RemoveTree(worldPos, player, drop, updated, updateRender);
                        worldPos.x -= 2;
                        RemoveTree(worldPos, player, drop, updated, updateRender);
                        worldPos.x++;
                        worldPos.y++;
                        RemoveTree(worldPos, player, drop, updated, updateRender);
                        break;
                    case 5:
                        RemoveBlock(worldPos, worldData, player, drop, ChunkletLayer.Main, updated, updateRender);
                        worldPos.x++;
                        RemoveTree(worldPos, player, drop, updated, updateRender);
                        break;
                    case 6:
                        RemoveBlock(worldPos, worldData, player, drop, ChunkletLayer.Main, updated, updateRender);
                        worldPos.x--;
                        RemoveTree(worldPos, player, drop, updated, updateRender);
                        break;
                    case 7:
                    case 8:
                        RemoveBlock(worldPos, worldData, player, drop, ChunkletLayer.Main, updated, updateRender);
                        break;
                    default:
                        break;
                }
            }
            // When the starting cell is a leaves tile, any leaves in the 3 by 3 block spanning x-1
            // to x+1 and y to y+2 are removed. The check uses the tile first read, not a tile
            // reached by the recursion.
            if (worldData.TileId.IsLeavesTile())
            {
                for (var i = -1; i <= 1; i++)
                {
                    for (var j = 0; j <= 2; j++)
                    {
                        var newpos = new Vector2i(worldPos.x + i, worldPos.y + j);
                        worldData = _mainInstance.World.GetTileData(newpos);
                        if (worldData.TileId.IsLeavesTile())
                        {
                            RemoveBlock(newpos, worldData, player, drop, ChunkletLayer.Main, updated, updateRender);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cactus cells also use TileDecorId to pick the next cells. 0, 4, 5, 7 and 8 go to y+1; 1
        /// to x+1 and y+1; 2 to x-1 and y+1; 10 to x-1, x+1 and y+1; 3, 6, 9, 11 and 12 stop. For
        /// example, decor 10 at (3,0) visits (2,0), (4,0) and (3,1). Cells that are not Cactus end
        /// the walk.
        /// </summary>
        private void RemoveCactus(Vector2i worldPos, IPlayer player, bool drop, EvolvedBlocks updated, bool updateRender)
        {
            var worldData = _mainInstance.World.GetTileData(worldPos);
            if (worldData.TileId == ItemId.Cactus)
            {
                switch (worldData.TileDecorId)
                {
                    case 0:
                    case 4:
                    case 5:
                    case 7:
                    case 8:
                        RemoveBlock(worldPos, worldData, player, drop, ChunkletLayer.Main, updated, updateRender);
                        worldPos.y++;
                        RemoveCactus(worldPos, player, drop, updated, updateRender);
                        break;
                    case 1:
                        RemoveBlock(worldPos, worldData, player, drop, ChunkletLayer.Main, updated, updateRender);
                        worldPos.x++;
                        RemoveCactus(worldPos, player, drop, updated, updateRender);
                        worldPos.x--;
                        worldPos.y++;
                        RemoveCactus(worldPos, player, drop, updated, updateRender);
                        break;
                    case 2:
                        RemoveBlock(worldPos, worldData, player, drop, ChunkletLayer.Main, updated, updateRender);
                        worldPos.x--;
                        RemoveCactus(worldPos, player, drop, updated, updateRender);
                        worldPos.x++;
                        worldPos.y++;
                        RemoveCactus(worldPos, player, drop, updated, updateRender);
                        break;
                    case 3:
                    case 6:
                    case 9:
                        RemoveBlock(worldPos, worldData, player, drop, ChunkletLayer.Main, updated, updateRender);
                        break;
                    case 10:
                        RemoveBlock(worldPos, worldData, player, drop, ChunkletLayer.Main, updated, updateRender);
                        worldPos.x--;
                        RemoveCactus(worldPos, player, drop, updated, updateRender);
                        worldPos.x++;
                        worldPos.x++;
                        RemoveCactus(worldPos, player, drop, updated, updateRender);
                        worldPos.x--;
                        worldPos.y++;
                        RemoveCactus(worldPos, player, drop, updated, updateRender);
                        break;
                    case 11:
                    case 12:
                        RemoveBlock(worldPos, worldData, player, drop, ChunkletLayer.Main, updated, updateRender);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The drop list is looked up by TileId on the Main layer and by WallId on any other layer,
        /// and the world layer at worldPos.y is also passed. Null entries are skipped, and each
        /// drop spawns 0.4 down and left of the cell position.
        /// </summary>
        private void Drop(Vector2i worldPos, TileData oldTile, ChunkletLayer layer)
        {
            var drops = oldTile.TileSettings(layer).GetDrop(layer == ChunkletLayer.Main ? oldTile.TileId : oldTile.WallId, 
                _mainInstance.World.WorldPosToLayer(worldPos.y));
            foreach (var drop in drops)
            {
                if (drop == null) continue;
                _mainInstance.DropManager.Drop(drop, worldPos.ToV2() - new Vector2(0.4f, 0.4f), true, true);
            }
        }

        public void CheckFallingBlock(Vector2i worldPos)
        {
        }

        //Tile decors (eg: doors) always need a block below to maintian them
        public void CheckBlockAbove(Vector2i worldPos, bool drop, ChunkletLayer layer, bool updateRender)
        {
            // Removing a wall never takes away support from the cell above, so wall edits stop
            // here.
            if (layer == ChunkletLayer.Wall)
                return;
            var upPos = worldPos + Vector2i.Up;
            var upTile = _mainInstance.World.GetTileData(upPos);
            var tileSettings = upTile.TileSettings(ChunkletLayer.Main);
            // The tile above is destroyed unless it can levitate, hangs from a top pivot, or is a
            // vine or up-decoration. Destroy still runs CanDestroy for regular blocks and does
            // nothing when the cell above is empty.
            if (!tileSettings.CanLevitate && tileSettings.Pivot != Pivot.Top && 
                !upTile.TileId.IsVines() && !upTile.TileId.IsUpDecos())
                Destroy(null, drop, upPos, true, updateRender);
        }

        /// <summary>
        /// The opposite of CheckBlockAbove: tiles hanging below the removed cell are destroyed.
        /// These are doors, banners, chandeliers with decor id 7, up-decorations and vines, and
        /// each check is done through a null player.
        /// </summary>
        public void CheckBlockUnder(Vector2i worldPos, bool drop, ChunkletLayer layer, bool updateRender)
        {
            if (layer == ChunkletLayer.Wall)
                return;
            var downPos = worldPos + Vector2i.Down;
            var downTile = _mainInstance.World.GetTileData(downPos);
            if (downTile.TileId.IsDoor())
            {
                Destroy(null, drop, downPos, true, updateRender);
            }
            else if (downTile.TileId == ItemId.Banner)
            {
                Destroy(null, drop, downPos, true, updateRender);
            }
            else if (downTile.TileId.IsChandelier() && downTile.TileDecorId == 7)
            {
                Destroy(null, drop, downPos, true, updateRender);
            }
            else if (downTile.TileId.IsUpDecos())
            {
                Destroy(null, drop, downPos, true, updateRender);
            }
            else if (downTile.TileId.IsVines())
            {
                Destroy(null, drop, downPos, true, updateRender);
            }
        }

        /// <summary>
        /// Wall removal re-evaluates a torch in the same cell. Any other removal re-evaluates every
        /// torch in the cells given by Vector2i.Directions, passing the removed cell as the source.
        /// </summary>
        public void CheckTorch(Vector2i worldPos, bool drop, ChunkletLayer layer, bool updateRender)
        {
            if (layer == ChunkletLayer.Wall)
            {
                var worldData = _mainInstance.World.GetTileData(worldPos);                
                if (worldData.TileId.IsTorch())
                    UpdateTorch(drop, worldPos, worldPos, worldData, updateRender);
                return;
            }
            for (var i = 0; i < Vector2i.Directions.Length; i++)
            {
                var dir = Vector2i.Directions[i];
                var newPos = worldPos + dir;
                var worldData = _mainInstance.World.GetTileData(newPos);
                if (!worldData.TileId.IsTorch())
                    continue;
                UpdateTorch(drop, worldPos, newPos, worldData, updateRender);
            }
        }

        /// <summary>
        /// dir is the offset from the removed cell to the torch. Decor 0 reacts only to dir.y == 1,
        /// decor 1 only to dir.x == 1 and decor 2 only to dir.x == -1. In each case the torch tries
        /// to reattach to another solid Main-layer neighbor; failing that, a wall behind it keeps
        /// it, and otherwise it is destroyed. For example, a decor-1 torch at (4,5) with (3,5)
        /// removed becomes decor 0 if the cell at Down is solid.
        /// </summary>
        private void UpdateTorch(bool drop, Vector2i sourcePos, Vector2i torchPos, TileData torchData, bool updateRender)
        {
            var dir = torchPos - sourcePos;
            // Read from the torch's own cell on the Wall layer; it decides whether a torch without
            // a solid neighbor survives.
            var isWall = _mainInstance.World.GetTileData(torchPos).TileSettings(ChunkletLayer.Wall).IsColliderForBuild;
            if (torchData.TileDecorId == 0 && dir.y == 1)
            {
                if (_mainInstance.World.GetTileData(torchPos + Vector2i.Right).TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    ConnectTorch(torchPos, torchData, 2, updateRender);
                }
                else if (_mainInstance.World.GetTileData(torchPos + Vector2i.Left).TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    ConnectTorch(torchPos, torchData, 1, updateRender);
                }
                else if (isWall)
                {
                    // A decor-0 torch held only by a wall keeps its current decor id, while decor
                    // 1 and 2 switch to 0 in the same situation.
                    return;
                }
                else
                    Destroy(null, drop, torchPos, true, updateRender);
            }
            else if (torchData.TileDecorId == 1 && dir.x == 1)
            {
                if (_mainInstance.World.GetTileData(torchPos + Vector2i.Down).TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    ConnectTorch(torchPos, torchData, 0, updateRender);
                }
                else if (_mainInstance.World.GetTileData(torchPos + Vector2i.Right).TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    ConnectTorch(torchPos, torchData, 2, updateRender);
                }
                else if (isWall)
                {
                    ConnectTorch(torchPos, torchData, 0, updateRender);
                }
                else
                    Destroy(null, drop, torchPos, true, updateRender);
            }
            else if (torchData.TileDecorId == 2 && dir.x == -1)
            {
                if (_mainInstance.World.GetTileData(torchPos + Vector2i.Down).TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    ConnectTorch(torchPos, torchData, 0, updateRender);
                }
                else if (_mainInstance.World.GetTileData(torchPos + Vector2i.Left).TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    ConnectTorch(torchPos, torchData, 1, updateRender);
                }
                else if (isWall)
                {
                    ConnectTorch(torchPos, torchData, 0, updateRender);
                }
                else
                    Destroy(null, drop, torchPos, true, updateRender);
            }
        }

        /// <summary>
        /// The torch is rewritten with only its decor id changed and committed at once through
        /// UpdateSimpleBlock.
        /// </summary>
        private void ConnectTorch(Vector2i torchPos, TileData torchData, byte newDecorId, bool updateRender)
        {
            var newTile = torchData;
            newTile.UpdateDecorId(newDecorId, ChunkletLayer.Main);
            UpdateSimpleBlock(torchPos, torchData, newTile, updateRender);
        }

        /// <summary>
        /// Rebuilds one Main-layer tile through the new tile's own settings, with
        /// MoveDirection.Down and the old tile as the only tileDatas entry, then commits straight
        /// away. The result of UpdateBlock is discarded.
        /// </summary>
        public void UpdateSimpleBlock(Vector2i worldPos, TileData oldTile, TileData newTile, bool updateRender)
        {
            var updated = new EvolvedBlocks();
            newTile.TileSettings(ChunkletLayer.Main).BuildBlock(worldPos, newTile, MoveDirection.Down,
                new[] { oldTile }, ChunkletLayer.Main, _mainInstance.World, updated);

            _mainInstance.World.UpdateBlock(updated, true, false, updateRender);
        }

        /// <summary>
        /// Gathers hostile, peaceful, NPC and boss entities and players near the chunk holding
        /// worldPos, then tests each candidate cell against their bounds. Any intersection returns
        /// false, and an empty candidate set returns true.
        /// </summary>
        public bool CanBuildOverEntity(Dictionary<Vector2i, ItemId> buildCandidates, Vector2i worldPos)
        {
            var chunk = _mainInstance.World.GetChunk(worldPos);
            var livingCreatures = _mainInstance.World.GetNearbyEntities(chunk, 
                new List<EntityBehavior> { EntityBehavior.Hostile, EntityBehavior.Peaceful, EntityBehavior.NPC, EntityBehavior.Boss });
            var players = _mainInstance.World.GetNearbyPlayers(chunk);
            foreach (var candidate in buildCandidates)
            {
                // A unit box centered on the candidate position, reaching 0.5 in each direction,
                // so any overlap with that cell blocks the build.
                var bounds = new Bounds(candidate.Key.ToV3(), Vector3.one);
                for (var i = 0; i < livingCreatures.Count; i++)
                {
                    if (livingCreatures[i].Bounds.Intersects(bounds))
                        return false;
                }

                for (var i = 0; i < players.Count; i++)
                {
                    if (players[i].Bounds.Intersects(bounds))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Tiles that are not destroyable, or are flagged naturally generated, are refused on every
        /// layer before the layer-specific rules run.
        /// </summary>
        private bool CanDestroy(Vector2i worldPos, ChunkletLayer layer)
        {
            var worldData = _mainInstance.World.GetTileData(worldPos);
            if (!worldData.TileSettings(layer).IsDestroyable)
                return false;
            if (worldData.TileSettings(layer).IsNaturallyGenerated)
                return false;
            if (layer == ChunkletLayer.Wall)
            {
                //walls that are bellow solid tiles are stable
                if ((short) worldData.TileId != 0)
                    return false;

                //Yet player generated walls can be destroid anyway
                if (worldData.IsLayerGeneratedByPlayer(ChunkletLayer.Wall))
                    return true;

                //Walls that are connected to other walls remain stable
                if (HasEmptyNeighbor(_mainInstance.World, worldPos, ChunkletLayer.Wall,
                    NeighborType.Nearest))
                    return true;

                // A wall that is not player generated and has walls in all four nearest cells
                // stays in place.
                return false;
            }
            else
            {
                //Check tree above
                var treePos = worldPos + Vector2i.Up;
                // The tile above worldPos is checked because removing this cell would take away
                // its support.
                var treeData = _mainInstance.World.GetTileData(treePos);
                if (treeData.TileId.IsTreeTile() && treeData.TileDecorId == 0)
                    return false;

                //A chest above keeps its support
                if (treeData.TileId.IsChest())
                {
                    return false;
                }

                // Any other Main or Liquid tile that passed the first two checks may be removed.
                return true;
            }
        }

        /// <summary>
        /// A sound plays only for removals with a null player. A one-cell tile is cleared and then
        /// the cells above, below and nearby torches are re-checked; these checks can call Destroy
        /// again, and each call commits separately. A big tile is cleared as a whole footprint,
        /// skips those support checks and drops its items once.
        /// </summary>
        private void RemoveBlock(Vector2i worldPos, TileData oldBlock, IPlayer player, bool drop, ChunkletLayer layer, EvolvedBlocks updated,
                        bool updateRender)
        {
            if (player == null)
            {
                _mainInstance.SoundController.PlaySound(oldBlock.TileSettings(layer).SoundDuringDigging, worldPos.ToV2());
            }
            if (!oldBlock.TileSettings(layer).IsBigTileEntity)
            {
                RemoveSingleBlock(worldPos, oldBlock, player, layer, updated);
                CheckBlockAbove(worldPos, drop, layer, updateRender);
                CheckBlockUnder(worldPos, drop, layer, updateRender);
                CheckTorch(worldPos, drop, layer, updateRender);
                if (drop)
                {
                    Drop(worldPos, oldBlock, layer);
                }
                return;
            }
            // The footprint comes from the tile's own facing. If no positions exist, or the decor
            // id has no matching offset, nothing is removed.
            var neighborPositions = oldBlock.TileSettings(layer).GetBigTileDataLocalPositions(oldBlock.FaceDirection);
            if (neighborPositions == null || oldBlock.TileDecorId >= neighborPositions.Length)
                return;
            // TileDecorId tells which footprint cell this is, so worldPos - offset is the origin.
            // For example, footprint [(0,0),(1,0),(0,1),(1,1)] with decor 3 at (10,20) gives
            // offset (1,1) and origin (9,19), and all four cells from (9,19) to (10,20) are
            // cleared.
            var offset = neighborPositions[oldBlock.TileDecorId];
            for (var i = 0; i < neighborPositions.Length; i++)
            {
                var neighborPosition = worldPos - offset + neighborPositions[i];
                var neighborData = _mainInstance.World.GetTileData(neighborPosition);
                RemoveSingleBlock(neighborPosition, neighborData, player, layer, updated);
            }
            if (drop)
            {
                Drop(worldPos, oldBlock, layer);
            }
        }


        /// <summary>
        /// Sets the cell to TileSet.Air on the given layer. Any liquid keeps its depth and type,
        /// and the player-generated bit is set only when a player is given. A cell outside every
        /// chunk is skipped.
        /// </summary>
        private void RemoveSingleBlock(Vector2i worldPos, TileData oldBlock, IPlayer player, ChunkletLayer layer, EvolvedBlocks updated)
        {
            var tilePos = _mainInstance.World.GetTileDataPosition(worldPos);
            if (tilePos.Chunk == null)
                return;
            var newTile = TileSet.Air;
            if (oldBlock.ContainsLiquid)
            {
                var liquidTileIdMask = (byte)(player == null ? 0 : layer.GetGeneratedByPlayerMask());
                newTile = new TileData(ItemId.Air, 0, ItemId.Air, 0, oldBlock.Depth, 
                    oldBlock.LiquidType, MoveDirection.Undefined, BrickStyle.Full, liquidTileIdMask);
            }            
            tilePos.Chunk.SetTile(tilePos.InChunkPos, newTile, layer, true);
            updated.AddUpdatedBlock(tilePos.Chunk, worldPos, oldBlock, newTile, layer);
        }

        //Assumes that there is an ItemTile on the world
        //return 2nd position is for liquid Spawning
        public static bool CheckNeighbors(Vector2i worldPos, NeighborType neighborType, IWorld world, out Vector2i buildPos)
        {
            // Nearest returns true as soon as an adjacent cell holds a non-Void Tiles-submesh
            // block or a non-Void wall, and buildPos stays Zero. Diagonal support makes the code
            // try nearest cells i and i+1, wrapping to 0, for one with no main tile and no lava,
            // and returns it as buildPos. For example, diagonal 3 checks nearest 3 and then
            // nearest 0. Further support returns the cell halfway toward it.
            buildPos = Vector2i.Zero;
            if (neighborType == NeighborType.Nearest || neighborType == NeighborType.All)
            {
                for (var i = 0; i < _closestNeighbors.Length; i++)
                {
                    var neighborData = world.GetTileData(worldPos + _closestNeighbors[i]);
                    if (neighborData.TileId != ItemId.Void && (short)neighborData.TileId != 0 && neighborData.TileSettings(ChunkletLayer.Main).Submesh == Submesh.Tiles
                    || (short)neighborData.WallId != 0 && neighborData.WallId != ItemId.Void)
                        return true;
                }
            }
            if (neighborType == NeighborType.Diagonal || neighborType == NeighborType.All)
            {
                for (var i = 0; i < _diagonalNeighbors.Length; i++)
                {
                    var neighborData = world.GetTileData(worldPos + _diagonalNeighbors[i]);
                    if (neighborData.TileId != ItemId.Void && (short)neighborData.TileId != 0 && neighborData.TileSettings(ChunkletLayer.Main).Submesh == Submesh.Tiles
                        || (short)neighborData.WallId != 0 && neighborData.TileId != ItemId.Void)
                    {
                        for (var j = 0; j < 2; j++)
                        {
                            var index = j + i;
                            // Wrapping keeps the pair inside the four-element array: for diagonal
                            // index 3, j = 1 would give 4, so index 0 is used.
                            if (index >= _closestNeighbors.Length)
                                index = 0;
                            var neighborNeighborData = world.GetTileData(worldPos + _closestNeighbors[index]);
                            if ((short)neighborNeighborData.TileId == 0  && !neighborNeighborData.ContainsLava())
                            {
                                buildPos = worldPos + _closestNeighbors[index];
                                return true;
                            }
                        }
                    }
                }
            }
            if (neighborType == NeighborType.Further || neighborType == NeighborType.All)
            {
                for (var i = 0; i < _farNeighbors.Length; i++)
                {
                    var neighborData = world.GetTileData(worldPos + _farNeighbors[i]);
                    if (neighborData.TileId != ItemId.Void && (short)neighborData.TileId != 0 && neighborData.TileSettings(ChunkletLayer.Main).Submesh == Submesh.Tiles
                        || neighborData.TileId != ItemId.Void && (short)neighborData.WallId != 0)
                    {
                        // Halving a two-step offset gives the cell in between. For example, (0,2)
                        // halves to (0,1), and (-2,0) halves to (-1,0).
                        var jumpData = world.GetTileData(new Vector2i(worldPos.x + (_farNeighbors[i].x / 2), worldPos.y + (_farNeighbors[i].y / 2)));
                        if ((short)jumpData.TileId == 0 && !jumpData.ContainsLava())
                        {
                            buildPos = new Vector2i(worldPos.x + (_farNeighbors[i].x / 2), worldPos.y + (_farNeighbors[i].y / 2));
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only the Nearest and All types look at any cells; Diagonal and Further always return
        /// false. The Main layer compares TileId with Air, and any other layer compares WallId.
        /// </summary>
        public static bool HasEmptyNeighbor(IWorld world, Vector2i worldPos, ChunkletLayer layer, NeighborType neighborType)
        {
            if (neighborType == NeighborType.Nearest || neighborType == NeighborType.All)
            {
                for (var i = 0; i < _closestNeighbors.Length; i++)
                {
                    var neighborData = world.GetTileData(worldPos + _closestNeighbors[i]);
                    if ((layer == ChunkletLayer.Main ? neighborData.TileId == ItemId.Air : neighborData.WallId == ItemId.Air))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Works like CheckNeighbors, but any neighbor whose TileId appears in suitableTiles also
        /// counts as support. The same rules apply: true with buildPos Zero for nearest support, an
        /// empty non-lava cell beside diagonal support, and the midpoint for support two steps
        /// away.
        /// </summary>
        public static bool CheckSuitableNeighbors(Vector2i worldPos, NeighborType neighborType, IWorld world, 
            out Vector2i buildPos, ItemId[] suitableTiles)
        {
            buildPos = Vector2i.Zero;
            var isSuitable = false;
            if (neighborType == NeighborType.Nearest || neighborType == NeighborType.All)
            {
                for (var i = 0; i < _closestNeighbors.Length; i++)
                {
                    var neighborData = world.GetTileData(worldPos + _closestNeighbors[i]);
                    // A linear scan of suitableTiles; an empty array leaves only the general
                    // solid-tile and wall tests.
                    for (var j = 0; j < suitableTiles.Length; j++)
                    {
                        if (neighborData.TileId == suitableTiles[j])
                        {
                            isSuitable = true;
                            break;
                        }
                    }
                    if (isSuitable || (neighborData.TileId != ItemId.Void && (short)neighborData.TileId != 0 && 
                        neighborData.TileSettings(ChunkletLayer.Main).Submesh == Submesh.Tiles)
                        || (short)neighborData.WallId != 0 && neighborData.WallId != ItemId.Void)
                        return true;
                }
            }
            if (neighborType == NeighborType.Diagonal || neighborType == NeighborType.All)
            {
                for (var i = 0; i < _diagonalNeighbors.Length; i++)
                {
                    var neighborData = world.GetTileData(worldPos + _diagonalNeighbors[i]);
                    for (var j = 0; j < suitableTiles.Length; j++)
                    {
                        if (neighborData.TileId == suitableTiles[j])
                        {
                            isSuitable = true;
                            break;
                        }
                    }
                    if (isSuitable || (neighborData.TileId != ItemId.Void && (short)neighborData.TileId != 0 &&
                        neighborData.TileSettings(ChunkletLayer.Main).Submesh == Submesh.Tiles)
                        || ((short)neighborData.WallId != 0 && neighborData.TileId != ItemId.Void))
                    {
                        for (var j = 0; j < 2; j++)
                        {
                            var index = j + i;
                            if (index >= _closestNeighbors.Length)
                                index = 0;
                            var neighborNeighborData = world.GetTileData(worldPos + _closestNeighbors[index]);
                            if ((short)neighborNeighborData.TileId == 0 && !neighborNeighborData.ContainsLava())
                            {
                                buildPos = worldPos + _closestNeighbors[index];
                                return true;
                            }
                        }
                    }
                }
            }
            if (neighborType == NeighborType.Further || neighborType == NeighborType.All)
            {
                for (var i = 0; i < _farNeighbors.Length; i++)
                {
                    var neighborData = world.GetTileData(worldPos + _farNeighbors[i]);
                    for (var j = 0; j < suitableTiles.Length; j++)
                    {
                        if (neighborData.TileId == suitableTiles[j])
                        {
                            isSuitable = true;
                            break;
                        }
                    }
                    if (isSuitable || (neighborData.TileId != ItemId.Void && (short)neighborData.TileId != 0 &&
                        neighborData.TileSettings(ChunkletLayer.Main).Submesh == Submesh.Tiles)
                        || neighborData.TileId != ItemId.Void && (short)neighborData.WallId != 0)
                    {
                        var jumpData = world.GetTileData(new Vector2i(worldPos.x + (_farNeighbors[i].x / 2), worldPos.y + (_farNeighbors[i].y / 2)));
                        if ((short)jumpData.TileId == 0 && !jumpData.ContainsLava())
                        {
                            buildPos = new Vector2i(worldPos.x + (_farNeighbors[i].x / 2), worldPos.y + (_farNeighbors[i].y / 2));
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The order matters: the diagonal scans pair diagonal i with entries i and i+1 of this
        /// array.
        /// </summary>
        private static readonly Vector2i[] _closestNeighbors = new Vector2i[] { Vector2i.Down, Vector2i.Left, Vector2i.Up, Vector2i.Right };
        /// <summary>
        /// Index i here pairs with nearest entries i and i+1 in the diagonal scans of
        /// CheckNeighbors and CheckSuitableNeighbors.
        /// </summary>
        private static readonly Vector2i[] _diagonalNeighbors = new Vector2i[] { new Vector2i(-1, -1), new Vector2i(-1, 1), new Vector2i(1, 1), new Vector2i(1, -1) };
        /// <summary>
        /// Each offset is two cells out on one axis, so integer halving gives the cell between the
        /// start and the support.
        /// </summary>
        private static readonly Vector2i[] _farNeighbors = new Vector2i[] { new Vector2i(0, 2), new Vector2i(-2, 0), new Vector2i(2, 0), new Vector2i(0, -2) };
    }
}
