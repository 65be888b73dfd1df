/*
 * Contract for one chunk addressed by a Vector1i position. It holds chunklets, tiles, light, per-x
 * heights, dropped items, creatures and players, and links to its left and right neighbours. Its
 * events cover disposal, biome, light, chunklet activation, special-block and height-map changes.
 * Init sets the position, LoadEntities and InitializeData fill the contents, MarkAsChanged pairs
 * with IsChanged, and both Save and Dispose take completion callbacks.
 */
using System;
using System.Collections.Generic;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.Serialization;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using Terraria.Entities;
using Terraria.Enums;
using Terraria.Structs;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.WorldDatas
{
    public interface IChunk
    {
        bool IsReady { get; }
        bool IsChanged { get; }
        IChunk LeftNeighbor { get; }
        IChunk RightNeighbor { get; }
        Vector1i WorldPos { get; }
        IChunklet[] Chunklets { get; }
        IReadOnlyCollection<TileData> Tiles { get; }
        event Action<IChunk> ChunkDisposed;
        event Action<Vector2i> BiomeTileChanged;
        event Action<IChunk, int> LightUpdated;

        event Action<Vector2i, bool> ChunkletActivated;
        event Action<List<SpecialBlockData>> SpecialBlocksAdded;
        event Action<IChunk, int, int, int> HeightMapChanged;

        void Init(Vector1i worldPos);
        void LoadEntities();
        /// <summary>
        /// SetTile comes in four forms: by vector, by x and y, by flat index, or by three parallel
        /// lists for a batch. The layer defaults to Main and updateBiome to true.
        /// </summary>
        void SetTile(Vector2i inChunkPos, TileData tileData, ChunkletLayer layer = ChunkletLayer.Main, bool updateBiome = true);
        void SetTile(List<Vector2i> inChunkPositions, List<TileData> tileDatas, List<ChunkletLayer> layers, bool updateBiome = true);
        void SetTile(int x, int y, TileData tileData, ChunkletLayer layer = ChunkletLayer.Main, bool updateBiome = true);
        void SetTile(int index, TileData tileData, ChunkletLayer layer = ChunkletLayer.Main, bool updateBiome = true);
        void SetDecor(int x, int y, ChunkletLayer layer, byte decor);
        bool IsInRange(Vector2i localPos);
        bool IsInRange(int x, int y);
        TileData GetTile(Vector2i inChunkPos);
        TileData GetTile(int x, int y);
        /// <summary>
        /// GetLight has the same vector, x and y, and index forms. Writes go through TrySetLight,
        /// which returns bool.
        /// </summary>
        LightData GetLight(Vector2i inChunkPos);
        LightData GetLight(int x, int y);
        LightData GetLight(int index);
        bool TrySetLight(int index, LightData lightData);
        bool TrySetLight(int x, int y, LightData lightData);
        bool TrySetLight(Vector2i inChunkPos, LightData lightData);
        void SetHeight(int x, int height);
        int GetHeight(int x);
        void CalculateSkyLight();
        void UpdateStaticLight(LightContext context, Vector2i point);
        /// <summary>
        /// The saveChunk flag and an optional completion callback, null by default, control how the
        /// chunk is released.
        /// </summary>
        void Dispose(bool saveChunk, Action onComplete = null);
        List<Drop> Items { get; }
        void AddItem(Drop item);
        void RemoveItem(Drop item);
        /// <summary>
        /// Entities and Players are lists of ILivingCreature, while AddEntity and RemoveEntity take
        /// the concrete LivingCreature class.
        /// </summary>
        List<ILivingCreature> Entities { get; }
        List<ILivingCreature> Players { get; }
        void AddEntity(LivingCreature entity);
        void RemoveEntity(LivingCreature entity);
        void Save(Action onComplete);
        void InitializeData(List<LivingCreatureData> entities, List<KeyValuePair<Vector2, Item>> drop);
        void MarkAsChanged();
        void CheckNeighbors();
        void NotifyOnDispose(IChunk chunk);

        void ChunkCreateNative();
        void ChunkDeleteNative();
    }
}
