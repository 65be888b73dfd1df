/*
 * Simulates water and lava flow, one step per tick while positions are pending in _active, fed by
 * Notify, tile changes and earlier steps. OnTicked queues Step on a worker thread; Step swaps out
 * the active set, runs each ProcessingAdapter over it into per-position Current/Next states, and
 * queues Apply on the main thread, which keeps the new states as _cells and writes changed cells
 * to the world. _running allows one step in flight, and Clear detaches so pending results are
 * dropped.
 */
using System;
using System.Collections.Generic;
using Terraria.Enums;
using Terraria.ThreadPool;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;
using BrickStyle = Terraria.Tiles.BrickStyle;
using Constants = Terraria.Constants;
using Priority = Utilities.ThreadPool.Priority;

namespace WELDAZO.Terraria.Liquids
{
    public class LiquidController
    {
        private const int TicksPerStep = 1;
        private static readonly Vector2i[] Neighbours = {Vector2i.Up, Vector2i.Down, Vector2i.Left, Vector2i.Right};

        private readonly IMainInstance _mainInstance;
        private readonly WorldAccessor _accessor;
        private readonly ProcessingAdapter[] _adapters = {new WaterProcessingAdapter(), new LavaProcessingAdapter()};
        private readonly object _lock = new object();
        /// <summary>
        /// Positions changed outside the simulation; Step drops their cached cells so the world is
        /// read again.
        /// </summary>
        private readonly HashSet<Vector2i> _invalidated = new HashSet<Vector2i>();
        /// <summary>
        /// Step swaps in a new set, so additions made during a step are kept.
        /// </summary>
        private HashSet<Vector2i> _active = new HashSet<Vector2i>();
        /// <summary>
        /// Next values from the last applied step, read by GetState before the world.
        /// </summary>
        private Dictionary<Vector2i, LiquidCell> _cells = new Dictionary<Vector2i, LiquidCell>();
        private bool _running;
        /// <summary>
        /// Set by Clear and never reset; blocks new steps and makes Apply discard results.
        /// </summary>
        private bool _cleared;

        public LiquidController(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
            _accessor = new WorldAccessor(mainInstance);
            _mainInstance.UnityEvents.OnTick += OnTicked;
            _mainInstance.World.TileChanged += OnTileChanged;
            _mainInstance.GameEjected += Clear;
        }

        public void Notify()
        {
            List<Vector2i> liquids = _mainInstance.World.WorldData.UpdatedLiquids;
            lock (liquids)
            {
                lock (_lock)
                {
                    _active.UnionWith(liquids);
                }
            }
        }

        /// <summary>
        /// Activates each liquid cell CanFlow accepts; x is offset by the chunk's WorldPos.x while
        /// y is used unchanged as the world y.
        /// </summary>
        public void Notify(IChunk chunk)
        {
            var positions = new List<Vector2i>();
            for (int y = 0; y < Constants.ChunkSizeY; y++)
            {
                for (int x = 0; x < Constants.ChunkSizeX; x++)
                {
                    if (CanFlow(chunk, x, y))
                    {
                        positions.Add(new Vector2i(chunk.WorldPos.x + x, y));
                    }
                }
            }

            lock (_lock)
            {
                _active.UnionWith(positions);
            }
        }

        /// <summary>
        /// Unsubscribes and marks the controller cleared; a step already queued still runs, but its
        /// Apply writes nothing.
        /// </summary>
        public void Clear()
        {
            _mainInstance.UnityEvents.OnTick -= OnTicked;
            _mainInstance.World.TileChanged -= OnTileChanged;
            _mainInstance.GameEjected -= Clear;
            lock (_lock)
            {
                _cleared = true;
                _active.Clear();
                _invalidated.Clear();
            }
        }

        public IEnumerable<Vector2i> GetLiquids()
        {
            List<Vector2i> active;
            lock (_lock)
            {
                active = new List<Vector2i>(_active);
            }

            return active.FindAll(p => _mainInstance.World.GetTileData(p).ContainsLiquid);
        }

