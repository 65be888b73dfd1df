/*
 * Tracks one 32-row slice of a Chunk: how many of its cells are non-empty, tallies of
 * biome-defining tile and wall ids, and the pooled ChunkletGO that shows its mesh. Chunk.SetTile
 * adjusts DirtyBlocksCount and the biome tallies. RenderChunklet then draws the supplied mesh,
 * raises the activation, special-block and biome events that Chunk forwards, and returns the mesh
 * to the pool. Init and Dispose bracket each use of a pooled chunk.
 */
using System;
using System.Collections.Generic;
using Terraria.Structs;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.Biomes;
using WELDAZO.Terraria.Entities;
using Utilities;
using Object = UnityEngine.Object;

namespace WELDAZO.Terraria.WorldDatas
{
    public class Chunklet : IChunklet
    {
        /// <summary>
        /// Holds a count per biome-defining id, filled with zeros by Init and emptied by Dispose;
        /// while it is empty, tally updates are ignored.
        /// </summary>
        private readonly Dictionary<ItemId, short> _biomeTiles = new Dictionary<ItemId, short>();
        private Chunk _chunk;
        private ChunkletGO _chunkletGo;
        private bool _isChanged;
        private IMainInstance _mainInstance;
        public event Action<Vector2i> BiomeTileChanged = a => { };
        public event Action<Vector2i, bool> ChunkletActivated = (a, b) => { };
        public event Action<List<SpecialBlockData>> SpecialBlocksAdded = a => { };
        public IReadOnlyDictionary<ItemId, short> BiomeTiles => _biomeTiles;
        public Vector2i WorldPos { get; private set; }
        public int DirtyBlocksCount { get; set; }
        public bool IsEmpty => DirtyBlocksCount == 0;
        public bool IsRendered { get; private set; }

        /// <summary>
        /// Init must be preceded by Dispose before reuse, because Dictionary.Add throws if the ids
        /// are still present.
        /// </summary>
        public void Init(Vector2i worldPos, Chunk chunk, IMainInstance mainInstance)
        {
            WorldPos = worldPos;
            _chunk = chunk;
            _mainInstance = mainInstance;
            DirtyBlocksCount = 0;

            foreach (var biomeTileId in BiomeSet.BlocksDefiningBiome)
            {
                _biomeTiles.Add(biomeTileId, 0);
            }
        }

        //              Rendering
        //---------------------------------------
        #region Rendering

        public void RenderChunklet(MeshData meshData)
        {
            // Skipped while the owning chunk sits in the pool.
            if (_chunk.IsCached)
                return;

                if (object.ReferenceEquals(_chunkletGo, null))
                {
                    _chunkletGo = _mainInstance.PoolManager.GetChunkletGo();
                    _chunkletGo.Init(WorldPos, _chunk, this, false);
                    _chunkletGo.RenderMesh(meshData, IsEmpty);
                }
                else
                {
                    _chunkletGo.RenderMesh(meshData, IsEmpty);
                }


                // Special blocks are announced only on the first render after Init or Disable;
                // later renders just redraw.
                if (!IsRendered)
                {
                    SpecialBlocksAdded(meshData.SpecialBlocks);
                }

                IsRendered = true;
                ChunkletActivated(WorldPos, IsRendered);

                // Biome changes accumulated since the last render are reported once here rather
                // than on every tile edit.
                if (_isChanged)
                {
                    _isChanged = false;
                    BiomeTileChanged(WorldPos);
                }


                meshData.Dispose();
                _mainInstance.PoolManager.Put(meshData);
        }

        public void Dispose()
        {
            Disable();
            _biomeTiles.Clear();
        }

        public void Disable()
        {
            if (!ReferenceEquals(_chunkletGo, null))
            {
                _chunkletGo.Dispose();
                _chunkletGo = null;
            }
            // Deactivation is raised even if the chunklet was never rendered.
            ChunkletActivated(WorldPos, false);
            IsRendered = false;
        }
        
        #endregion

        //            BiomeTiles
        //------------------------------------------------------
        #region BiomeTiles

        public void UpdateBiomeTiles(TileData tileData, short count)
        {
            // Each matching entry adds count, so a cell whose tile id and wall id both match adds
            // it twice.
            for (var j = 0; j < BiomeSet.BlocksDefiningBiome.Length; j++)
            {
                if (BiomeSet.BlocksDefiningBiome[j] == tileData.TileId)
                {
                    UpdateBiomeTile(tileData.TileId, count);
                }

                if (BiomeSet.BlocksDefiningBiome[j] == tileData.WallId)
                {
                    UpdateBiomeTile(tileData.WallId, count);
                }
            }
        }

        public void UpdateBiomeTiles(ItemId itemId, short count)
        {
            for (var j = 0; j < BiomeSet.BlocksDefiningBiome.Length; j++)
            {
                if (BiomeSet.BlocksDefiningBiome[j] == itemId)
                {
                    UpdateBiomeTile(itemId, count);
                }
            }
        }

        private void UpdateBiomeTile(ItemId itemId, short count)
        {
            if (_biomeTiles.Count == 0)
                return;

            _biomeTiles[itemId] += count;
            _isChanged = true;
        }
        
        #endregion
    }
}
