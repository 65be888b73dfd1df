/*
 * Central world contract: it holds the chunk list and world metadata, resolves world positions
 * into chunks, tiles and light, and writes blocks back through two UpdateBlock overloads. Tile and
 * liquid edits travel as a chunk plus lists of positions, old data, new data and layers, both in
 * the TileChanged and LiquidTileChanged events and in the Rise methods that take the same shape.
 * It also registers players, answers fit, build, sight and collision queries, counts entities,
 * maps heights to world layers, and exposes lifecycle events from world building to exit.
 */
using System;
using System.Collections.Generic;
using Terraria.Enums;
using Terraria.Structs;
using Utilities;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.Tiles;
using UnityEngine;

namespace WELDAZO.Terraria.WorldDatas
{
    public interface IWorld
    {
        void             Init(WorldData worldData);
        /// <summary>
        /// Handler arguments are the chunk, then the lists of positions, old tile data, new tile
        /// data and layers, the same shape that RiseTileChanged takes.
        /// </summary>
        event Action<IChunk, List<Vector2i>, List<TileData>, List<TileData>, List<ChunkletLayer>> TileChanged;
        event Action<IChunk, List<Vector2i>, List<TileData>, List<TileData>, List<ChunkletLayer>> LiquidTileChanged;
        event Action<Vector2i> BiomeTileChanged;
        event Action<IChunk, int> LightUpdated;
        event Action<List<SpecialBlockData>> SpecialBlocksAdded;
        event Action<MiniMapPointType, Vector2i, bool> MinimapPoitUpdated;
        event Action<Vector1i> ChunkDisposed;
        event Action StartWorldBuilded;
        event Action<Vector2i, bool> ChunkletActivated;
        event Action OnExitWorld;
        event Action<IChunk, int, int, int> HeightMapChanged;
        event Action<IChunk> ChunkCreated;
        