        /// <summary>
        /// Cheap test for whether a liquid cell could change; edge columns always pass because
        /// their side neighbour lies in another chunk, so only interior cells inspect neighbours.
        /// </summary>
        private static bool CanFlow(IChunk chunk, int x, int y)
        {
            TileData tile = chunk.GetTile(x, y);
            if (!tile.ContainsLiquid)
            {
                return false;
            }

            if (x == 0 || x == Constants.ChunkSizeX - 1)
            {
                return true;
            }

            foreach (Vector2i direction in Neighbours)
            {
                int ny = y + direction.y;
                if (ny < 0 || ny >= Constants.ChunkSizeY)
                {
                    continue;
                }

                TileData neighbour = chunk.GetTile(x + direction.x, ny);
                // A neighbour holding the other liquid type counts from any direction.
                if (neighbour.ContainsLiquid && neighbour.LiquidType != tile.LiquidType)
                {
                    return true;
                }

                // Beyond this point the positive-y neighbour and ground neighbours are ignored.
                if (direction.y > 0 || IsGround(neighbour))
                {
                    continue;
                }

                // An empty neighbour counts; a liquid one at negative y counts while under
                // MaxDepth; a side one counts when depths differ by more than 1, so 3 and 4 stay
                // idle but 3 and 5 do not.
                if (!neighbour.ContainsLiquid || (direction.y < 0
                        ? neighbour.Depth < LiquidConstants.MaxDepth
                        : Math.Abs(neighbour.Depth - tile.Depth) > 1))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only non-air, full-brick tiles colliding on the main layer block flow; other brick
        /// styles don't.
        /// </summary>
        private static bool IsGround(TileData tile)
        {
            return tile.TileId != ItemId.Air && tile.BrickStyle == BrickStyle.Full &&
                   tile.TileSettings(ChunkletLayer.Main).IsCollider;
        }

        /// <summary>
        /// Changed positions are invalidated and, with their four neighbours, activated so the next
        /// step rereads them.
        /// </summary>
        private void OnTileChanged(IChunk chunk, List<Vector2i> positions, List<TileData> oldData,
            List<TileData> newData, List<ChunkletLayer> layers)
        {
            lock (_lock)
            {
                foreach (Vector2i position in positions)
                {
                    _invalidated.Add(position);
                    _active.Add(position);
                    foreach (Vector2i direction in Neighbours)
                    {
                        _active.Add(position + direction);
                    }
                }
            }
        }

        private void OnTicked(long tick)
        {
            if (tick % TicksPerStep != 0)
            {
                return;
            }

            lock (_lock)
            {
                if (_running || _cleared || _active.Count == 0)
                {
                    return;
                }

                // Set under the same lock as the check, so two ticks cannot both queue a step.
                _running = true;
            }

            ThreadProcessor.Instance.AddTask(Step, Priority.Low);
        }

        private void Step()
        {
            try
            {
                HashSet<Vector2i> active;
                lock (_lock)
                {
                    active = _active;
                    _active = new HashSet<Vector2i>();
                    foreach (Vector2i position in _invalidated)
                    {
                        _cells.Remove(position);
                    }

                    _invalidated.Clear();
                }

                // Shared by both adapters, so lava sees the Next values water already wrote.
                var states = new Dictionary<Vector2i, LiquidCellState>();
                foreach (ProcessingAdapter adapter in _adapters)
                {
                    foreach (Vector2i position in active)
                    {
                        Process(adapter, position, states);
                    }
                }

                var changed = new List<LiquidCell>();
                var nextActive = new HashSet<Vector2i>();
                foreach (KeyValuePair<Vector2i, LiquidCellState> pair in states)
                {
                    // Unchanged cells are dropped; changed ones are written back and stay active
                    // with their neighbours, so a step without changes leaves nothing of its own
                    // active.
                    if (pair.Value.Next.Equals(pair.Value.Current))
                    {
                        continue;
                    }

                    changed.Add(pair.Value.Next);
                    nextActive.Add(pair.Key);
                    foreach (Vector2i direction in Neighbours)
                    {
                        nextActive.Add(pair.Key + direction);
                    }
                }

                // The next cache keeps only active positions that had a state here; the rest are
                // read from the world again.
                var cells = new Dictionary<Vector2i, LiquidCell>();
                foreach (Vector2i position in nextActive)
                {
                    if (states.TryGetValue(position, out LiquidCellState state))
                    {
                        cells.Add(position, state.Next);
                    }
                }

                ThreadProcessor.Instance.AddTask(() => Apply(changed, nextActive, cells), Priority.MainThread);
            }
            catch
            {
                // Apply will never run to reset _running, so it is reset here.
                lock (_lock)
                {
                    _running = false;
                }

                throw;
            }
        }

        /// <summary>
        /// Main-thread half: installs the cache and active positions, writes changed cells through
        /// the accessor, then pushes collected block changes to the world.
        /// </summary>
        private void Apply(List<LiquidCell> changed, HashSet<Vector2i> nextActive, Dictionary<Vector2i, LiquidCell> cells)
        {
            try
            {
                lock (_lock)
                {
                    if (_cleared)
                    {
                        return;
                    }

                    _cells = cells;
                    // Union keeps positions added since Step swapped the set out.
                    _active.UnionWith(nextActive);
                }

                foreach (LiquidCell cell in changed)
                {
                    _accessor.UpdateBlock(cell);
                }

                if (_accessor.TryGetChanges(out EvolvedBlocks updates))
                {
                    _mainInstance.World.UpdateBlock(updates, false, true, true);
                }
            }
            finally
            {
                lock (_lock)
                {
                    _running = false;
                }
            }
        }

        /// <summary>
        /// Amounts are read from Current, as at step start, and changes go into Next as deltas, so
        /// liquid moved earlier in the pass alters no cell's starting amount. Checks run as
        /// obsidian, evaporation, then flow down, left, right and up, each drawing on what remains.
        /// </summary>
        private void Process(ProcessingAdapter adapter, Vector2i position, Dictionary<Vector2i, LiquidCellState> states)
        {
            LiquidCellState state = GetState(position, states);
            int amount = adapter.GetLiquidAmount(state.Current);
            if (state.Current.IsGround || amount <= 0)
            {
                return;
            }

            LiquidCellState top = GetState(position + Vector2i.Up, states);
            LiquidCellState bottom = GetState(position + Vector2i.Down, states);
            LiquidCellState left = GetState(position + Vector2i.Left, states);
            LiquidCellState right = GetState(position + Vector2i.Right, states);
            if (adapter.TryTransitionToObsidian(state.Current, state.Next, top, bottom, right, left))
            {
                return;
            }

            if (adapter.CanEvaporate(state.Current, right.Current, left.Current))
            {
                // Subtracts whatever Next holds, inflow from this pass included, leaving none.
                adapter.UpdateLiquidAmount(state.Next, -adapter.GetLiquidAmount(state.Next));
                return;
            }

            int remaining = amount;
            if (CanReceive(adapter, bottom))
            {
                int below = adapter.GetLiquidAmount(bottom.Current);
                // Target is the lower cell's stable share of the pair's total minus what it holds,
                // capped at MaxSpeed and at what remains.
                remaining -= Move(adapter, state, bottom, GetStableMass(remaining + below) - below,
                    Math.Min(LiquidConstants.MaxSpeed, remaining));
            }

            if (remaining > 0 && CanReceive(adapter, left))
            {
                // A quarter of the difference from the original amount, not from what remains;
                // Move may halve it and caps it at remaining.
                remaining -= Move(adapter, state, left, (amount - adapter.GetLiquidAmount(left.Current)) / 4, remaining);
            }

            if (remaining > 0 && CanReceive(adapter, right))
            {
                remaining -= Move(adapter, state, right, (amount - adapter.GetLiquidAmount(right.Current)) / 4, remaining);
            }

            if (remaining > 0 && CanReceive(adapter, top))
            {
                int above = adapter.GetLiquidAmount(top.Current);
                // Pushes up whatever exceeds this cell's stable share as the lower of the pair.
                Move(adapter, state, top, remaining - GetStableMass(remaining + above),
                    Math.Min(LiquidConstants.MaxSpeed, remaining));
            }
        }

        /// <summary>
        /// Builds each position's state once per step: Current from _cells, else the world via the
        /// accessor, else a fixed default cell, with Next seeded from Current by TryUpdate; later
        /// requests share the same objects.
        /// </summary>
        private LiquidCellState GetState(Vector2i position, Dictionary<Vector2i, LiquidCellState> states)
        {
            if (states.TryGetValue(position, out LiquidCellState state))
            {
                return state;
            }

            if (!_cells.TryGetValue(position, out LiquidCell current))
            {
                current = _accessor.GetWaterCell(position.x, position.y) ??
                          new LiquidCell(position.x, position.y, 0, 0, true, false, BrickStyle.Full);
            }

            var next = new LiquidCell(position.x, position.y);
            next.TryUpdate(current);
            state = new LiquidCellState(current, next);
            states.Add(position, state);
            return state;
        }

        /// <summary>
        /// Refuses ground, now or in Next, and any cell whose Water + Lava differs from the amount
        /// this adapter counts.
        /// </summary>
        private static bool CanReceive(ProcessingAdapter adapter, LiquidCellState target)
        {
            LiquidCell cell = target.Current;
            return !cell.IsGround && !target.Next.IsGround &&
                   cell.Water + cell.Lava == adapter.GetLiquidAmount(cell);
        }

        /// <summary>
        /// Requests above MinFlow are halved, then clamped to 0..max, so a negative request, where
        /// the target already holds more, moves nothing.
        /// </summary>
        private static int Move(ProcessingAdapter adapter, LiquidCellState from, LiquidCellState to, int flow, int max)
        {
            if (flow > LiquidConstants.MinFlow)
            {
                flow /= 2;
            }

            flow = Mathf.Clamp(flow, 0, max);
            adapter.UpdateLiquidAmount(from.Next, -flow);
            adapter.UpdateLiquidAmount(to.Next, flow);
            return flow;
        }

        /// <summary>
        /// Share the lower of two stacked cells should hold for total t, with M = MaxMass and C =
        /// MaxCompress: up to M it takes everything; below 2M + C it holds M + C(t - M)/(M + C);
        /// beyond, (t + C) / 2. At t = M the middle formula gives M and at t = 2M + C both give M +
        /// C, so the curve is continuous.
        /// </summary>
        private static int GetStableMass(int totalMass)
        {
            if (totalMass <= LiquidConstants.MaxMass)
            {
                return LiquidConstants.MaxMass;
            }

            if (totalMass < 2 * LiquidConstants.MaxMass + LiquidConstants.MaxCompress)
            {
                return (LiquidConstants.MaxMass * LiquidConstants.MaxMass + totalMass * LiquidConstants.MaxCompress) /
                       (LiquidConstants.MaxMass + LiquidConstants.MaxCompress);
            }

            return (totalMass + LiquidConstants.MaxCompress) / 2;
        }
    }
}
