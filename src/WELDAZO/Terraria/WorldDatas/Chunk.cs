/*
 * Holds one world column 32 cells wide and 1184 rows tall as flat tile and light arrays indexed x
 * + y * 32, split into 32-row chunklets and tracked with a per-column height map. Init prepares a
 * pooled instance for a world x position. CheckNeighbors links it to the chunks 32 to each side,
 * and InitializeData followed by LoadEntities brings in saved creatures and drops. SetTile keeps
 * the owning chunklet's non-empty count and biome tallies in step, updates the height map and
 * marks the chunk for saving. ChunkCreateNative pins the arrays for a native plugin and
 * ChunkDeleteNative releases them. Dispose(bool, Action) optionally saves, unhooks everything and
 * returns the chunk to the pool on a worker task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Terraria.Enums;
using Terraria.Structs;
using Terraria.ThreadPool;
using WELDAZO.Terraria.Biomes;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.Serialization;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using UnityEngine;
using Utilities;
using Utilities.Pool;
using IPoolable = Utilities.Pool.IPoolable;
using Priority = Utilities.ThreadPool.Priority;

namespace WELDAZO.Terraria.WorldDatas
{
    /// <summary>
    /// Pooled chunk: the constructor allocates the arrays and chunklets once, while Init and
    /// Dispose(bool, Action) prepare and tear down each use. The subscriptions added in Init are
    /// removed in Dispose, so reuse does not stack handlers.
    /// </summary>
    public class Chunk : IPoolable, IChunk
    {
        private readonly IMainInstance _mainInstance;
        /// <summary>
        /// Cell count fixed at 37888, which is 32 columns by 1184 rows, matching the bounds in
        /// IsInRange and the x + y * 32 indexing used throughout.
        /// </summary>
        public readonly int TILES_COUNT;
        /// <summary>
        /// Number of 32-row chunklets, taken from the world height divided by 32; with integer
        /// division, any remainder rows get no chunklet.
        /// </summary>
        public readonly int CHUNKLET_COUNT;
        /// <summary>
        /// Counts ChunkletActivated(true) events since the last ChunkRendered; reset when it
        /// reaches CHUNKLET_COUNT and on dispose.
        /// </summary>
        private int _renderedCount;
        private LightData[] _lights;
        private TileData[] _tiles;
        private readonly ILightProcessor _lightProcessor;
        /// <summary>
        /// Passed by pointer to CreateNativeChunk, so field order and the 8-byte packing form the
        /// layout the native side reads; reordering fields would misalign it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public unsafe struct nChunk
        {
            public Vector2i worldSize;
            public Vector1i worldPos;
            public LightData* lights;
            public TileData* tiles;
            public LightData* tempLights;
            public TileInfo* tileInfos;
            public byte* isAirs;
            public byte* chunkletsForUpdate;
            /// <summary>
            /// Filled in by the native side during CreateNativeChunk and read back as the handle
            /// stored in NChunk.
            /// </summary>
            public void* me;
            public void* ln;
            public void* rn;
            public NativeTileMap.NativeTileSettings* tileSettings;
            public int tileSettingsCount;
        }
        /// <summary>
        /// Native handle for this chunk. Null means no native counterpart exists, which both
        /// ChunkCreateNative and ChunkDeleteNative test so that repeated calls do nothing.
        /// </summary>
        public unsafe void* NChunk;
        /// <summary>
        /// Static, so every chunk shares it: native creation and deletion, Save and the scheduling
        /// in Dispose(bool, Action) are serialized across all chunks.
        /// </summary>
        public static readonly object nativeGlobalLock = new object();
        /// <summary>
        /// Pinned handles for six arrays, in the fixed order that ChunkCreateNative maps to nChunk
        /// fields; freed in ChunkDeleteNative after the native chunk is deleted.
        /// </summary>
        private GCHandle[] _nativeHandles;
        /// <summary>
        /// Static pinned handle for the shared tile settings array, allocated by the first chunk
        /// that goes native and reused by all later ones.
        /// </summary>
        private static GCHandle _nativeTileSettings;
        
        [DllImport("NativePlugin", CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe void DeleteNativeChunk(void* chunk);
        
        
        [DllImport("NativePlugin", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateNativeChunk(nChunk* Self);

        
        /// <summary>
        /// Saved creature and drop data held from InitializeData until LoadEntities spawns it;
        /// cleared on dispose.
        /// </summary>
        private List<global::Terraria.Entities.LivingCreatureData> _entitiesForInitialization = new();
        private List<KeyValuePair<Vector2, Item>> _dropForInitialization = new();

        public Chunk()
        {
        }

        /// <summary>
        /// Every event starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event Action<IChunk> ChunkRendered = a => { };
        public event Action<Vector2i> BiomeTileChanged = a => { };
        public event Action<Vector2i, bool> ChunkletActivated = (a, b) => { };
        public event Action<List<SpecialBlockData>> SpecialBlocksAdded = (specialBlocks) => { };
        public event Action<IChunk> ChunkDisposed = a => { };
        public event Action<IChunk, int> LightUpdated = (a, b) => { };
        public event Action<IChunk, int, int, int> HeightMapChanged = (chunk, x, oldY, newY) =>{ };

        

        /// <summary>
        /// Allocates the tile and light arrays, the light processor and one Chunklet per 32 rows;
        /// Init does not reallocate these, so they survive pooling. HeightMap gets one entry per
        /// column, all 0.
        /// </summary>
        public Chunk(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
            TILES_COUNT = 37888;
            _tiles = new TileData[TILES_COUNT];
            _lights = new LightData[TILES_COUNT];
            _lightProcessor = new LightProcessor(this, _mainInstance);
            CHUNKLET_COUNT = _mainInstance.World.Size.y / 32;
            Chunklets = new IChunklet[CHUNKLET_COUNT];
            for (var i = 0; i < CHUNKLET_COUNT; i++)
                Chunklets[i] = new Chunklet();

            HeightMap = new int[32];
        }

        public bool IsChanged { get; private set; }

        public int[] HeightMap { get; private set; }
        public int[] TemperatureMap { get; set; }
        public int[] HumidityMap { get; set; }

        
        public IChunklet[] Chunklets { get; private set; }
        public Vector1i WorldPos { get; private set; }
        public IChunk LeftNeighbor { get; private set; }
        public IChunk RightNeighbor { get; private set; }
        public bool IsReady { get; private set; }
        
        public IReadOnlyCollection<TileData> Tiles { get { return _tiles; } }
        public IReadOnlyCollection<LightData> Lights { get { return _lights; } }
        public List<Drop> Items { get; private set; }
        public List<ILivingCreature> Entities { get; private set; }
        public List<ILivingCreature> Players { get; private set; }
        
        public LightData[] LightsArray => _lights;
        public TileData[] TilesArray => _tiles;

        public LightProcessor LightProcessor => _lightProcessor as LightProcessor;

        //              Service
        //-------------------------------------
        
        #region Service

        public void Init(Vector1i worldPos)
        {
            WorldPos = worldPos;
            for (var i = 0; i < CHUNKLET_COUNT; i++)
            {
                // Chunklet i covers rows i*32 to i*32+31 and is placed at world (worldPos.x,
                // i*32); for example, chunklet 3 starts at y 96.
                var chunkPos = new Vector2i(worldPos.x, i * 32);
                Chunklets[i].Init(chunkPos, this, _mainInstance);
                Chunklets[i].BiomeTileChanged += OnBiomeTileChanged;
                Chunklets[i].ChunkletActivated += OnChunkletActivated;
                Chunklets[i].SpecialBlocksAdded += OnSpecialBlocksAdded;
            }

            _lightProcessor.LightUpdated += OnLightUpdated;

            // Every cell is reset to air, but the height map and the light array are left as they
            // were; lighting is reset in Dispose instead.
            for (var i = 0; i < _tiles.Length; i++)
                _tiles[i] = TileSet.Air;

            // Fresh lists are created for each use of this pooled chunk.
            this.Items = new List<Drop>();
            this.Entities = new List<ILivingCreature>();
            Players = new List<ILivingCreature>();
        }

        /// <summary>
        /// Links this chunk with the chunks at x minus 32 and x plus 32 when they exist, and asks
        /// each neighbor found to link back. Each field is assigned before the recursive call, so
        /// when the neighbor calls back here the side just set is skipped and the recursion ends. A
        /// side whose lookup returns null stays null and is retried on the next call.
        /// </summary>
        public void CheckNeighbors()
        {
            if (LeftNeighbor == null)
            {
                LeftNeighbor = _mainInstance.World.GetChunk(new Vector1i(WorldPos.x - 32));
                LeftNeighbor?.CheckNeighbors();
            }

            if (RightNeighbor == null)
            {
                RightNeighbor = _mainInstance.World.GetChunk(new Vector1i(WorldPos.x + 32));
                RightNeighbor?.CheckNeighbors();
            }
        }

        /// <summary>
        /// Called by a disposing neighbor so this chunk drops its reference to it and can relink
        /// later through CheckNeighbors.
        /// </summary>
        public void NotifyOnDispose(IChunk chunk)
        {
            if (LeftNeighbor == chunk)
                LeftNeighbor = null;

            if (RightNeighbor == chunk)
                RightNeighbor = null;
        }

        /// <summary>
        /// Creates the native counterpart of this chunk. The six managed arrays are pinned so their
        /// addresses stay fixed while native code holds them. _tiles and _lights are assigned only
        /// in the constructor, so the pinned addresses stay those of the live arrays.
        /// </summary>
        public unsafe void ChunkCreateNative()
        {
            lock (nativeGlobalLock)
            {
                if (NChunk != null)
                    return;

                if (!_nativeTileSettings.IsAllocated)
                    _nativeTileSettings = GCHandle.Alloc(NativeTileMap.TileSettings, GCHandleType.Pinned);

                var processor = LightProcessor;
                // Order matters: indexes 0 to 5 here are read back below as lights, tiles,
                // tempLights, tileInfos, isAirs and chunkletsForUpdate.
                _nativeHandles = new object[] { _lights, _tiles, processor.TempLights, processor.TilesInfo, processor.IsAirs, processor.ChunkletsForUpdate }
                    .Select(array => GCHandle.Alloc(array, GCHandleType.Pinned)).ToArray();

                // Built on the stack and passed by address; the native side fills in me, which is
                // kept as NChunk. ln and rn are left at their default zero here.
                var native = new nChunk
                {
                    worldSize = _mainInstance.World.Size,
                    worldPos = WorldPos,
                    lights = (LightData*) _nativeHandles[0].AddrOfPinnedObject(),
                    tiles = (TileData*) _nativeHandles[1].AddrOfPinnedObject(),
                    tempLights = (LightData*) _nativeHandles[2].AddrOfPinnedObject(),
                    tileInfos = (TileInfo*) _nativeHandles[3].AddrOfPinnedObject(),
                    isAirs = (byte*) _nativeHandles[4].AddrOfPinnedObject(),
                    chunkletsForUpdate = (byte*) _nativeHandles[5].AddrOfPinnedObject(),
                    tileSettings = (NativeTileMap.NativeTileSettings*) _nativeTileSettings.AddrOfPinnedObject(),
                    tileSettingsCount = NativeTileMap.TileSettings.Length
                };
                CreateNativeChunk(&native);
                NChunk = native.me;
            }
        }

        /// <summary>
        /// Deletes the native chunk before unpinning, so native code is not left holding pointers
        /// into arrays the garbage collector may then move.
        /// </summary>
        public unsafe void ChunkDeleteNative()
        {
            lock (nativeGlobalLock)
            {
                if (NChunk == null)
                    return;

                DeleteNativeChunk(NChunk);
                NChunk = null;
                foreach (var handle in _nativeHandles)
                    handle.Free();
            }
        }
        
        #endregion
        
        //                  Init/Load ChunkData
        //------------------------------------------------------

        #region Init/Load ChunkData

        /// <summary>
        /// Spawns saved entities and drops them into the chunk
        /// </summary>
        public void LoadEntities()
        {
            // Spawns whatever InitializeData stored; before that call the lists are empty, so
            // nothing spawns.
            foreach (var data in _entitiesForInitialization)
                _mainInstance.SpawnManager.SpawnFromSave(this, data);

            foreach (var dropData in _dropForInitialization)
                _mainInstance.DropManager.Drop(dropData.Value, dropData.Key);
        }

        /// <summary>
        /// When IChunk gets initialized, all created data stored here for initialization later
        /// </summary>
        /// <param name="entities">Saved entity data</param>
        /// <param name="drop">Saved drop data</param>
        public void InitializeData(List<global::Terraria.Entities.LivingCreatureData> entities, List<KeyValuePair<Vector2, Item>> drop)
        {
            // The lists are kept by reference and are cleared through that reference on dispose.
            _entitiesForInitialization = entities;
            _dropForInitialization = drop;
            // IsReady marks that saved data has arrived; Dispose(bool, Action) sets it back to
            // false.
            IsReady = true;
        }

        /// <summary>
        /// Calculates and set light at all positions in chunk
        /// </summary>
        public void CalculateSkyLight()
        {
            _lightProcessor.UpdateStaticLight();
        }

        public void UpdateStaticLight(LightContext context, Vector2i point)
        {
            _lightProcessor.UpdateStaticLightAndMesh(context, point);
        }

        #endregion  
        
        //                  SetTile
        //---------------------------------------------------------------
        #region SetTile

        public void SetTile(Vector2i inChunkPos, TileData tileData, ChunkletLayer layer = ChunkletLayer.Main, bool updateBiome = true)
        {
            SetTile(inChunkPos.x, inChunkPos.y, tileData, layer, updateBiome);
        }

        /// <summary>
        /// Applies the three parallel lists pairwise by index; the tile and layer lists must be at
        /// least as long as inChunkPositions, or indexing throws.
        /// </summary>
        public void SetTile(List<Vector2i> inChunkPositions, List<TileData> tileDatas, List<ChunkletLayer> layers, bool updateBiome = true)
        {
            for (var i = 0; i < inChunkPositions.Count; i++)
                SetTile(inChunkPositions[i].x, inChunkPositions[i].y, tileDatas[i], layers[i], updateBiome);
        }

        public void SetTile(int x, int y, TileData tileData, ChunkletLayer layer = ChunkletLayer.Main, bool updateBiome = true)
        {
            // For x 5 and y 40, index is 5 + 40 * 32 = 1285 and chunklet is 1, which covers rows
            // 32 to 63.
            var index = x + y * 32;
            var chunkletIndex = y / 32;
            // A cell counts as non-empty when it has a tile, a wall or any liquid. The old stored
            // cell and the incoming tileData are both judged as whole cells before the layer
            // merge: replacing stone with dirt decrements then increments for a net of zero, while
            // clearing a cell to air only decrements.
            if (_tiles[index].TileId != 0 || _tiles[index].WallId != 0 || _tiles[index].ContainsLiquid)
            {
                Chunklets[chunkletIndex].DirtyBlocksCount--;

                // Biome tallies move in step, -1 for the outgoing cell's matching ids and +1 for
                // the incoming ones; passing updateBiome false leaves them untouched while the
                // non-empty count still changes.
                if (updateBiome)
                    Chunklets[chunkletIndex].UpdateBiomeTiles(_tiles[index], -1);
            }

            if (tileData.TileId != 0 || tileData.WallId != 0 || tileData.ContainsLiquid)
            {
                Chunklets[chunkletIndex].DirtyBlocksCount++;

                if (updateBiome)
                    Chunklets[chunkletIndex].UpdateBiomeTiles(tileData, 1);
            }


            // Only the chosen layer of tileData is copied into the stored cell, except All, which
            // overwrites the whole cell.
            if (layer == ChunkletLayer.Main)
            {
                _tiles[index].UpdateMainTile(tileData.TileId, tileData.BrickStyle, tileData.TileDecorId,
                    tileData.FaceDirection, tileData.IsLayerGeneratedByPlayer(ChunkletLayer.Main));

                // A solid main tile displaces liquid: the stored liquid becomes None with depth 1.
                if (tileData.TileSettings(ChunkletLayer.Main).IsCollider)
                    _tiles[index].UpdateLiquid(global::Terraria.Tiles.LiquidType.None, 1,
                        tileData.IsLayerGeneratedByPlayer(ChunkletLayer.Liquid));
            }
            else if (layer == ChunkletLayer.Wall)
            {
                _tiles[index].UpdateWallTile(tileData.WallId, tileData.WallDecorId,
                    tileData.IsLayerGeneratedByPlayer(ChunkletLayer.Wall));
            }
            else if (layer == ChunkletLayer.Liquid)
            {
                _tiles[index].UpdateLiquid(tileData.LiquidType, tileData.Depth,
                    tileData.IsLayerGeneratedByPlayer(ChunkletLayer.Liquid));
            }
            else if (layer == ChunkletLayer.All)
            {
                _tiles[index] = tileData;
            }

            // The height is recalculated from the merged stored cell, not from tileData.
            RecalcNewHeight(x, y, _tiles[index]);
            IsChanged = true;
        }

        public void SetTile(int index, TileData tileData, ChunkletLayer layer = ChunkletLayer.Main, bool updateBiome = true)
        {
            // Converts a flat index back to column and row; index 70 gives y 2 and x 6.
            var y = index / 32;
            var x = index - y * 32;
            SetTile(x, y, tileData, layer, updateBiome);
        }

        public void SetDecor(int x, int y, ChunkletLayer layer, byte decor)
        {
            // Changes only the decor id; it does not mark the chunk changed, touch the height map
            // or adjust counts.
            var index = x + y * 32;
            _tiles[index].UpdateDecorId(decor, layer);
        }

        private void OnBiomeTileChanged(Vector2i chunkletPos)
        {
            BiomeTileChanged(chunkletPos);
        }


        #endregion

        //                  GetTile
        //------------------------------------------------------------
        #region GetTile

        public TileData GetTile(Vector2i inChunkPos)
        {
            return GetTile(inChunkPos.x, inChunkPos.y);
        }

        public TileData GetTile(int x, int y)
        {
            var index = x + y * 32;
            return _tiles[index];
        }

        #endregion

        //                  Lights
        //-------------------------------------------------------
        #region Lights

        public LightData GetLight(Vector2i inChunkPos)
        {
            return GetLight(inChunkPos.x, inChunkPos.y);
        }

        public LightData GetLight(int x, int y)
        {
            var index = x + y * 32;
            return _lights[index];
        }

        public LightData GetLight(int index)
        {
            // Same decomposition as SetTile(int index): index 70 reads the light at x 6, y 2.
            var y = index / 32;
            var x = index - y * 32;
            return GetLight(x, y);
        }

        public bool TrySetLight(int index, LightData lightData)
        {
            // Returns false without writing when the value is already equal, which tells callers
            // whether anything changed.
            if (_lights[index].Equals(lightData))
                return false;

            _lights[index] = lightData;
            return true;
        }

        public bool TrySetLight(int x, int y, LightData lightData)
        {
            var index = x + y * 32;
            return TrySetLight(index, lightData);
        }

        public bool TrySetLight(Vector2i inChunkPos, LightData lightData)
        {
            return TrySetLight(inChunkPos.x, inChunkPos.y, lightData);
        }

        private void OnLightUpdated(IChunk chunk, int chunkletIndex)
        {
            LightUpdated(chunk, chunkletIndex);
        }

        #endregion

        //                HeightMap
        //----------------------------------------------------------
        #region HeightMap

        private void RecalcNewHeight(int x, int y, TileData tileData)
        {
            var tiles = _tiles;
            var tileIndex = x + y * 32;
            // HeightMap[x] tracks the largest row in the column whose main tile is a collider. If
            // the cell at that row stops being a collider, the scan walks down row by row to the
            // next collider. For example, height 10 with a removal at y 10 and colliders at 7 and
            // below gives 7, and a column with none left gives -1.
            if (y == GetHeight(x))
            {
                if (!tileData.TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    var skipIndex = tileIndex - 32;
                    var skipY = y - 1;

                    while (skipIndex >= 0 && skipY >= 0 &&
                           !tiles[skipIndex].TileSettings(ChunkletLayer.Main).IsCollider)
                    {
                        skipIndex -= 32;
                        skipY--;
                    }

                    SetHeight(x, skipY);
                }
            }
            else if (y > GetHeight(x) && tileData.TileSettings(ChunkletLayer.Main).IsCollider)
            {
                // Reached only for a collider placed above the current height; colliders placed at
                // or below it leave the height unchanged.
                SetHeight(x, y);
            }
        }

        public void SetHeight(int x, int height)
        {
            // HeightMapChanged is raised with the old and new values even when they are equal.
            var oldHeight = HeightMap[x];
            HeightMap[x] = height;
            HeightMapChanged(this, x, oldHeight, height);
        }

        public int GetHeight(int x)
        {
            return HeightMap[x];
        }

        public void SetHeightMap(int[] map)
        {
            // Replaces the array reference without raising HeightMapChanged; the caller's array is
            // then written by later SetHeight calls.
            HeightMap = map;
        }

        #endregion

        //                  Helpers
        //------------------------------------------------
        #region Helpers

        public bool IsInRange(Vector2i localPos)
        {
            return IsInRange(localPos.x, localPos.y);
        }

        public bool IsInRange(int x, int y)
        {
            // The 32 by 1184 bounds match the 37888-cell arrays.
            return x >= 0 && x < 32 && y >= 0 && y < 1184;
        }

        private void OnChunkletActivated(Vector2i worldPos, bool active)
        {
            // Counts activation events rather than distinct chunklets. RenderChunklet raises one
            // on every render, so re-rendering a chunklet also counts, and deactivations never
            // decrement. ChunkRendered fires each time the count reaches CHUNKLET_COUNT, after
            // which counting restarts from 0.
            if (active)
            {
                _renderedCount++;

                if (_renderedCount == CHUNKLET_COUNT)
                {
                    _renderedCount = 0;
                    ChunkRendered(this);
                }
            }

            ChunkletActivated(worldPos, active);
        }

        private void OnSpecialBlocksAdded(List<SpecialBlockData> specialBlockDatas)
        {
            SpecialBlocksAdded(specialBlockDatas);
        }

        #endregion
        
        //                  Life
        //---------------------------------------------------
        #region Life
        public void AddItem(Drop item)
        {
            Items.Add(item);
            IsChanged = true;
        }
        
       public void RemoveItem(Drop item)
        {
            Items.Remove(item);
            IsChanged = true;
        }
        
        public void AddEntity(LivingCreature entity)
        {
            // Entities with EntityId None are ignored; players and other creatures go to separate
            // lists, and only entities with Serialize set mark the chunk for saving.
            if (entity.EntityId == EntityId.None)
                return;
            if (entity.EntityId == EntityId.Player)
                Players.Add(entity);
            else
                Entities.Add(entity);
            
            if (entity.Serialize)
                IsChanged = true;
        }
        
        public void RemoveEntity(LivingCreature entity)
        {
            if (entity.EntityId == EntityId.None)
                return;
            if (entity.EntityId == EntityId.Player)
                Players.Remove(entity);
            else
                Entities.Remove(entity);
            
            if (entity.Serialize)
                IsChanged = true;
        }
        
        public void MarkAsChanged()
        {
            IsChanged = true;
        }

        #endregion
        
        //                  Dispose/Save/Load
        //---------------------------------------------------
        #region Dispose
        public void Save(Action onComplete)
        {
            // Holds the shared lock for the whole save, so native creation or deletion by any
            // chunk waits for it. The flag is cleared before serializing, and onComplete runs in
            // every case, including when an exception is logged or nothing had changed.
            lock (nativeGlobalLock)
            {
                if (IsChanged)
                {
                    IsChanged = false;
                    try
                    {
                        ChunkSerializer.Serialize(this, _mainInstance);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Error while saving chunk");
                        Debug.LogError(e);
                    }

                    onComplete?.Invoke();
                }
                else
                    onComplete?.Invoke();
            }
        }

        private void DisposeEntities()
        {
            // Takes a snapshot, disposes the creatures later on the main thread, then clears the
            // lists at once, so the chunk holds no entities as soon as this returns.
            var entities = Entities.ToList();
            ThreadProcessor.Instance.AddTask(() =>
            {
                foreach (var entity in entities)
                {
                    (entity as LivingCreature).Dispose();
                }
            }, Priority.MainThread, null);

            _entitiesForInitialization.Clear();
            Entities.Clear();
        }
        
        private void DisposeDrop()
        {
            // Removes each drop through the drop manager while iterating a copy of Items, then
            // clears both lists.
            foreach (var drop in Items.ToList())
            {
                _mainInstance.DropManager.RemoveItem(drop);
            }

            _dropForInitialization.Clear();
            Items.Clear();
        }

        public void Dispose(bool save, Action onComplete)
        {
            // Tears the chunk down on a High priority task; this lock only covers scheduling that
            // task. With save true, onDispose is handed to Save and so runs inside Save's lock
            // after serialization; otherwise it runs directly.
            lock (nativeGlobalLock)
            {
                Action onDispose = () =>
                {
                    // Neighbors are told to drop their references first. Chunklets then release
                    // their game objects and unhook, and entities, drops and tile entities go.
                    // ChunkDisposed fires before the chunk is returned to the pool, so listeners
                    // see it while it is still unpooled.
                    IsReady = false;
                    LeftNeighbor?.NotifyOnDispose(this);
                    RightNeighbor?.NotifyOnDispose(this);
                    LeftNeighbor = null;
                    RightNeighbor = null;
                    _lightProcessor.ResetLight();
                    _renderedCount = 0;
                    for (var i = 0; i < CHUNKLET_COUNT; i++)
                    {
                        Chunklets[i].Dispose();
                        Chunklets[i].BiomeTileChanged -= OnBiomeTileChanged;
                        Chunklets[i].ChunkletActivated -= OnChunkletActivated;
                        Chunklets[i].SpecialBlocksAdded -= OnSpecialBlocksAdded;
                    }

                    _lightProcessor.LightUpdated -= OnLightUpdated;
                    DisposeEntities();
                    DisposeDrop();

                    _mainInstance.TileEntityManager.UnregisterTileEntitiesOnChunk(WorldPos);

                    ChunkDisposed(this);
                    _mainInstance.PoolManager.Put(this);
                    onComplete?.Invoke();
                };

                ThreadProcessor.Instance.AddTask(() =>
                {
                    if (save)
                        Save(onDispose);
                    else
                    {
                        onDispose();
                    }
                }, Priority.High, null);
            }
        }

        public void Dispose()
        {
            // Only releases the native counterpart; the pooled teardown is Dispose(bool, Action).
            ChunkDeleteNative();
        }

        #endregion

        //                      IPoolable
        //-------------------------------------------------------
        #region IPoolable

        public bool IsCached { get; set; }
        
        
        /// <summary>
        /// The pool hooks are empty: per-use setup and teardown live in Init and Dispose(bool,
        /// Action).
        /// </summary>
        public void OnGetFromPool()
        {
            
        }

        public void OnPutToPool()
        {
        }

        public void OnPoolInitialize()
        {
        }

        #endregion
    }
}
