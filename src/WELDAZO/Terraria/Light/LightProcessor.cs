/*
 * Computes light for one chunk 32 cells wide and 1184 tall. It uses scratch buffers extended 32
 * columns past each side, so light from neighbouring chunks' tiles is included. In the managed
 * path, UpdateSources snapshots tiles and seeds sky light (cells without a wall) and block light
 * (emitting tiles) into per-level queues. The queues are then drained from the brightest level
 * down, spreading light to four neighbours with falloff. CopyLight finally writes the middle 32
 * columns into the chunk and flags changed 32-row chunklets. A shared request id, bumped by every
 * new request, lets newer work abort an older computation at its checkpoints.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using WELDAZO.Terraria.Client;
using Terraria.Enums;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.ThreadPool;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using Utilities;

namespace WELDAZO.Terraria.Light
{
    public partial class LightProcessor : ILightProcessor
    {
        /// <summary>
        /// Selects the native calculation (true) or the managed queue-based one. It is read both in
        /// the constructor and on every calculation.
        /// </summary>
        public static bool IsCpp = true;

        /// <summary>
        /// Starting with an empty handler lets the event be raised without a null check.
        /// </summary>
        public event Action<IChunk, int> LightUpdated = (a, b) => { };

        private const byte Ruby = 32;

        private readonly IChunk _chunk;
        private readonly IMainInstance _mainInstance;
        private readonly int _chunkSizeX;
        private readonly int _chunkSizeY;
        /// <summary>
        /// The extended width is 96 columns. A local x in [-32, 64) maps to buffer index x + 32 + y
        /// * 96.
        /// </summary>
        private readonly int _extChunkSizeX;

        private readonly LightData[] _tempLights;
        private readonly byte[] _isAirs;
        private readonly TileInfo[] _tiles;

        /// <summary>
        /// Bucket queues indexed by light value, where each entry's Value equals its bucket index.
        /// They exist only when IsCpp was false at construction, and the managed path relies on
        /// them.
        /// </summary>
        private readonly Queue<LightInfo>[] _updatesSky;
        private readonly Queue<LightInfo>[] _updatesBlock;

        /// <summary>
        /// One flag per 32-row chunklet, giving 1184 / 32 = 37 entries. A flag is set to 1 when
        /// CopyLight changed any cell in that chunklet.
        /// </summary>
        private readonly byte[] _chunkletsForUpdate;

        /// <summary>
        /// Only ever incremented. A computation whose captured id no longer matches stops and
        /// reports no change.
        /// </summary>
        private long _requestId;
        /// <summary>
        /// Counts the thread-pool tasks that have been queued but not yet finished.
        /// </summary>
        private int _pendingTasks;
        private int _counterGetTile;
        private int _counterGetLight;
        private int _counterSetLight;
        private int _counterUpdates;

        public LightProcessor(IChunk chunk, IMainInstance mainInstance)
        {
            _chunk = chunk;
            _mainInstance = mainInstance;
            _chunkSizeX = 32;
            _chunkSizeY = 1184;
            _extChunkSizeX = _chunkSizeX + 64 /* extend +32 from both sides */;

            _tempLights = new LightData[_extChunkSizeX * _chunkSizeY];
            _isAirs = new byte[_extChunkSizeX * _chunkSizeY];
            _tiles = new TileInfo[_extChunkSizeX * _chunkSizeY];
            _chunkletsForUpdate = new byte[_chunkSizeY / 32];

            if (!IsCpp)
            {
                _updatesSky = new Queue<LightInfo>[128];
                _updatesBlock = new Queue<LightInfo>[128];

                for (byte i = 0; i < _updatesSky.Length; i++)
                {
                    // Levels 10 and 127 start with capacity 39000 and the others with 1024.
                    // Capacity affects only reallocation, not results.
                    var defaultCapacity = (i == 10 || i == 127) ? 39000 : 1024;
                    _updatesSky[i] = new Queue<LightInfo>(defaultCapacity);
                    _updatesBlock[i] = new Queue<LightInfo>(defaultCapacity);
                }
            }
        }

        public LightData[] TempLights
        {
            get { return _tempLights; }
        }

        public byte[] IsAirs
        {
            get { return _isAirs; }
        }

        public TileInfo[] TilesInfo
        {
            get { return _tiles; }
        }

        public byte[] ChunkletsForUpdate
        {
            get { return _chunkletsForUpdate; }
        }

        [DllImport("NativePlugin", CallingConvention = CallingConvention.Cdecl)]
        private static unsafe extern int nCalculateLight(
            void* chunk,
            Vector2i* point);

        public void ResetLight()
        {
            // Bumping the id makes any managed calculation in flight stop at its next check before
            // the buffers are cleared.
            Interlocked.Increment(ref _requestId);

            ResetLightBuffers();
        }

        public void UpdateStaticLightAndMesh(LightContext context, Vector2i point)
        {
            // The world x is converted to chunk-local x. If the tile's wall, emitter and air state
            // all match the last snapshot, the chunk is resolved as unchanged and no work is
            // queued.
            if (!IsChangedForLight(point.x - _chunk.WorldPos.x, point.y))
            {
                context.ResolveChunk(_chunk, false, null);
                return;
            }

            var requestId = Interlocked.Increment(ref _requestId);
            // The first pending task gets the edited point and a 128-row window. A task queued
            // while another is pending gets Zero, meaning the whole column. Its new id aborts the
            // older managed task, and the full pass covers both edits.
            var requestPoint = Interlocked.Increment(ref _pendingTasks) > 1 ? Vector2i.Zero : point;
            ThreadProcessor.Instance.AddTask(() =>
            {
            	var isChanged = this.UpdateStaticLightInternal(requestId, requestPoint);
                Interlocked.Decrement(ref _pendingTasks);
                // This is called on the pool thread even when nothing changed, so the context can
                // count every chunk.
                context.ResolveChunk(_chunk, isChanged, _chunkletsForUpdate);

                List<LightContext.MeshUpdate> meshUpdates;
                // Only once the context reports resolved are the flagged chunklets of every
                // collected chunk queued for rendering and announced through LightUpdated.
                if (context.IsResolved(out meshUpdates))
                {
                    foreach (var mu in meshUpdates)
                    {
                        for (int i = 0; i < mu.Chunklets.Length; i++)
                        {
                            if (mu.Chunklets[i] != 0)
                            {
                                ChunkletCuller.AddToRenderQueue(mu.Chunk, i, RenderSource.Light);
                                this.LightUpdated(mu.Chunk, i);
                            }
                        }
                    }
                }
            }, global::Utilities.ThreadPool.Priority.High, null);
        }

        /// <summary>
        /// Runs a full recalculation synchronously on the caller's thread. It raises LightUpdated
        /// for every chunklet, changed or not.
        /// </summary>
        public void UpdateStaticLight()
        {
            var requestId = Interlocked.Increment(ref _requestId);
            UpdateStaticLightInternal(requestId, Vector2i.Zero);

            for (int i = 0; i < _chunk.Chunklets.Length; i++)
                LightUpdated(_chunk, i);
        }

        private bool UpdateStaticLightInternal(long requestId, Vector2i point)
        {
            // A request superseded before it starts returns false so that callers treat it as
            // unchanged.
            var requestIsValid = requestId == Interlocked.Read(ref _requestId);
            if (!requestIsValid)
                return false;

            bool changedLight;
            if (!IsCpp)
            {
                // The managed path clears queues, light, air flags and chunklet flags before every
                // run. The native path does not use these buffers here.
                ResetLightBuffers();
                changedLight = CalculateLight(requestId, point);
            }
            else
            {
                changedLight = CalculateLightCPP(point);      
            }

            return changedLight;
        }

        private void ResetLightBuffers()
        {
            if (!IsCpp)
            {
                for (byte level = 0; level < _updatesSky.Length; level++)
                {
                    ClearQueue(_updatesSky[level]);
                    ClearQueue(_updatesBlock[level]);
                }

                for (int i = 0; i < _tempLights.Length; i++)
                {
                    _tempLights[i].Reset();
                    _isAirs[i] = 0;
                }

                for (int i = 0; i < _chunkletsForUpdate.Length; i++)
                    _chunkletsForUpdate[i] = 0;
            }
        }

        private bool CalculateLight(long requestId, Vector2i point, bool debug = false)
        {
            var st = new Stopwatch();
            st.Start();

            var requestIsValid = requestId == Interlocked.Read(ref _requestId);
            if (!requestIsValid)
                return false;

            // Vector2i.Zero means the whole column. Any other point limits work to rows [point.y -
            // 64, point.y + 64).
            var all = point == Vector2i.Zero;

            UpdateSources(point);

            requestIsValid = requestId == Interlocked.Read(ref _requestId);
            if (!requestIsValid)
                return false;

            // Spreading always lowers the value by at least 2, so new entries land in lower
            // buckets that have not been drained yet. Draining from the top lets the brightest
            // path reach a cell first. A stale, dimmer entry only proposes values that
            // UpdateUpSkyLightData rejects.
            for (int index = _updatesSky.Length - 1; index >= 0; index--)
            {
                requestIsValid = requestId == Interlocked.Read(ref _requestId);
                if (!requestIsValid)
                    return false;

                var queue = _updatesSky[index];
                while (queue.Count > 0)
                {
                    requestIsValid = requestId == Interlocked.Read(ref _requestId);
                    if (!requestIsValid)
                        return false;

                    _counterUpdates++;

                    LightInfo info;
                    try
                    {
                        info = queue.Dequeue();
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogWarning(e.Message);
                        return false;
                    }

                    // Horizontal steps lose 4 and vertical steps lose 2, and entering a non-air
                    // cell costs 8 more. Example: 100 moving right into a solid cell becomes 100 -
                    // 4 - 8 = 88.
                    SpreadSkyLight(info.Value, info.X + 1, info.Y, 4, point, all);
                    SpreadSkyLight(info.Value, info.X - 1, info.Y, 4, point, all);
                    SpreadSkyLight(info.Value, info.X, info.Y + 1, 2, point, all);
                    SpreadSkyLight(info.Value, info.X, info.Y - 1, 2, point, all);
                }
            }

            for (int index = _updatesBlock.Length - 1; index >= 0; index--)
            {
                requestIsValid = requestId == Interlocked.Read(ref _requestId);
                if (!requestIsValid)
                    return false;

                var queue = _updatesBlock[index];
                while (queue.Count > 0)
                {
                    requestIsValid = requestId == Interlocked.Read(ref _requestId);
                    if (!requestIsValid)
                        return false;

                    _counterUpdates++;

                    LightInfo info;
                    try
                    {
                        info = queue.Dequeue();
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogWarning(e.Message);
                        return false;
                    }

                    SpreadBlockLight(info.Value, info.X + 1, info.Y, 4, point, all);
                    SpreadBlockLight(info.Value, info.X - 1, info.Y, 4, point, all);
                    SpreadBlockLight(info.Value, info.X, info.Y + 1, 2, point, all);
                    SpreadBlockLight(info.Value, info.X, info.Y - 1, 2, point, all);
                }
            }

            requestIsValid = requestId == Interlocked.Read(ref _requestId);
            if (!requestIsValid)
                return false;

            // Copying happens only after every queue is drained and the request is still current.
            // A superseded run therefore never writes partial light into the chunk.
            CopyLight(point);

            st.Stop();
            if (debug)
                UnityEngine.Debug.Log($"CalculateLight of {_chunk.WorldPos.x}: " +
                                      $"t={st.ElapsedMilliseconds}ms, get tile: {_counterGetTile}, get light: {_counterGetLight}, set light: {_counterSetLight}, updates: {_counterUpdates}");

            return true;
        }

        private byte Bool2Byte(bool v)
        {
            return (byte) (v ? 1 : 0);
        }

        private void UpdateSources(Vector2i point)
        {
            var all = point == Vector2i.Zero;
            for (int x = -32; x < _chunkSizeX + 32; x++)
            {
                for (int y = 0; y < _chunkSizeY; y++)
                {
                    // The scan covers x from -32 to 63 so that tiles in both neighbours within 32
                    // columns are seeded too.
                    if (!all && (y < point.y - 64 || y >= point.y + 64))
                        continue;

                    TileData tile = GetTileExt(x, y);
                    TileInfo tileInfo = new TileInfo();

                    var isAir = EnumHelper.IsAir(tile, ChunkletLayer.Main);
                    SetIsAir(x, y, isAir);
                    tileInfo.IsAir = Bool2Byte(isAir);
                    
                    var isAirWall = EnumHelper.IsAir(tile, ChunkletLayer.Wall);
                    tileInfo.HasWall = Bool2Byte(!isAirWall);

                    // A cell with no wall receives the maximum sky light for its world layer as a
                    // sky source.
                    if (isAirWall)
                    {
                        byte saveValue = LightController.GetMaxSkyLight(this._mainInstance.World.WorldPosToLayer(y));
                        if (!EnumHelper.IsAir(tile, ChunkletLayer.Wall))
                        {
                            saveValue = DecreaseByte(saveValue, 100);
                        }

                        // Passing 255 for block leaves the block channel unchanged.
                        SetLightDataExt(x, y, saveValue, byte.MaxValue);

                        _updatesSky[saveValue].Enqueue(new LightInfo {X = (short) x, Y = (short) y, Value = saveValue});
                    }

                    var lightSource = GetLightSource(tile);
                    tileInfo.LightSource = lightSource;
                    // Stores the snapshot that IsChangedForLight compares against on the next
                    // edit.
                    _tiles[x + 32 + y * _extChunkSizeX] = tileInfo;

                    if (lightSource > 0)
                    {
                        // Passing 255 for sky keeps the sky light just seeded. Block light is set
                        // to the emitter's level.
                        SetLightDataExt(x, y, 255, lightSource);
                        _updatesBlock[lightSource].Enqueue(new LightInfo {X = (short) x, Y = (short) y, Value = lightSource});
                    }
                }
            }
        }

        private void SpreadSkyLight(byte sourceValue, int x, int y, byte reduction, Vector2i point, bool all)
        {
            // Only the horizontal bound is checked here. The vertical range is enforced by
            // UpdateUpSkyLightData.
            if (x < -32 || x >= _chunkSizeX + 32)
                return;

            if (!all)
            {
                if (y < point.y - 64 || y >= point.y + 64)
                    return;
            }

            var value = DecreaseByte(sourceValue, reduction);
            if (!GetIsAir(x, y))
                value = DecreaseByte(value, 8);

            if (UpdateUpSkyLightData(x, y, value))
                _updatesSky[value].Enqueue(new LightInfo {X = (short) x, Y = (short) y, Value = value});
        }

        private void SpreadBlockLight(byte sourceValue, int x, int y, byte reduction, Vector2i point, bool all)
        {
            if (x < -32 || x >= _chunkSizeX + 32)
                return;

            if (!all)
            {
                if (y < point.y - 64 || y >= point.y + 64)
                    return;
            }

            var value = DecreaseByte(sourceValue, reduction);
            if (!GetIsAir(x, y))
                value = DecreaseByte(value, 8);

            if (UpdateUpBlockLightData(x, y, value))
                _updatesBlock[value].Enqueue(new LightInfo {X = (short) x, Y = (short) y, Value = value});
        }

        private void CopyLight(Vector2i point)
        {
            var all = point == Vector2i.Zero;
            if (all)
            {
                for (int x = 0; x < _chunkSizeX; x++)
                {
                    for (int y = 0; y < _chunkSizeY; y++)
                    {
                        // The chunk index uses width 32 while the buffer index is shifted by 32
                        // columns. Example: local (0, 1) reads buffer index 32 + 96 = 128.
                        var changed = _chunk.TrySetLight(x + y * _chunkSizeX, _tempLights[x + 32 + y * _extChunkSizeX]);
                        if (changed)
                            _chunkletsForUpdate[y / 32] = 1;
                    }
                }
            }
            else
            {
                for (int x = 0; x < _chunkSizeX; x++)
                {
                    for (int y = 0; y < _chunkSizeY; y++)
                    {
                        if (y < point.y - 64 || y >= point.y + 64)
                            continue;

                        var changed = _chunk.TrySetLight(x + y * _chunkSizeX, _tempLights[x + 32 + y * _extChunkSizeX]);
                        if (changed)
                            _chunkletsForUpdate[y / 32] = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Light only ever rises. It returns true, so the caller enqueues the cell, only when the
        /// value is non-zero, inside the extended area and brighter than the stored sky light.
        /// </summary>
        private bool UpdateUpSkyLightData(int x, int y, byte value)
        {
            if (x < -32 || x >= _chunkSizeX + 32 || y < 0 || y >= _chunkSizeY)
                return false;

            if (value == 0)
                return false;

            var curValue = GetLightDataExt(x, y);

            if (curValue.SkyLight >= value)
                return false;

            SetLightDataExt(x, y, value, byte.MaxValue);

            return true;
        }

        private bool UpdateUpBlockLightData(int x, int y, byte value)
        {
            if (x < -32 || x >= _chunkSizeX + 32 || y < 0 || y >= _chunkSizeY)
                return false;

            if (value == 0)
                return false;

            var curValue = GetLightDataExt(x, y);

            if (curValue.BlockLight >= value)
                return false;

            SetLightDataExt(x, y, byte.MaxValue, value);

            return true;
        }

        private LightData GetLightDataExt(int x, int y)
        {
            _counterGetLight++;
            return _tempLights[x + 32 + y * _extChunkSizeX];
        }

        private void SetLightDataExt(int x, int y, byte sky, byte block)
        {
            _counterSetLight++;
            // Update's 255 sentinel leaves the other channel as it was.
            _tempLights[x + 32 + y * _extChunkSizeX].Update(sky, block);
        }

        private bool GetIsAir(int x, int y)
        {
            // Cells outside the extended area count as non-air, so light entering them would take
            // the extra 8 loss.
            if (x < -32 || x >= _chunkSizeX + 32 || y < 0 || y >= _chunkSizeY)
                return false;
            return _isAirs[x + 32 + y * _extChunkSizeX] != 0;
        }

        private void SetIsAir(int x, int y, bool value)
        {
            _counterSetLight++;
            _isAirs[x + 32 + y * _extChunkSizeX] = (byte) (value ? 1 : 0);
        }

        private TileData GetTileExt(int x, int y)
        {
            // Positions outside the extended area, or beside a missing neighbour, read as
            // TileSet.Void. A neighbour's x is shifted by 32, so x = -5 reads column 27 of the
            // left neighbour.
            if (x < -32 || x >= _chunkSizeX + 32 || y < 0 || y >= _chunkSizeY)
                return TileSet.Void;

            _counterGetTile++;
            if (x >= 0 && x < _chunkSizeX)
                return _chunk.GetTile(x, y);
            if (x < 0)
                return _chunk.LeftNeighbor?.GetTile(x + _chunkSizeX, y) ?? TileSet.Void;
            if (x >= _chunkSizeX)
                return _chunk.RightNeighbor?.GetTile(x - _chunkSizeX, y) ?? TileSet.Void;
            
            return TileSet.Void;
        }

        private byte DecreaseByte(byte source, byte sub)
        {
            // The subtraction runs in int, so it clamps at zero instead of wrapping. Example: 3 -
            // 8 gives 0.
            if (source - sub < 0)
                return 0;

            return (byte) (source - sub);
        }

        private void ClearQueue<T>(Queue<T> queue)
        {
            try
            {
                queue.Clear();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning(e);
            }
        }

        private bool IsAir(int x, int y)
        {
            if (x < -32 || x >= _chunkSizeX + 32 || y < 0 || y >= _chunkSizeY)
                return false;

            var tile = TileSet.Void;
            if (IsInRange(x, y))
                tile = _chunk.GetTile(x, y);

            if (x < 0)
            {
                if (_chunk.LeftNeighbor == null)
                    return false;
                tile = _chunk.LeftNeighbor.GetTile(x + _chunkSizeX, y);
            }

            if (x >= _chunkSizeX)
            {
                if (_chunk.RightNeighbor == null)
                    return false;
                tile = _chunk.RightNeighbor.GetTile(x - _chunkSizeX, y);
            }

            // Air here means tile id 0 with no liquid. Outside the extended area, or beside a
            // missing neighbour, the result is false.
            return (short) tile.TileId == 0 && !tile.ContainsLiquid;
        }

        private bool IsInRange(int x, int y)
        {
            // The last row, y = 1183, is excluded from this range.
            return x >= 0 && x < _chunkSizeX && y >= 0 && y < _chunkSizeY - 1;
        }

        /// <summary>
        /// Expects chunk-local coordinates. It compares the snapshot from the last UpdateSources
        /// with the current tile on the three properties that feed the light calculation.
        /// </summary>
        private bool IsChangedForLight(int x, int y)
        {
            var info = _tiles[x + 32 + y * _extChunkSizeX];
            var tile = GetTileExt(x, y);

            var oldHasWall = info.HasWall;
            var newHasWall = this.Bool2Byte(!EnumHelper.IsAir(tile, ChunkletLayer.Wall));
            if (oldHasWall != newHasWall)
                return true;

            var oldLightSource = info.LightSource;
            var newLightSource = GetLightSource(tile);
            if (oldLightSource != newLightSource)
                return true;

            var oldIsAir = info.IsAir;
            var newIsAir = this.Bool2Byte(EnumHelper.IsAir(tile, ChunkletLayer.Main));
            if (oldIsAir != newIsAir)
                return true;

            return false;
        }

        private byte GetLightSource(TileData tile)
        {
            var main = tile.TileSettings(ChunkletLayer.Main);
            var liquid = tile.TileSettings(ChunkletLayer.Liquid);

            if (main.IsLightSource || liquid.IsLightSource)
            {
                // The brightness percentage is scaled to 0..127, and the brighter of the solid and
                // liquid layers wins. Example: BrightnessHigh 40 gives 50.8, which rounds to 51.
                var val = main.IsLightSource ? (127f * main.BrightnessHigh / 100) : 0;
                val = Mathf.Max(val, (liquid.IsLightSource ? (127f * liquid.BrightnessHigh / 100) : 0));
                return (byte) Mathf.RoundToInt(val);
            }

            return (byte) 0;
        }
    }
}