        /// <summary>
        /// GetChunk accepts either a one-axis chunk position or a two-axis world position;
        /// WorldToChunkPosition turns a world position into the one-axis type.
        /// </summary>
        IChunk GetChunk(Vector1i posX);
        IChunk GetChunk(Vector2i worldPos);
        /// <summary>
        /// A chunk can be created either from its one-axis position or from an IChunk the caller
        /// already has.
        /// </summary>
        void CreateChunk(Vector1i posX);
        void CreateChunk(IChunk chunk);
        void DestroyChunk(Vector1i posX);
        void DestroyAllChunk();
        bool IsInChunkRange(int x, int y);
        /// <summary>
        /// Both return value structs: WorldPositionInfo carries the chunk position and
        /// TileDataPosition the chunk object, and each also holds world and in-chunk positions.
        /// </summary>
        WorldPositionInfo GetWorldPositionInfo(Vector2i position);
        TileDataPosition GetTileDataPosition(Vector2i worldPosition);
        /// <summary>
        /// radius defaults to 1 and radiusY to 0; the result is an array of TileDataPosition
        /// values.
        /// </summary>
        TileDataPosition[] GetBlocksAroundCurrent(Vector2i worldPos, int radius = 1, int radiusY = 0);
        TileData GetTileData(Vector2i worldPosition);
        /// <summary>
        /// This overload takes a chunk the caller already holds, together with the world position.
        /// </summary>
        TileData GetTileData(IChunk chunk, Vector2i worldPos);
        LightData GetLightData(Vector2i worldPosition);
        /// <summary>
        /// Check if hide in custom collider by smooth sides
        /// </summary>
        /// <param name="treatAsCollider">True if at least one tile collider</param>
        bool IsCustomCollider(Vector2i pos, out bool treatAsCollider);
        Vector1i WorldToChunkPosition(Vector2i worldsPos);
        void RiseTileChanged(IChunk chunk, List<Vector2i> worldBlockPos, List<TileData> oldData, List<TileData> newData,
            List<ChunkletLayer> layers);
        void RiseLiquidTileChanged(IChunk chunk, List<Vector2i> worldBlockPos, List<TileData> oldData, List<TileData> newData,
            List<ChunkletLayer> layers);
        void RaiseWorldBuilded();
        /// <summary>
        /// Defaults are the Main layer, raiseSolidChanged true, raiseWaterChanged false and
        /// updateRender true; the result is a bool.
        /// </summary>
        bool UpdateBlock      (Vector2i worldPos, TileData tileData, ChunkletLayer layer = ChunkletLayer.Main, bool raiseSolidChanged = true,
            bool raiseWaterChanged = false, bool updateRender = true);
        /// <summary>
        /// This overload takes an EvolvedBlocks value; its two raise flags have no defaults, and
        /// only render defaults to true.
        /// </summary>
        bool UpdateBlock      (EvolvedBlocks origin, bool raiseSolidChanged, bool raiseWaterChanged, bool render = true);
        void AddRenderChunlets(int x, int y, IChunk chunk);
        bool CanChangeBlock   (Vector2i worldPos);
        /// <summary>
        /// A read-only view, so callers cannot add or remove chunks through this property.
        /// </summary>
        IReadOnlyList<IChunk> Chunks     { get; }
        int                   WorldSize  { get; }
        Vector2i              Size       { get; }
        WorldType             WorldType  { get; }
        bool                  WorldBuilded  { get; }
        int                   WaterHeightBase  { get; }
        /// <summary>
        /// Players holds IPlayer values and PlayerDatas holds PlayerData records, the two types
        /// that the RegisterPlayer overloads accept.
        /// </summary>
        List<IPlayer>         Players    { get; }
        List<global::Terraria.Entities.PlayerData> PlayerDatas{ get; }
        WorldData            WorldData  { get; }
        void                 RegisterPlayer(IPlayer               player);
        event Action<IPlayer> PlayerAdded;
        void                 RegisterPlayer(global::Terraria.Entities.PlayerData playerData);
        /// <summary>
        /// onlyWater and afraidOfWater both default to false.
        /// </summary>
        bool                 CanFit         (Vector2i   pos, Vector2i   bounds, bool onlyWater = false,
            bool afraidOfWater = false);
        /// <summary>
        /// Unlike in CanFit, layer and needColliderUnder have no defaults and must be passed.
        /// </summary>
        bool                 CanBuild       (Vector2i   pos, Vector2i   bounds, ChunkletLayer layer, bool needColliderUnder);
        bool                 CanSeeTarget   (Vector2i   position, Vector2i target, float distance);
        /// <summary>
        /// One overload takes a start position, a float delta and a direction, the other a
        /// UnityEngine Ray; both take an optional target that defaults to null and return an
        /// integer position.
        /// </summary>
        Vector2i             FindCollisionPoint(Vector2i position, Vector2 delta, Vector2 direction,
            ILivingCreature target = null);
        Vector2i             FindCollisionPoint(Ray      ray,      ILivingCreature target = null);
        bool                 BuiltWalls     (Vector2i   pos, Vector2i   bounds);
        Vector2i             FindNearestEmptySpace(Vector2i worldPos, Vector2i bounds, int    radius);
        void                 UpdateWaterInWorldData();
        void ExitWorld(IPlayer player, Action onComplete);
        /// <summary>
        /// Takes a chunk and a list of EntityBehavior values, and returns a read-only list of
        /// creatures.
        /// </summary>
        IReadOnlyList<ILivingCreature> GetNearbyEntities(IChunk occupiedChunk, List<EntityBehavior> behaviors);
        /// <summary>
        /// Returns an int rather than a bool; the second overload also takes a chunk.
        /// </summary>
        int ContainsEntity(EntityId entityId);
        int ContainsEntity(EntityId entityId, IChunk chunk);
        IReadOnlyList<ILivingCreature> GetNearbyPlayers(IChunk occupiedChunk);
        /// <summary>
        /// WorldPosToLayer turns an int height into a WorldLayer, and LayerToTopWorldPos turns a
        /// layer back into an int position.
        /// </summary>
        WorldLayer WorldPosToLayer(int height);
        int LayerToTopWorldPos(WorldLayer layer);
        int GetTotalEntities(bool critters);
        /// <summary>
        /// Takes the same three values that the MinimapPoitUpdated event carries.
        /// </summary>
        void UpdatePoint(MiniMapPointType pointType, Vector2i worldPos, bool draw);
        void ClearSpawnPosition(Entity entity, Vector2i spawnPosition);
    }
}
