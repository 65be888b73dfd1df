/*
 * Keeps the loaded part of a 2D tile world as chunks 32 columns wide, keyed by their left x, and
 * answers tile, light, collision, line-of-sight and free-space queries against them, reading Void
 * wherever no chunk is loaded. Chunks arrive through CreateChunk, either pooled and deserialized
 * or passed in, have their events forwarded through this object, and leave through DestroyChunk,
 * DestroyAllChunk or a game eject. Init stores WorldData and unpauses the tick source.
 * RaiseWorldBuilded then rebuilds the liquid controller on the main thread and, while WorldBuilded
 * is false, spawns the registered players and hooks a save every 200 ticks. Block edits go through
 * UpdateBlock, which queues chunklet redraws, raises change events on the main thread and
 * recomputes static light for the touched chunks and their neighbours.
 */
namespace WELDAZO.Terraria.WorldDatas
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using global::Terraria;
    using global::Terraria.Entities;
    using global::Terraria.Enums;
    using global::Terraria.Structs;
    using global::Terraria.ThreadPool;
    using ThreadPool = global::Utilities.ThreadPool;
    using global::Utilities;
    using WELDAZO.Terraria.Client;
    using WELDAZO.Terraria.Client.Analytics;
    using WELDAZO.Terraria.Entities;
    using WELDAZO.Terraria.Helpers;
    using WELDAZO.Terraria.Light;
    using WELDAZO.Terraria.Liquids;
    using WELDAZO.Terraria.Serialization;
    using WELDAZO.Terraria.ServiceLocator;
    using WELDAZO.Terraria.Tiles;
    using UnityEngine;

    /// <summary>
    /// World state shared by the client. Chunk tile coordinates are local in x (0 to 31) but keep
    /// the world y, which grows upward: the underworld sits near y 0 and the surface near y 1056.
    /// </summary>
    public class World : IWorld
    {
        private readonly IMainInstance _mainInstance;
        /// <summary>
        /// Scratch list reused by GetNearbyEntities and returned directly, so each call clears what
        /// the previous caller received.
        /// </summary>
        private readonly List<ILivingCreature> _localEntities = new List<ILivingCreature>();
        /// <summary>
        /// Scratch list reused by GetNearbyPlayers in the same way: the returned list is only valid
        /// until the next call.
        /// </summary>
        private readonly List<ILivingCreature> _localPlayers = new List<ILivingCreature>();

        /// <summary>
        /// Loaded chunks keyed by the chunk's left world x, which is always a multiple of 32 (see
        /// WorldToChunkPosition). Creation, removal and full scans lock this dictionary. The
        /// single-key GetChunk lookups do not take the lock.
        /// </summary>
        private Dictionary<Vector1i, IChunk> _chunks = new Dictionary<Vector1i, IChunk>();
        /// <summary>
        /// Set of chunks whose static light must be recomputed, filled and emptied within one
        /// UpdateBlock call. Being a set, it drops a chunk that is added both as edited and as a
        /// neighbour.
        /// </summary>
        private HashSet<IChunk> _forUpdateLight = new HashSet<IChunk>();
        /// <summary>
        /// Created, or replaced, only inside RaiseWorldBuilded, so it is null until the first
        /// build. CreateChunk guards its use with ?. for that reason.
        /// </summary>
        private LiquidController _liquidController;
        /// <summary>
        /// Counts OnTicked calls since the last automatic save and is reset to 0 when it reaches
        /// TickToSave.
        /// </summary>
        private float _currentTick;
        private const float TickToSave = 200f;

        /// <summary>
        /// Each event starts with an empty delegate, so the forwarding methods can raise it without
        /// a null check even when nobody has subscribed.
        /// </summary>
        public event Action<Vector1i> ChunkDisposed = delegate { };

        public event Action<Vector2i, bool> ChunkletActivated = delegate { };

        public event Action<List<SpecialBlockData>> SpecialBlocksAdded = delegate { };

        public event Action StartWorldBuilded = delegate { };

        public event Action<IChunk, List<Vector2i>, List<TileData>, List<TileData>, List<ChunkletLayer>>
            TileChanged = delegate { };

        public event Action<IChunk, List<Vector2i>, List<TileData>, List<TileData>, List<ChunkletLayer>>
            LiquidTileChanged = delegate { };

        public event Action<IPlayer> PlayerAdded = delegate { };

        public event Action<Vector2i> BiomeTileChanged = delegate { };

        public event Action<IChunk, int> LightUpdated = delegate { };

        public event Action<MiniMapPointType, Vector2i, bool> MinimapPoitUpdated = delegate { };

        public event Action<IChunk, int, int, int> HeightMapChanged = delegate { };

        public event Action<IChunk> ChunkCreated = delegate { };

        public event Action OnExitWorld = delegate { };

        /// <summary>
        /// Size is always set to Constants.SmallWorld, whatever the size argument is; WorldSize
        /// keeps the argument. Subscribing to GameEjected here lets OnGameEjected tear the chunks
        /// down later. WaterHeightBase is fixed at 778.
        /// </summary>
        public World(IMainInstance mainInstance, WorldType worldType, int size)
        {
            this._mainInstance = mainInstance;
            this._mainInstance.GameEjected += this.OnGameEjected;

            this.WorldSize = size;
            this.WorldType = worldType;
            this.Size = Constants.SmallWorld;

            this.WaterHeightBase = Mathf.RoundToInt(778f);

            this.Players = new List<IPlayer>();
            this.PlayerDatas = new List<PlayerData>();
        }

        public IReadOnlyList<IChunk> Chunks
        {
            // Builds a fresh list of the current values on every read. Callers get a snapshot that
            // later chunk creation or removal does not change, but each access allocates a new
            // list.
            get { return _chunks.Values.ToList(); }
        }

        public List<IPlayer> Players { get; }

        public List<PlayerData> PlayerDatas { get; }

        public int WorldSize { get; }

        public Vector2i Size { get; }

        public int WaterHeightBase { get; }

        public WorldType WorldType { get; }

        public WorldData WorldData { get; private set; }

        public bool WorldBuilded { get; private set; }

        /// <summary>
        /// Maps a world y to a layer using fixed bands that apply only when Size is
        /// Constants.SmallWorld: 0–152 Underworld, 153–729 Caverns, 730–825 Underground, 826–1056
        /// Surface, and anything up to SmallWorld.y Space. For example, y = 800 returns
        /// Underground. A negative y fails the first four tests and still passes the last one, so
        /// it yields Space.
        /// </summary>
        public WorldLayer WorldPosToLayer(int y)
        {
            if (this.Size == Constants.SmallWorld)
            {
                if (y >= 0 && y <= 152)
                {
                    return WorldLayer.Underworld;
                }
                if (y > 152 && y <= 729)
                {
                    return WorldLayer.Caverns;
                }
                if (y > 729 && y <= 825)
                {
                    return WorldLayer.Underground;
                }
                if (y > 825 && y <= 1056)
                {
                    return WorldLayer.Surface;
                }
                if (y <= Constants.SmallWorld.y)
                {
                    return WorldLayer.Space;
                }
            }
            // This point is reached only for y above Constants.SmallWorld.y, or when Size is not
            // SmallWorld.
            Debug.LogError($"Invalid height: y = {y}");
            return WorldLayer.Undefined;
        }

        /// <summary>
        /// Returns the highest y of each band, which is the same inclusive upper bound used by
        /// WorldPosToLayer. For example, Caverns returns 729, and WorldPosToLayer(729) is Caverns.
        /// Undefined, or any Size other than SmallWorld, returns 0.
        /// </summary>
        public int LayerToTopWorldPos(WorldLayer layer)
        {
            if (this.Size == Constants.SmallWorld)
            {
                switch (layer)
                {
                    case WorldLayer.Underworld:
                        return 152;
                    case WorldLayer.Caverns:
                        return 729;
                    case WorldLayer.Underground:
                        return 825;
                    case WorldLayer.Surface:
                        return 1056;
                    case WorldLayer.Space:
                        return Constants.SmallWorld.y;
                    default:
                        break;
                }
            }
            return 0;
        }

        public void RegisterPlayer(PlayerData playerData)
        {
            // Only one PlayerData is kept: each call replaces the list. UpdateSpawnPositions then
            // gives the new id a spawn entry if WorldData is already set. If it is not, Init adds
            // the entry later.
            this.PlayerDatas.Clear();
            this.PlayerDatas.Add(playerData);
            this.UpdateSpawnPositions();
        }

        /// <summary>
        /// Collects entities whose behaviour is in the given list from the occupied chunk and its
        /// left and right neighbours, in that order. A null chunk gives an empty list. A missing
        /// neighbour is skipped. The result is the shared _localEntities buffer, so copy it before
        /// calling again.
        /// </summary>
        public IReadOnlyList<ILivingCreature> GetNearbyEntities(IChunk occupiedChunk, List<EntityBehavior> behaviors)
        {
            this._localEntities.Clear();
            if (occupiedChunk != null)
            {
                for (var i = 0; i < occupiedChunk.Entities.Count; i++)
                {
                    if (behaviors.Contains(occupiedChunk.Entities[i].Behaviour.Behavior))
                    {
                        this._localEntities.Add(occupiedChunk.Entities[i]);
                    }
                }

                if (occupiedChunk.LeftNeighbor != null)
                {
                    for (var i = 0; i < occupiedChunk.LeftNeighbor.Entities.Count; i++)
                    {
                        if (behaviors.Contains(occupiedChunk.LeftNeighbor.Entities[i].Behaviour.Behavior))
                        {
                            this._localEntities.Add(occupiedChunk.LeftNeighbor.Entities[i]);
                        }
                    }
                }

                if (occupiedChunk.RightNeighbor != null)
                {
                    for (var i = 0; i < occupiedChunk.RightNeighbor.Entities.Count; i++)
                    {
                        if (behaviors.Contains(occupiedChunk.RightNeighbor.Entities[i].Behaviour.Behavior))
                        {
                            this._localEntities.Add(occupiedChunk.RightNeighbor.Entities[i]);
                        }
                    }
                }
            }

            return this._localEntities;
        }

        /// <summary>
        /// Counts how many loaded chunks list an entity with this id, across every chunk under the
        /// dictionary lock. The result is the number of matches, not a yes/no answer, so an entity
        /// held by two chunks gives 2.
        /// </summary>
        public int ContainsEntity(EntityId entityId)
        {
            int count = 0;
            lock (this._chunks)
            {
                foreach (KeyValuePair<Vector1i, IChunk> chunk in this._chunks)
                {
                    for (int i = 0; i < chunk.Value.Entities.Count; i++)
                    {
                        if (chunk.Value.Entities[i].EntityId == entityId)
                        {
                            count++;
                        }
                    }
                }
            }

            return count;
        }
        /// <summary>
        /// Same count limited to one chunk, without taking the lock.
        /// </summary>
        public int ContainsEntity(EntityId entityId, IChunk chunk)
        {
            return chunk.Entities.Count(e => e.EntityId == entityId);
        }

        /// <summary>
        /// Gathers players from the occupied chunk and its two neighbours with no filter. Like
        /// GetNearbyEntities, it returns a shared buffer that the next call clears.
        /// </summary>
        public IReadOnlyList<ILivingCreature> GetNearbyPlayers(IChunk occupiedChunk)
        {
            this._localPlayers.Clear();
            if (occupiedChunk != null)
            {
                this._localPlayers.Clear();
                for (var i = 0; i < occupiedChunk.Players.Count; i++)
                {
                    this._localPlayers.Add(occupiedChunk.Players[i]);
                }
                if (occupiedChunk.LeftNeighbor != null)
                {
                    for (var i = 0; i < occupiedChunk.LeftNeighbor.Players.Count; i++)
                    {
                        this._localPlayers.Add(occupiedChunk.LeftNeighbor.Players[i]);
                    }
                }
                if (occupiedChunk.RightNeighbor != null)
                {
                    for (var i = 0; i < occupiedChunk.RightNeighbor.Players.Count; i++)
                    {
                        this._localPlayers.Add(occupiedChunk.RightNeighbor.Players[i]);
                    }
                }
            }
            return this._localPlayers;
        }

        /// <summary>
        /// Unhooks itself and the tick handler so that no further automatic saves run, then pauses
        /// the tick source. It disposes every chunk with no completion callback. The chunks stay in
        /// _chunks and their event subscriptions are left in place.
        /// </summary>
        private void OnGameEjected()
        {
            this._mainInstance.UnityEvents.OnTick -= this.OnTicked;
            this._mainInstance.GameEjected -= this.OnGameEjected;

            this._mainInstance.UnityEvents.Pause();

            lock (this._chunks)
            {
                foreach (KeyValuePair<Vector1i, IChunk> chunk in this._chunks)
                {
                    chunk.Value.Dispose(true, null);
                }
            }
        }

        /// <summary>
        /// Order matters here. WorldData must be set before UpdateSpawnPositions can add entries,
        /// and the tick source is unpaused only after the world time and spawn entries are in
        /// place.
        /// </summary>
        public void Init(WorldData worldData)
        {
            this.WorldData = worldData;
            this._mainInstance.UnityEvents.SetTime(worldData.Time);
            this.UpdateSpawnPositions();
            this._mainInstance.UnityEvents.Unpause();
        }

        /// <summary>
        /// Players are identified by PlayerId. Registering an id that is already present does
        /// nothing and raises no second PlayerAdded.
        /// </summary>
        public void RegisterPlayer(IPlayer player)
        {
            if (this.Players.Exists(p => p.PlayerId == player.PlayerId))
            {
                return;
            }
            this.Players.Add(player);
            this.PlayerAdded(player);
        }

        /// <summary>
        /// Removes the first player with a matching id. No event is raised for the removal.
        /// </summary>
        public void UnregisterPlayer(IPlayer player)
        {
            IPlayer item = this.Players.FirstOrDefault(pp => pp.PlayerId == player.PlayerId);
            if (item != null)
            {
                this.Players.Remove(item);
            }
        }

        /// <summary>
        /// Searches outward in diamond rings of Manhattan distance r = 0..radius. For each i, it
        /// tests offsets (i, r−i), (−i, r−i), (i, i−r) and (−i, i−r), with guards that skip the
        /// duplicates produced when i or r−i is zero. For r = 1 the order is (0,1), (0,−1), (1,0),
        /// (−1,0). It returns the first offset where CanFit succeeds.
        /// </summary>
        public Vector2i FindNearestEmptySpace(Vector2i worldPos, Vector2i bounds, int radius)
        {
            for (int r = 0; r <= radius; r++)
            {
                for (int i = 0; i <= r; i++)
                {
                    var position = worldPos + new Vector2i(i, r - i);
                    if (this.CanFit(position, bounds))
                    {
                        return position;
                    }
                    if (i != 0)
                    {
                        position = worldPos + new Vector2i(-i, r - i);
                        if (this.CanFit(position, bounds))
                        {
                            return position;
                        }
                    }
                    if (r != i)
                    {
                        position = worldPos + new Vector2i(i, i - r);
                        if (this.CanFit(position, bounds))
                        {
                            return position;
                        }
                    }
                    if (i != 0 && r != i)
                    {
                        position = worldPos + new Vector2i(-i, i - r);
                        if (this.CanFit(position, bounds))
                        {
                            return position;
                        }
                    }
                }
            }
            // When no position in range fits, the start position is returned unchanged, even
            // though the r = 0 pass has already shown that it does not fit.
            return worldPos;
        }

        /// <summary>
        /// Tests the rectangle from pos inclusive to pos + bounds exclusive. A zero or negative
        /// bound on either axis makes it fit trivially. Tiles outside the world or in unloaded
        /// chunks read as Void, which IsColliderForEntity treats as blocking.
        /// </summary>
        public bool CanFit(Vector2i pos, Vector2i bounds, bool onlyWater = false, bool afraidOfWater = false)
        {
            for (int j = pos.x; j < pos.x + bounds.x; j++)
            {
                for (int k = pos.y; k < pos.y + bounds.y; k++)
                {
                    TileData tileData = this.GetTileData(new Vector2i(j, k));
                    if (this.IsColliderForEntity(tileData, onlyWater, afraidOfWater))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A tile blocks if it is Void or a Main-layer collider. With onlyWater, any tile without
        /// water also blocks, which confines water creatures to water. With afraidOfWater, any
        /// liquid blocks.
        /// </summary>
        private bool IsColliderForEntity(TileData tile, bool onlyWater, bool afraidOfWater)
        {
            if (tile.TileId == ItemId.Void || tile.TileSettings(ChunkletLayer.Main).IsCollider)
            {
                return true;
            }
            if (onlyWater && !tile.ContainsWater())
            {
                return true;
            }
            if (afraidOfWater && tile.ContainsLiquid)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fails if any tile in the rectangle is a build collider on the given layer or holds lava.
        /// When needColliderUnder is set, each column must also rest on a collider at pos.y − 1,
        /// the row directly below the footprint.
        /// </summary>
        public bool CanBuild(Vector2i pos, Vector2i bounds, ChunkletLayer layer, bool needColliderUnder)
        {
            for (int j = pos.x; j < pos.x + bounds.x; j++)
            {
                for (int k = pos.y; k < pos.y + bounds.y; k++)
                {
                    var tile = this.GetTileData(new Vector2i(j, k));
                    if (tile.TileSettings(layer).IsColliderForBuild || tile.ContainsLava())
                    {
                        return false;
                    }
                }
                if (needColliderUnder)
                {
                    var tile = this.GetTileData(new Vector2i(j, pos.y - 1));
                    if (!tile.TileSettings(layer).IsCollider)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Cheap range rejection first, comparing squared lengths so no square root is needed.
        /// After that the test walks a Bresenham line in integer tiles and fails on the first hit.
        /// </summary>
        public bool CanSeeTarget(Vector2i position, Vector2i target, float distance)
        {
            var deltaX = target.x - position.x;
            var deltaY = target.y - position.y;
            if (new Vector2(deltaX, deltaY).sqrMagnitude > distance * distance)
            {
                return false;
            }
            int stepY;
            int stepX;
            int j;
            int fraction;
            int i2;
            var y = position.y;
            var x = position.x;
            // The start tile is never tested; only tiles after the first step are. The chunk is
            // passed by ref into CheckHit so it follows the walk into neighbouring chunks.
            IChunk chunk = this.GetChunk(position);
            if (deltaY < 0)
            {
                stepY = -1;
                deltaY = -deltaY;
            }
            else
            {
                stepY = 1;
            }
            if (deltaX < 0)
            {
                stepX = -1;
                deltaX = -deltaX;
            }
            else
            {
                stepX = 1;
            }
            // The values are doubled so the error term can be compared using integers only. The
            // branch walks along the longer axis, and the other branch handles steep lines.
            var deltaY2 = 2 * deltaY;
            var deltaX2 = 2 * deltaX;
            if (deltaX2 >= deltaY2)
            {
                i2 = fraction = deltaX;
                j = 0;
                for (; j < deltaX; j++)
                {
                    x += stepX;
                    fraction += deltaY2;
                    if (fraction > deltaX2)
                    {
                        y += stepY;
                        fraction -= deltaX2;
                        if (fraction + i2 < deltaX2)
                        {
                            if (this.CheckHit(ref chunk, new Vector2i(x, y - stepY)))
                            {
                                return false;
                            }
                        }
                        else if (fraction + i2 > deltaX2)
                        {
                            if (this.CheckHit(ref chunk, new Vector2i(x - stepX, y)))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (this.CheckHit(ref chunk, new Vector2i(x - stepX, y)))
                            {
                                return false;
                            }
                            if (this.CheckHit(ref chunk, new Vector2i(x, y - stepY)))
                            {
                                return false;
                            }
                        }
                    }
                    if (this.CheckHit(ref chunk, new Vector2i(x, y)))
                    {
                        return false;
                    }
                    // Saves this step's error so the next diagonal step can tell which corner it
                    // passed.
                    i2 = fraction;
                }
            }
            else
            {
                // Steep case: the same walk with the x and y roles swapped. The corner tests are
                // mirrored accordingly.
                i2 = fraction = deltaY;
                j = 0;
                for (; j < deltaY; j++)
                {
                    y += stepY;
                    fraction += deltaX2;
                    if (fraction > deltaY2)
                    {
                        x += stepX;
                        fraction -= deltaY2;
                        if (fraction + i2 < deltaY2)
                        {
                            if (this.CheckHit(ref chunk, new Vector2i(x - stepX, y)))
                            {
                                return false;
                            }
                        }
                        else if (fraction + i2 > deltaY2)
                        {
                            if (this.CheckHit(ref chunk, new Vector2i(x, y - stepY)))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (this.CheckHit(ref chunk, new Vector2i(x, y - stepY)))
                            {
                                return false;
                            }
                            if (this.CheckHit(ref chunk, new Vector2i(x - stepX, y)))
                            {
                                return false;
                            }
                        }
                    }
                    if (this.CheckHit(ref chunk, new Vector2i(x, y)))
                    {
                        return false;
                    }
                    i2 = fraction;
                }
            }
            return true;
        }

        /// <summary>
        /// Marches the ray origin in steps of a tenth of the direction until the rounded tile
        /// changes, then tests the new tile. It stops at the first hit, at the target's bounds, or
        /// where no chunk is loaded, since CheckHit treats a missing chunk as a hit.
        /// </summary>
        public Vector2i FindCollisionPoint(Ray ray, ILivingCreature target = null)
        {
            var ro = ray.origin;
            var rd = ray.direction * 0.1f;
            var pos = ro.ToV2i();
            IChunk chunk = this.GetChunk(pos);
            while (!this.CheckHit(ref chunk, pos, target))
            {
                while (ro.ToV2i() == pos)
                {
                    ro += rd;
                }
                pos = ro.ToV2i();
            }

            return pos;
        }

        /// <summary>
        /// Casts a Bresenham line from position + delta along direction for a length equal to the
        /// world height, Size.y, and returns the first tile hit. The debug rays are drawn for 0.05
        /// seconds in blue from position and in green from the offset start.
        /// </summary>
        public Vector2i FindCollisionPoint(Vector2i position, Vector2 delta, Vector2 direction, ILivingCreature target = null)
        {
            Debug.DrawRay(position.ToV2(), direction * 100, Color.blue, 0.05f);
            Debug.DrawRay(position.ToV2() + delta, direction * 100, Color.green, 0.05f);
            // The direction is normalized before scaling, so its own length does not matter; only
            // its angle sets the end point of the walk.
            var tempLimitPoint = (direction.normalized * Size.y).ToV2i();
            var deltaX = tempLimitPoint.x;
            var deltaY = tempLimitPoint.y;
            int i;
            float stepY;
            float stepX;
            float num;
            float num2;
            var num3 = position.y + delta.y;
            var num4 = position.x + delta.x;
            // The starting chunk comes from the undisplaced position even though the walk starts
            // at position + delta.
            IChunk chunk = this.GetChunk(position);
            if (deltaY < 0)
            {
                stepY = -1f;
                deltaY = -deltaY;
            }
            else
            {
                stepY = 1f;
            }
            if (deltaX < 0)
            {
                stepX = -1f;
                deltaX = -deltaX;
            }
            else
            {
                stepX = 1f;
            }
            var deltaY2 = 2 * deltaY;
            var deltaX2 = 2 * deltaX;
            Vector2i Pos;
            // This mirrors the walk in CanSeeTarget with float accumulators. The first tile tested
            // that blocks is returned, including corner tiles clipped on a diagonal step.
            if (deltaX2 >= deltaY2)
            {
                num2 = num = deltaX;
                for (i = 0; i < deltaX; i++)
                {
                    num4 += stepX;
                    num += deltaY2;
                    if (num > deltaX2)
                    {
                        num3 += stepY;
                        num -= deltaX2;
                        if (num + num2 < deltaX2)
                        {
                            Pos = new Vector2i(num4, num3 - stepY);
                            if (this.CheckHit(ref chunk, Pos, target))
                            {
                                return Pos;
                            }
                        }
                        else if (num + num2 > deltaX2)
                        {
                            Pos = new Vector2i(num4 - stepX, num3);
                            if (this.CheckHit(ref chunk, Pos, target))
                            {
                                return Pos;
                            }
                        }
                        else
                        {
                            Pos = new Vector2i(num4 - stepX, num3);
                            if (this.CheckHit(ref chunk, Pos, target))
                            {
                                return Pos;
                            }

                            Pos = new Vector2i(num4, num3 - stepY);
                            if (this.CheckHit(ref chunk, Pos, target))
                            {
                                return Pos;
                            }
                        }
                    }
                    Pos = new Vector2i(num4, num3);
                    if (this.CheckHit(ref chunk, Pos, target))
                    {
                        return Pos;
                    }
                    num2 = num;
                }
            }
            else
            {
                num2 = num = deltaY;
                for (i = 0; i < deltaY; i++)
                {
                    num3 += stepY;
                    num += deltaX2;
                    if (num > deltaY2)
                    {
                        num4 += stepX;
                        num -= deltaY2;
                        if (num + num2 < deltaY2)
                        {
                            Pos = new Vector2i(num4 - stepX, num3);
                            if (this.CheckHit(ref chunk, Pos, target))
                            {
                                return Pos;
                            }
                        }
                        else if (num + num2 > deltaY2)
                        {
                            Pos = new Vector2i(num4, num3 - stepY);
                            if (this.CheckHit(ref chunk, Pos, target))
                            {
                                return Pos;
                            }
                        }
                        else
                        {
                            Pos = new Vector2i(num4, num3 - stepY);
                            if (this.CheckHit(ref chunk, Pos, target))
                            {
                                return Pos;
                            }
                            Pos = new Vector2i(num4 - stepX, num3);
                            if (this.CheckHit(ref chunk, Pos, target))
                            {
                                return Pos;
                            }
                        }
                    }
                    Pos = new Vector2i(num4, num3);
                    if (this.CheckHit(ref chunk, Pos, target))
                    {
                        return Pos;
                    }
                    num2 = num;
                }
            }

            // This point is reached only if no collider, target or unloaded chunk lies along the
            // whole walk. The start position is then returned as the fallback.
            Debug.LogError($"The point was not found! Position - {position}, direction - {direction}");
            return position;
        }

        /// <summary>
        /// A hit means there is no chunk to read, the point lies inside the target's bounds, or the
        /// tile is a Main-layer collider or contains lava. The chunk follows the point by at most
        /// one neighbour per call, which is enough for walks that move one tile at a time. The ref
        /// write lets the caller's next call start from the updated chunk.
        /// </summary>
        private bool CheckHit(ref IChunk chunk, Vector2i position, ILivingCreature target = null)
        {
            if (chunk == null || (target != null && target.Bounds.Contains(position.ToV2())))
            {
                return true;
            }
            if (position.x - chunk.WorldPos.x < 0)
            {
                chunk = chunk.LeftNeighbor;
            }
            else if (position.x - chunk.WorldPos.x >= 32)
            {
                chunk = chunk.RightNeighbor;
            }
            if (chunk == null)
            {
                return true;
            }

            // Converts to chunk-local x on the parameter copy only; the caller's position is
            // unaffected.
            position.x -= chunk.WorldPos.x;
            TileData tileData = chunk.GetTile(position);
            return tileData.TileSettings(ChunkletLayer.Main).IsCollider || tileData.ContainsLava();
        }

        /// <summary>
        /// True only if every tile in the rectangle has a wall that was placed by a player, not
        /// generated. One bare or natural wall tile makes it false. An empty rectangle gives true.
        /// </summary>
        public bool BuiltWalls(Vector2i pos, Vector2i bounds)
        {
            for (int j = pos.x; j < pos.x + bounds.x; j++)
            {
                for (int k = pos.y; k < pos.y + bounds.y; k++)
                {
                    TileData tileData = this.GetTileData(new Vector2i(j, k));
                    if (tileData.WallId == ItemId.Void || !tileData.IsLayerGeneratedByPlayer(ChunkletLayer.Wall))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds a spawn entry for each stored PlayerData that lacks one, with both spawn and
        /// respawn set to the world spawn. Existing entries are never overwritten. Nothing happens
        /// before Init has set WorldData.
        /// </summary>
        private void UpdateSpawnPositions()
        {
            if (this.WorldData == null)
            {
                return;
            }

            foreach (PlayerData item in this.PlayerDatas)
            {
                if (this.WorldData.SpawnPositions.ContainsKey(item.Id))
                {
                    continue;
                }

                this.WorldData.SpawnPositions.Add(item.Id,
                    new SpawnPositionInfo
                    {
                        SpawnPosition = this.WorldData.WorldSpawnPosition,
                        RespawnPosition = this.WorldData.WorldSpawnPosition
                    });
            }
        }

        /// <summary>
        /// Runs once per tick after RaiseWorldBuilded subscribes it. With TickToSave at 200, every
        /// 200th tick triggers a background save with no completion callback.
        /// </summary>
        private void OnTicked(long tickCount)
        {
            this._currentTick++;
            if (_currentTick >= TickToSave)
            {
                this._currentTick = 0;
                this.Save(null);
            }
        }

        /// <summary>
        /// Asks every loaded chunk to save on the thread pool at High priority. The world-level
        /// work runs exactly once, inside the completion of whichever chunk save finishes last. The
        /// lock covers only the scheduling, not the saves themselves.
        /// </summary>
        private void Save(Action onComplete)
        {
            lock (this._chunks)
            {
                // With no chunks, DefaultIfEmpty supplies one save that completes immediately, and
                // desiredCount is at least 1. That way the world and player data are still written
                // and onComplete still fires.
                int desiredCount = Math.Max(1, this._chunks.Count);
                int count = 0;
                foreach (Action<Action> save in this._chunks.Values.Select(c => (Action<Action>) c.Save).DefaultIfEmpty(done => done()))
                {
                    ThreadProcessor.Instance.AddTask(() => save(() =>
                    {
                        // Completions may arrive on different threads, so the count is atomic.
                        // With 3 chunks, desiredCount is 3: the first two increments return 1 and
                        // 2 and exit, and the third returns 3 and carries on.
                        if (System.Threading.Interlocked.Increment(ref count) < desiredCount)
                        {
                            return;
                        }
                        // A living player's next spawn is their current position. A dead player's
                        // next spawn is reset to their respawn point.
                        foreach (IPlayer player in this.Players)
                        {
                            SpawnPositionInfo spawnInfo = this.WorldData.GetSpawnInfo(player.PlayerId);
                            if (player.PlayerStatsController.IsAlive)
                            {
                                spawnInfo.SpawnPosition = player.CurrentPosWorld;
                            }
                            else
                            {
                                spawnInfo.SpawnPosition = spawnInfo.RespawnPosition;
                            }
                        }
                        // IsNew is cleared before serializing, so the stored world is no longer
                        // marked as new.
                        this.WorldData.IsNew = false;
                        WorldSerializer.Serialize(this.WorldData, this._mainInstance);
                        foreach (IPlayer player in this.Players)
                        {
                            player.Save();
                        }
                        onComplete?.Invoke();
                    }), ThreadPool.Priority.High);
                }
            }
        }

        /// <summary>
        /// Replaces the stored liquid positions with the controller's current set and writes
        /// WorldData, holding the UpdatedLiquids lock throughout. It needs _liquidController, which
        /// RaiseWorldBuilded creates.
        /// </summary>
        public void UpdateWaterInWorldData()
        {
            lock (this.WorldData.UpdatedLiquids)
            {
                this.WorldData.UpdatedLiquids.Clear();
                foreach (Vector2i vector2 in this._liquidController.GetLiquids())
                {
                    this.WorldData.UpdatedLiquids.Add(vector2);
                }
                WorldSerializer.Serialize(this.WorldData, this._mainInstance);
            }
        }

        /// <summary>
        /// Pauses ticks first so no automatic save runs alongside this one. Subscribers are told
        /// via OnExitWorld, liquids are written, and then a full save runs. The callback fires only
        /// after the save completes, and the player is unregistered after the callback.
        /// </summary>
        public void ExitWorld(IPlayer player, Action onComplete)
        {
            this._mainInstance.UnityEvents.Pause();
            this.OnExitWorld();
            this.UpdateWaterInWorldData();
            this.Save(() =>
            {
                onComplete?.Invoke();
                if (player != null)
                {
                    this.UnregisterPlayer(player);
                }
            });
        }

        /// <summary>
        /// Looks up a chunk by its left x. It returns null when no chunk with that key is loaded,
        /// and the key must already be a multiple of 32.
        /// </summary>
        public IChunk GetChunk(Vector1i posX)
        {
            IChunk chunk;
            this._chunks.TryGetValue(posX, out chunk);
            return chunk;
        }

        /// <summary>
        /// Same lookup, after snapping a world position to its chunk key. For example, x = 70 finds
        /// the chunk keyed 64.
        /// </summary>
        public IChunk GetChunk(Vector2i worldPos)
        {
            IChunk chunk;
            this._chunks.TryGetValue(this.WorldToChunkPosition(worldPos), out chunk);
            return chunk;
        }

        /// <summary>
        /// Ignores positions already loaded, and positions whose 32-wide span would leave the
        /// world: x must lie in 0..Size.x − 32. On success it takes a pooled chunk, initialises it
        /// at posX, fills it from storage and registers it through the other overload. The nested
        /// lock is on the same object and re-enters.
        /// </summary>
        public void CreateChunk(Vector1i posX)
        {
            lock (this._chunks)
            {
                if (this._chunks.ContainsKey(posX))
                {
                    return;
                }
                if (posX.x < 0 || posX.x > this._mainInstance.World.Size.x - 32)
                {
                    return;
                }

                Chunk chunk = this._mainInstance.PoolManager.GetChunk();
                chunk.Init(posX);

                // On a failed read, the chunk is not registered and only an error is logged.
                if (ChunkSerializer.Deserialize(chunk, this._mainInstance))
                {
                    this.CreateChunk(chunk);
                }
                else
                {
                    Debug.LogError("Error while deserialize chunk");
                }
            }
        }

        /// <summary>
        /// Registers a ready chunk once per key. Five events are forwarded by handlers removed in
        /// the Dispose callbacks of DestroyChunk and DestroyAllChunk, while ChunkDisposed unhooks
        /// itself in OnChunkDisposed.
        /// </summary>
        public void CreateChunk(IChunk chunk)
        {
            lock (this._chunks)
            {
                if (this._chunks.ContainsKey(chunk.WorldPos))
                {
                    return;
                }
                chunk.ChunkDisposed += this.OnChunkDisposed;
                chunk.ChunkletActivated += this.OnChunkletActivated;
                chunk.SpecialBlocksAdded += this.OnSpecialBlocksAdded;
                chunk.BiomeTileChanged += this.OnBiomeTileChanged;
                chunk.LightUpdated += this.OnLightUpdated;
                chunk.HeightMapChanged += this.OnHeightMapChanged;

                // The chunk is added to the dictionary before CheckNeighbors so the neighbour
                // lookup can already see it. Entities load afterwards, and ChunkCreated is raised
                // only once the chunk is wired up.
                this._chunks.Add(chunk.WorldPos, chunk);
                chunk.CheckNeighbors();
                chunk.LoadEntities();
                this.ChunkCreated(chunk);

                // Before the first RaiseWorldBuilded there is no controller. Chunks created then
                // are picked up by the rebuild loop in RaiseWorldBuilded instead.
                this._liquidController?.Notify(chunk);
            }
        }

        private void OnSpecialBlocksAdded(List<SpecialBlockData> specialBlockDatas)
        {
            this.SpecialBlocksAdded(specialBlockDatas);
        }

        /// <summary>
        /// Relays a minimap point change to subscribers; no world state is modified.
        /// </summary>
        public void UpdatePoint(MiniMapPointType pointType, Vector2i worldPos, bool draw)
        {
            this.MinimapPoitUpdated(pointType, worldPos, draw);
        }

        private void OnBiomeTileChanged(Vector2i chunkletPos)
        {
            this.BiomeTileChanged(chunkletPos);
        }

        /// <summary>
        /// Unhooks only this handler. The other chunk events are removed by the Dispose callbacks
        /// in DestroyChunk and DestroyAllChunk.
        /// </summary>
        private void OnChunkDisposed(IChunk chunk)
        {
            chunk.ChunkDisposed -= this.OnChunkDisposed;
            this.ChunkDisposed(chunk.WorldPos);
        }

        /// <summary>
        /// The first task always runs on the main thread. It discards any previous liquid
        /// controller, builds a new one and notifies it of every loaded chunk. The chunk list is
        /// copied under the lock so that the notifications themselves run without holding it.
        /// </summary>
        public void RaiseWorldBuilded()
        {
            ThreadProcessor.Instance.AddTask(() =>
            {
                this._liquidController?.Clear();
                this._liquidController = new LiquidController(this._mainInstance);
                this._liquidController.Notify();

                List<IChunk> chunks;
                lock (this._chunks)
                {
                    chunks = this._chunks.Values.ToList();
                }
                foreach (IChunk chunk in chunks)
                {
                    this._liquidController.Notify(chunk);
                }

            }, ThreadPool.Priority.MainThread);

            // Player setup is queued only while WorldBuilded is false. WorldBuilded becomes true
            // at the end of the task, and DestroyAllChunk sets it back to false.
            if (!this.WorldBuilded)
            {
                ThreadProcessor.Instance.AddTask(() =>
                {
                    // Removing before adding keeps exactly one OnTicked subscription even if this
                    // block runs more than once.
                    this._mainInstance.UnityEvents.OnTick -= this.OnTicked;
                    this._mainInstance.UnityEvents.OnTick += this.OnTicked;
                    foreach (var playerData in this.PlayerDatas)
                    {
                        if (this._mainInstance.PoolManager.GetEntity(EntityId.Player) is IPlayerClient player)
                        {
                            // Every stored PlayerData is expected to have a spawn entry by now,
                            // added by Init or RegisterPlayer(PlayerData), so a missing one
                            // throws.
                            var spawn = this.WorldData.GetSpawnInfo(playerData.Id);
                            if (spawn == null)
                            {
                                throw new Exception("Этого не может быть!");
                            }

                            playerData.Position = spawn.SpawnPosition.ToV2();
                            // A stored y of zero means no usable height. The player is then placed
                            // 3 tiles above the chunk's height at that column. For example, spawn
                            // (70, 0) uses chunk 64, column 6, and y = height + 3.
                            if (Math.Abs(playerData.Position.y) < float.Epsilon)
                            {
                                var chunk = this.GetChunk(spawn.SpawnPosition.WorldToChunkPosition());
                                playerData.Position = new Vector2(playerData.Position.x, chunk.GetHeight(spawn.SpawnPosition.x - spawn.SpawnPosition.WorldToChunkPosition().x) + 3);
                            }

                            if (player != null)
                            {
                                this.RegisterPlayer(player);
                                player.Create(playerData);
                                player.Spawn(playerData.Position.ToV2i(), false);
                            }
                        }
                    }
                    // StartWorldBuilded and the analytics call come after every player has been
                    // spawned, and the flag is set last.
                    StartWorldBuilded();
                    AnalyticsManager.Instance.SendWorldCreated(this.WorldData.IsTutorial);
                    this.WorldBuilded = true;
                }, ThreadPool.Priority.MainThread);
            }
        }

        /// <summary>
        /// Removes the chunk from the dictionary at once, so lookups stop finding it even before
        /// disposal completes. The forwarded events are unhooked only in the Dispose callback.
        /// Loading-screen progress is reported on the main thread with the chunk's x.
        /// </summary>
        public void DestroyChunk(Vector1i posX)
        {
            lock (this._chunks)
            {
                IChunk chunk = this.GetChunk(posX);
                if (!ReferenceEquals(chunk, null))
                {
                    this._chunks.Remove(posX);
                    chunk.Dispose(true, () =>
                    {
                        chunk.BiomeTileChanged -= this.OnBiomeTileChanged;
                        chunk.ChunkletActivated -= this.OnChunkletActivated;
                        chunk.SpecialBlocksAdded -= this.OnSpecialBlocksAdded;
                        chunk.LightUpdated -= this.OnLightUpdated;
                        chunk.HeightMapChanged -= this.OnHeightMapChanged;
                    });
                    ThreadProcessor.Instance.AddTask(() =>
                    {
                        this._mainInstance.LoadingScreen.UpdateProgress(LoadingScreenType.DestroyChunk,
                            new Vector2i(posX.x, 0), string.Empty);
                    }, ThreadPool.Priority.MainThread);
                }
            }
        }

        /// <summary>
        /// Disposes every loaded chunk from a snapshot of the dictionary and reports progress for
        /// each one. Then it clears the dictionary and resets WorldBuilded, so the next
        /// RaiseWorldBuilded spawns players again.
        /// </summary>
        public void DestroyAllChunk()
        {
            lock (this._chunks)
            {
                List<KeyValuePair<Vector1i, IChunk>> chunks = this._chunks.ToList();

                foreach (KeyValuePair<Vector1i, IChunk> chunk in chunks)
                {
                    chunk.Value.Dispose(true, () =>
                    {
                        chunk.Value.BiomeTileChanged -= this.OnBiomeTileChanged;
                        chunk.Value.ChunkletActivated -= this.OnChunkletActivated;
                        chunk.Value.SpecialBlocksAdded -= this.OnSpecialBlocksAdded;
                        chunk.Value.LightUpdated -= this.OnLightUpdated;
                        chunk.Value.HeightMapChanged -= this.OnHeightMapChanged;
                    });
                    ThreadProcessor.Instance.AddTask(() =>
                    {
                        this._mainInstance.LoadingScreen.UpdateProgress(LoadingScreenType.DestroyChunk,
                            new Vector2i(chunk.Key.x, 0), string.Empty);
                    }, ThreadPool.Priority.MainThread);
                }
                this._chunks.Clear();
            }
            this.WorldBuilded = false;
        }

        /// <summary>
        /// True for chunk-local coordinates inside the 32 × 1184 tile grid of one chunk.
        /// </summary>
        public bool IsInChunkRange(int x, int y)
        {
            return x >= 0 && y >= 0 && x < 32 && y < 1184;
        }

        /// <summary>
        /// Only activations report progress to the loading screen. Deactivations are just forwarded
        /// to subscribers.
        /// </summary>
        private void OnChunkletActivated(Vector2i worldPos, bool active)
        {
            if (active)
            {
                ServiceLocator.Main.Instance.LoadingScreen.UpdateProgress(LoadingScreenType.RenderChunklet, worldPos, string.Empty);
            }
            this.ChunkletActivated(worldPos, active);
        }

        private void OnLightUpdated(IChunk chunk, int chunkletIndex)
        {
            this.LightUpdated(chunk, chunkletIndex);
        }

        private void OnHeightMapChanged(IChunk chunk, int x, int oldY, int newY)
        {
            this.HeightMapChanged(chunk, x, oldY, newY);
        }

        /// <summary>
        /// Counts Peaceful entities when critters is true and Hostile ones otherwise across all
        /// loaded chunks. Other behaviours are never counted. Chunks is read through the main
        /// instance and yields a snapshot copy.
        /// </summary>
        public int GetTotalEntities(bool critters)
        {
            var total = 0;
            foreach (var chunk in this._mainInstance.World.Chunks)
            {
                total += critters
                    ? chunk.Entities.Count(e => e.Behaviour.Behavior == EntityBehavior.Peaceful)
                    : chunk.Entities.Count(e => e.Behaviour.Behavior == EntityBehavior.Hostile);
            }

            return total;
        }

        /// <summary>
        /// Destroys every non-Void Main-layer collider inside the entity's integer bounds, anchored
        /// at spawnPosition as the lower-left corner, so the entity can appear there.
        /// </summary>
        public void ClearSpawnPosition(Entity entity, Vector2i spawnPosition)
        {
            for (var i = 0; i < entity.BoundsSizeInt.x; i++)
            {
                for (var j = 0; j < entity.BoundsSizeInt.y; j++)
                {
                    var pos = spawnPosition + new Vector2i(i, j);
                    var tile = this.GetTileData(pos);
                    if (tile.TileId != ItemId.Void && tile.TileSettings(ChunkletLayer.Main).IsCollider)
                    {
                        this._mainInstance.BuildManager.Destroy(null, true, pos, true, true, ChunkletLayer.Main);
                    }
                }
            }
        }

        /// <summary>
        /// Snaps x down to the chunk's left edge. Floor rather than truncation keeps negative x
        /// correct: x = 70 gives 64, while x = −1 gives −32 rather than 0.
        /// </summary>
        public Vector1i WorldToChunkPosition(Vector2i worldsPos)
        {
            var xInChunk = MathHelper.Floor(worldsPos.x / 32f) * 32;
            return new Vector1i(xInChunk);
        }

        /// <summary>
        /// Splits a world position into chunk key and chunk-local position. Only x is made local; y
        /// is kept. For example, (70, 500) gives chunk 64 and in-chunk position (6, 500).
        /// </summary>
        public WorldPositionInfo GetWorldPositionInfo(Vector2i position)
        {
            var chunkPos = this.WorldToChunkPosition(position);

            return new WorldPositionInfo
            {
                WorldPos = position,
                ChunkPos = chunkPos,
                InChunkPos = new Vector2i(position.x - chunkPos.x, position.y),
            };
        }

        /// <summary>
        /// Returns a default value, with a null Chunk, for positions outside the world rectangle or
        /// in chunks that are not loaded. Callers must check Chunk before using it.
        /// </summary>
        public TileDataPosition GetTileDataPosition(Vector2i worldPosition)
        {
            if (worldPosition.x < 0 || worldPosition.y < 0 || worldPosition.x >= this._mainInstance.World.Size.x ||
                worldPosition.y >= this._mainInstance.World.Size.y)
            {
                return new TileDataPosition();
            }
            var worldPositionInfo = this.GetWorldPositionInfo(worldPosition);
            var chunk = this.GetChunk(worldPositionInfo.ChunkPos);
            if (chunk == null)
            {
                return new TileDataPosition();
            }
            return new TileDataPosition
            {
                WorldPos = worldPosition,
                Chunk = chunk,
                InChunkPos = worldPositionInfo.InChunkPos
            };
        }

        /// <summary>
        /// Fills an array of 2 × radius × (radiusY + 1) entries for rows worldPos.y to worldPos.y +
        /// radiusY, leaving out the centre column. In each row it stores the right tile at distance
        /// x, then the left one. For radius 2 and radiusY 1 there are 8 entries, and the left tile
        /// at distance 2 in row 1 lands at index 4 + 2 + 1 = 7.
        /// </summary>
        public TileDataPosition[] GetBlocksAroundCurrent(Vector2i worldPos, int radius = 1, int radiusY = 0)
        {
            var results = new TileDataPosition[2 * radius * (radiusY + 1)];

            for (var j = 0; j <= radiusY; j++)
            {
                for (int x = 1; x <= radius; x++)
                {
                    results[2 * radius * j + (x - 1) * 2] =
                    this.GetTileDataPosition(new Vector2i(worldPos.x + x, worldPos.y + j));
                    results[2 * radius * j + (x - 1) * 2 + 1] =
                    this.GetTileDataPosition(new Vector2i(worldPos.x - x, worldPos.y + j));
                }
            }

            return results;
        }

        /// <summary>
        /// Reads a tile by chunk-local position. A position outside the chunk vertically is Void.
        /// One step off either side is remapped into the left or right neighbour, so x = −1 reads
        /// column 31 of the left neighbour. A missing neighbour yields Void.
        /// </summary>
        public TileData GetTileData(IChunk chunk, Vector2i localPos)
        {
            if (localPos.x >= 0 && localPos.x < 32 && localPos.y >= 0 && localPos.y < 1184)
            {
                return chunk.GetTile(localPos);
            }
            if (localPos.y < 0 || localPos.y >= 1184)
            {
                return TileSet.Void;
            }

            IChunk currentChunk = chunk;
            var x = localPos.x;
            if (x < 0)
            {
                x += 32;
                currentChunk = currentChunk.LeftNeighbor;
            }
            else if (x >= 32)
            {
                x -= 32;
                currentChunk = currentChunk.RightNeighbor;
            }
            if (currentChunk == null)
            {
                return TileSet.Void;
            }

            return currentChunk.GetTile(x, localPos.y);
        }

        /// <summary>
        /// World-space read. It returns Void outside the world, in unloaded chunks, or for y
        /// outside 0..1183. Any exception thrown by the chunk read is logged with a stack trace,
        /// and Void is returned instead of the exception propagating.
        /// </summary>
        public TileData GetTileData(Vector2i worldPosition)
        {
            TileDataPosition tileDataPosition = this.GetTileDataPosition(worldPosition);
            try
            {
                if (tileDataPosition.Chunk != null && worldPosition.y >= 0 &&
                    worldPosition.y < 1184)
                {
                    return tileDataPosition.Chunk.GetTile(tileDataPosition.InChunkPos);
                }
                return TileSet.Void;
            }
            catch (Exception e)
            {
                Debug.LogWarningFormat("Caught exception in GetBlockData(): {0}\n{1}", e,
                    UnityEngine.StackTraceUtility.ExtractStackTrace());
                return TileSet.Void;
            }
        }

        /// <summary>
        /// Light counterpart of GetTileData, with the same bounds and exception handling. It
        /// returns LightData.Undefined instead of Void.
        /// </summary>
        public LightData GetLightData(Vector2i worldPosition)
        {
            TileDataPosition tileDataPosition = this.GetTileDataPosition(worldPosition);
            try
            {
                if (tileDataPosition.Chunk != null && worldPosition.y >= 0 &&
                    worldPosition.y < 1184)
                {
                    return tileDataPosition.Chunk.GetLight(tileDataPosition.InChunkPos);
                }
                return LightData.Undefined;
            }
            catch (Exception e)
            {
                Debug.LogWarningFormat("Caught exception in GetBlockData(): {0}\n{1}", e,
                    UnityEngine.StackTraceUtility.ExtractStackTrace());
                return LightData.Undefined;
            }
        }

        /// <summary>
        /// Marshals the TileChanged event onto the main thread. Subscribers run later and receive
        /// the same list instances that were passed in.
        /// </summary>
        public void RiseTileChanged(IChunk chunk, List<Vector2i> worldBlockPos, List<TileData> oldData,
            List<TileData> newData, List<ChunkletLayer> layers)
        {
            ThreadProcessor.Instance.AddTask(() =>
            {
                this.TileChanged(chunk, worldBlockPos, oldData, newData, layers);
            }, ThreadPool.Priority.MainThread);
        }

        /// <summary>
        /// Same as RiseTileChanged, but for LiquidTileChanged.
        /// </summary>
        public void RiseLiquidTileChanged(IChunk chunk, List<Vector2i> worldBlockPos, List<TileData> oldData,
            List<TileData> newData, List<ChunkletLayer> layers)
        {
            ThreadProcessor.Instance.AddTask(() =>
            {
                this.LiquidTileChanged(chunk, worldBlockPos, oldData, newData, layers);
            }, ThreadPool.Priority.MainThread);
        }

        /// <summary>
        /// Reads the old tile before writing the new one so the change record carries both. The
        /// single edit is then routed through the batch overload to get the render, event and
        /// lighting steps.
        /// </summary>
        public bool UpdateBlock(Vector2i worldPos, TileData tileData, ChunkletLayer layer,
            bool raiseSolidChanged, bool raiseWaterChanged, bool updateRender)
        {
            var evolvedBlocks = new EvolvedBlocks();
            WorldPositionInfo worldPositionInfo = this.GetWorldPositionInfo(worldPos);
            IChunk chunk = this.GetChunk(worldPositionInfo.ChunkPos);
            TileData oldTileData = this.GetTileData(worldPositionInfo.WorldPos);

            chunk.SetTile(worldPositionInfo.InChunkPos, tileData, layer, true);
            evolvedBlocks.AddUpdatedBlock(chunk, worldPositionInfo.WorldPos, oldTileData, tileData, layer);
            
            return this.UpdateBlock(evolvedBlocks,raiseSolidChanged, raiseWaterChanged, updateRender);
        }

        /// <summary>
        /// A null, unsuccessful or chunk-less batch returns false and changes nothing. Chunks with
        /// no block list, or no longer loaded, are skipped.
        /// </summary>
        public bool UpdateBlock(EvolvedBlocks origin, bool raiseSolidChanged, bool raiseWaterChanged, bool updateRender)
        {
            if (origin == null || !origin.Success || origin.Chunks == null)
            {
                return false;
            }
            // Ends up holding the world position of the last block processed across all chunks.
            // Every static-light update in this batch receives that value, and it stays Zero when
            // no blocks were processed.
            Vector2i lightPosition = Vector2i.Zero;
            foreach (IChunk chunk in origin.Chunks)
            {
                if (!origin.Blocks.TryGetValue(chunk.WorldPos.x, out UpdatedBlocks updatedBlocks))
                {
                    continue;
                }
                IChunk targetChunk = this.GetChunk(chunk.WorldPos);
                if (targetChunk == null)
                {
                    continue;
                }
                for (int j = 0; j < updatedBlocks.InChunkPositions.Count; j++)
                {
                    lightPosition = updatedBlocks.WorldPositions[j];
                    if (updateRender)
                    {
                        this.AddRenderChunlets(updatedBlocks.InChunkPositions[j].x, updatedBlocks.InChunkPositions[j].y, chunk);
                    }
                }

                if (raiseSolidChanged)
                {
                    // The tile event is given the currently loaded chunk instance, while the
                    // liquid event below gets the chunk recorded in the batch.
                    this.RiseTileChanged(targetChunk, updatedBlocks.WorldPositions, updatedBlocks.OldBlocks, updatedBlocks.NewBlocks, updatedBlocks.Layers);
                }
                
                if (raiseWaterChanged)
                {
                    this.RiseLiquidTileChanged(chunk, updatedBlocks.WorldPositions, updatedBlocks.OldBlocks, updatedBlocks.NewBlocks, updatedBlocks.Layers);
                }

                // Neighbours are included because light from an edited edge can spill across chunk
                // borders.
                this._forUpdateLight.Add(chunk);
                if (chunk.LeftNeighbor != null)
                {
                    this._forUpdateLight.Add(chunk.LeftNeighbor);
                }
                if (chunk.RightNeighbor != null)
                {
                    this._forUpdateLight.Add(chunk.RightNeighbor);
                }
            }

            // One shared context spans every chunk to be relit, so each chunk's update can see its
            // neighbours. The set is cleared afterwards for the next call.
            var lightContext = new LightContext();
            lightContext.AddChunks(this._forUpdateLight);

            foreach (IChunk chunk in this._forUpdateLight)
            {
                chunk.UpdateStaticLight(lightContext, lightPosition);
            }
            this._forUpdateLight.Clear();
            
            return true;
        }

        /// <summary>
        /// Delegates to AddRenderChunlets with the chunk-local position.
        /// </summary>
        public void UpdateRederer(Vector2i worldPos, Vector2i inChunkPos, IChunk chunk)
        {
            this.AddRenderChunlets(inChunkPos.x, inChunkPos.y, chunk);
        }

        /// <summary>
        /// Chunklets are 32 tiles tall inside a chunk. A block on a chunklet's top or bottom row
        /// also requeues the chunklet above or below it, and a block in column 0 or 31 also queues
        /// the neighbouring chunk, so edge faces redraw. For example, x = 0, y = 64 gives chunklet
        /// 2, row 0, which queues chunklets 2 and 1 of this chunk and of the left neighbour.
        /// </summary>
        public void AddRenderChunlets(int x, int y, IChunk chunk)
        {
            var chunkletY = y / 32;
            var inChunkloetY = y - chunkletY * 32;
            if (x == 0 && inChunkloetY == 0)
            {
                ChunkletCuller.AddToRenderQueue(chunk, chunkletY, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk, chunkletY - 1, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk.LeftNeighbor, chunkletY, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk.LeftNeighbor, chunkletY - 1, RenderSource.Block);
            }
            else if (x == 0 && inChunkloetY == 31)
            {
                ChunkletCuller.AddToRenderQueue(chunk, chunkletY, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk, chunkletY + 1, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk.LeftNeighbor, chunkletY, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk.LeftNeighbor, chunkletY + 1, RenderSource.Block);
            }
            else if (x == 31 && inChunkloetY == 31)
            {
                ChunkletCuller.AddToRenderQueue(chunk, chunkletY, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk, chunkletY + 1, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk.RightNeighbor, chunkletY, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk.RightNeighbor, chunkletY + 1, RenderSource.Block);
            }
            else if (x == 31 && inChunkloetY == 0)
            {
                ChunkletCuller.AddToRenderQueue(chunk, chunkletY, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk, chunkletY - 1, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk.RightNeighbor, chunkletY, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk.RightNeighbor, chunkletY - 1, RenderSource.Block);
            }
            else if (inChunkloetY == 0)
            {
                ChunkletCuller.AddToRenderQueue(chunk, chunkletY, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk, chunkletY - 1, RenderSource.Block);
            }
            else if (x == 0)
            {
                ChunkletCuller.AddToRenderQueue(chunk, chunkletY, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk.LeftNeighbor, chunkletY, RenderSource.Block);
            }
            else if (inChunkloetY == 31)
            {
                ChunkletCuller.AddToRenderQueue(chunk, chunkletY, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk, chunkletY + 1, RenderSource.Block);
            }
            else if (x == 31)
            {
                ChunkletCuller.AddToRenderQueue(chunk, chunkletY, RenderSource.Block);
                ChunkletCuller.AddToRenderQueue(chunk.RightNeighbor, chunkletY, RenderSource.Block);
            }
            else
            {
                ChunkletCuller.AddToRenderQueue(chunk, chunkletY, RenderSource.Block);
            }
        }
        
        /// <summary>
        /// Every position is editable; this never refuses a change.
        /// </summary>
        public bool CanChangeBlock(Vector2i worldPos)
        {
            return true;
        }
        
        /// <summary>
        /// Reports no custom collider anywhere and always sets treatAsCollider to false.
        /// </summary>
        public bool IsCustomCollider(Vector2i pos, out bool treatAsCollider)
        {
            treatAsCollider = false;
            return false;
        }
    }

}
