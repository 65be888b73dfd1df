/*
 * Tracks which world chunklets the map should show, grouped by x column, and keeps the minimap
 * point markers. The constructor subscribes to world tile, liquid, light and minimap events and to
 * player chunklet moves and teleports. Each of these adds chunklets near the player or sets their
 * NeedToDraw flag. VisibleChunklets and MiniMapPoints expose the results, and MarkRendered sets
 * the flag for a whole column.
 */
using System.Collections.Generic;
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Client
{
    public class WorldMap
    {
        private readonly IPlayerClient _player;
        private readonly IMainInstance _mainInstance;
        /// <summary>
        /// Keyed by chunklet x only; each list holds the chunklets of that column, with one entry
        /// per position.
        /// </summary>
        private readonly Dictionary<Vector1i, List<MapData>> _visibleChunklets = new Dictionary<Vector1i, List<MapData>>();
        private readonly List<MapData> _miniMapPoints = new List<MapData>();
        
        public IReadOnlyDictionary<Vector1i, List<MapData>> VisibleChunklets => _visibleChunklets;
        public IReadOnlyCollection<MapData> MiniMapPoints => _miniMapPoints;

        public WorldMap(IPlayerClient player, IMainInstance mainInstance)
        {
            _player = player;
            _mainInstance = mainInstance;
            mainInstance.World.TileChanged += OnTileChanged;
            mainInstance.World.LiquidTileChanged += OnTileChanged;
            mainInstance.World.LightUpdated += OnLightUpdated;
            mainInstance.World.MinimapPoitUpdated += OnMinimapPointUpdated;
            _player.ChunkletPositionChanhged += OnChunkletPositionChanhged;
            _player.Teleported += CreateWorld;
        }

        public void CreateWorld()
        {
            // Adds a 3x3 block centred on the player's chunklet in steps of 32; for example, a
            // player at (64,96) adds x 32, 64 and 96 by y 64, 96 and 128, and AddChunklet's bounds
            // check drops cells off the world edge.
            for (int x = 0; x < 3; x++)
            {
                for (int y = 0; y < 3; y++)
                {
                    Vector2i chunkletPos = _player.CurrentPosChunklet - new Vector2i(32, 32) +
                                           new Vector2i(x * 32, y * 32);
                    AddChunklet(chunkletPos, true, true);
                }
            }
        }

        public void OnMinimapPointUpdated(MiniMapPointType pointType, Vector2i position, bool draw)
        {
            bool find = false;
            // Updates every existing point of this type, not only the first.
            foreach (var point in _miniMapPoints)
            {
                if (point.PointType == pointType)
                {
                    point.Position = position;
                    point.NeedToDraw = draw;
                    find = true;
                }
            }

            // A point with draw false is never created, only updated.
            if (!find && draw)
            {
                _miniMapPoints.Add(new MapData(pointType, position, true));
            }
        }

        public void AddChunklet(Vector2i chunkletPos, bool update, bool checkDistance)
        {
            // Positions outside 0..World.Size on either axis are ignored.
            if (chunkletPos.x < 0 || chunkletPos.x >= _mainInstance.World.Size.x ||
                chunkletPos.y < 0 || chunkletPos.y >= _mainInstance.World.Size.y)
            {
                return;
            }

            if (checkDistance)
            {
                Vector2i delta = _player.CurrentPosChunklet - chunkletPos;
                // Rejects anything more than one 32-step from the player's chunklet on either
                // axis.
                if (Mathf.Abs(delta.x) > 32 ||
                    Mathf.Abs(delta.y) > 32)
                {
                    return;
                }
            }
                
            _visibleChunklets.TryGetValue(new Vector1i(chunkletPos.x), out var chunklets);
            if (chunklets == null)
            {
                // New chunklets always start with NeedToDraw true.
                _visibleChunklets.Add(new Vector1i(chunkletPos.x), new List<MapData>{new MapData(chunkletPos, true)});
            }
            else
            {
                bool add = false;
                for (int i = 0; i < chunklets.Count; i++)
                {
                    if (chunklets[i].Position == chunkletPos)
                    {
                        // Existing chunklets are re-flagged only when update is true; moves pass
                        // false, so chunklets already known aren't flagged again.
                        if (update)
                        {
                            chunklets[i].NeedToDraw = true;
                        }
                        add = true;
                        break;
                    }
                }

                if (!add)
                {
                    chunklets.Add(new MapData(chunkletPos, true));
                }
            }
        }

        public void MarkRendered(Vector1i chunkPos, bool needToDraw)
        {
            _visibleChunklets.TryGetValue(new Vector1i(chunkPos.x), out var chunklets);
            if (chunklets != null)
            {
                foreach (MapData chunk in chunklets)
                {
                    // Sets the flag on every chunklet in the column, regardless of y.
                    chunk.NeedToDraw = needToDraw;
                }
            }
        }
        
        private void OnTileChanged(IChunk chunk, List<Vector2i> positions, List<TileData> arg3, List<TileData> arg4, List<ChunkletLayer> arg5)
        {
            foreach (var position in positions)
            {
                // Calls AddChunklet once per changed tile; repeated chunklets only re-flag the
                // existing entry.
                var chunkletPos = Helper.WorldToChunkletPosition(position);
                AddChunklet(chunkletPos, true, true);
            }
        }
        
        private void OnChunkletPositionChanhged(IEntity entity, Vector2i oldPos, Vector2i newPos)
        {
            var delta = newPos - oldPos;

            // Adds the row or column of three one step further in the direction of movement; for
            // example, old (64,64) and new (64,96) give delta (0,32) and add (32,128), (64,128)
            // and (96,128). When both axes change, neither branch runs.
            for (int i = -1; i <= 1; i++)
            {
                if (delta.x == 0)
                {
                    AddChunklet(new Vector2i(newPos.x + i * 32, newPos.y + delta.y), false, true);
                }
                if (delta.y == 0)
                {
                    AddChunklet(new Vector2i(newPos.x + delta.x, newPos.y + i * 32), false, true);
                }
            }
        }
        
        private void OnLightUpdated(IChunk chunk, int chunkletIndex)
        {
            // Flags the whole column at the chunk's WorldPos, whatever chunkletIndex is.
            MarkRendered(chunk.WorldPos, true);
        }
    }
}
