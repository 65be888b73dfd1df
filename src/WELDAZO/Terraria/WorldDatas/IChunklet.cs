/*
 * Contract for a sub-block of a Chunk. Init links it to its world position, its owning Chunk and
 * the service hub, and RenderChunklet takes MeshData. BiomeTiles maps ItemId to a short count, and
 * the two UpdateBiomeTiles overloads take the tile as a TileData or an ItemId.
 */
using System;
using System.Collections.Generic;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using Terraria.Enums;
using Terraria.Structs;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.WorldDatas
{
    public interface IChunklet
    {
        IReadOnlyDictionary<ItemId, short> BiomeTiles { get; }
        Vector2i WorldPos { get; }
        int DirtyBlocksCount { get; set; }
        bool IsEmpty { get; }
        bool IsRendered { get; }

        event Action<Vector2i> BiomeTileChanged;
        event Action<Vector2i, bool> ChunkletActivated;
        event Action<List<SpecialBlockData>> SpecialBlocksAdded;

        void Init(Vector2i worldPos, Chunk chunk, IMainInstance mainInstance);
        void RenderChunklet(MeshData meshData);
        void Disable();
        void Dispose();

        void UpdateBiomeTiles(TileData tileData, short count);
        void UpdateBiomeTiles(ItemId itemId, short count);
    }
}
