/*
 * Keeps the set of chunklet positions in a 5×5 grid around the player's chunklet and rebuilds
 * their meshes on a background task. Each time the player enters a new chunklet, UpdateVisible
 * recomputes the grid, disables chunklets that left it and queues those that entered.
 * AddToRenderQueue deduplicates positions and starts a worker only when none is running. The
 * worker drains the queue, skips positions no longer visible, and builds meshes only for chunks
 * that are ready and still loaded. The queue, both sets and the worker flag are accessed under
 * Lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using Terraria.ThreadPool;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Utilities;
using Constants = Terraria.Constants;
using Priority = Utilities.ThreadPool.Priority;

namespace WELDAZO.Terraria.WorldDatas
{
    public static class ChunkletCuller
    {
        public const int VisibleChunks = 5;
        /// <summary>
        /// Upper bound only: near the top or bottom of the world, rows outside the height are
        /// dropped.
        /// </summary>
        public const int VisibleChunklets = VisibleChunks * VisibleChunks;

        private static readonly object Lock = new object();
        private static readonly Queue<KeyValuePair<IChunk, int>> RenderQueue = new Queue<KeyValuePair<IChunk, int>>();
        /// <summary>
        /// Mirrors the positions waiting in RenderQueue so a chunklet is not queued twice. A key is
        /// the chunk's world x and the chunklet's base y.
        /// </summary>
        private static readonly HashSet<Vector2i> Queued = new HashSet<Vector2i>();
        private static readonly HashSet<Vector2i> Visible = new HashSet<Vector2i>();
        private static IPlayerClient _player;
        private static bool _enabled;
        /// <summary>
        /// True while a ProcessRenderQueue run is scheduled or active; set and cleared only under
        /// Lock.
        /// </summary>
        private static bool _processing;

        public static void Init(IPlayerClient player)
        {
            if (_player != null)
            {
                // Detaches the previous player so only one player's movement drives visibility.
                _player.ChunkletPositionChanhged -= OnChunkletPositionChanged;
            }

            _player = player;
            _player.ChunkletPositionChanhged += OnChunkletPositionChanged;
            lock (Lock)
            {
                Visible.Clear();
                RenderQueue.Clear();
                Queued.Clear();
                _processing = false;
            }

            // Enabling forces a full pass that queues every visible chunklet.
            Enable();
        }

        public static void Enable()
        {
            _enabled = true;
            UpdateVisible(true);
        }

        public static void Disable()
        {
            // Only stops future visibility updates; work already queued still runs.
            _enabled = false;
        }

        /// <summary>
        /// Returns chunk x positions from center − 2·ChunkSizeX to center + 2·ChunkSizeX.
        /// </summary>
        public static List<Vector1i> GetChunksPositions(Vector1i center)
        {
            var positions = new List<Vector1i>(VisibleChunks);
            for (int i = -VisibleChunks / 2; i <= VisibleChunks / 2; i++)
            {
                positions.Add(new Vector1i(center.x + i * Constants.ChunkSizeX));
            }

            return positions;
        }

        public static void AddToRenderQueue(IChunk chunk, int chunkletIndex, RenderSource source)
        {
            // Handles a chunk that is not loaded (null) or a chunklet index outside the chunk.
            if (chunk == null || chunkletIndex < 0 || chunkletIndex >= chunk.Chunklets.Length)
            {
                return;
            }

            // The chunklet index times ChunkletSizeY gives its base y. This key must match the one
            // UpdateVisible builds.
            var position = new Vector2i(chunk.WorldPos.x, chunkletIndex * Constants.ChunkletSizeY);
            lock (Lock)
            {
                if (!Visible.Contains(position) || !Queued.Add(position))
                {
                    return;
                }

                RenderQueue.Enqueue(new KeyValuePair<IChunk, int>(chunk, chunkletIndex));
                // A running worker keeps looping until the queue is empty, so it will pick up this
                // item.
                if (_processing)
                {
                    return;
                }

                _processing = true;
            }

            // Scheduled after the lock is released, at low priority.
            ThreadProcessor.Instance.AddTask(ProcessRenderQueue, Priority.Low);
        }

        private static void ProcessRenderQueue()
        {
            while (true)
            {
                KeyValuePair<IChunk, int> item;
                lock (Lock)
                {
                    if (RenderQueue.Count == 0)
                    {
                        // The flag is cleared in the same locked section that sees the queue
                        // empty, so a later enqueue always starts a new worker.
                        _processing = false;
                        return;
                    }

                    item = RenderQueue.Dequeue();
                    var position = new Vector2i(item.Key.WorldPos.x, item.Value * Constants.ChunkletSizeY);
                    // Removed on dequeue, so the chunklet can be queued again while its mesh is
                    // being built.
                    Queued.Remove(position);
                    if (!Visible.Contains(position))
                    {
                        continue;
                    }
                }

                try
                {
                    // The chunk may have been unloaded or replaced since it was queued, so it is
                    // compared by reference with the world's current chunk at that x.
                    if (item.Key.IsReady && ReferenceEquals(Main.Instance.World.GetChunk(item.Key.WorldPos), item.Key))
                    {
                        MeshBuilder.CalculateChunkletMesh(item.Key, item.Value);
                    }
                }
                catch (Exception e)
                {
                    // Logging keeps the loop going. If it ended on an exception, _processing would
                    // stay true and no worker would start again.
                    Debug.LogError(e);
                }
            }
        }

        private static void OnChunkletPositionChanged(IEntity entity, Vector2i oldPosition, Vector2i newPosition)
        {
            UpdateVisible(false);
        }

        private static void UpdateVisible(bool renderAll)
        {
            if (!_enabled || _player == null)
            {
                return;
            }

            Vector2i center = _player.CurrentPosChunklet;
            var visible = new HashSet<Vector2i>();
            for (int dx = -VisibleChunks / 2; dx <= VisibleChunks / 2; dx++)
            {
                for (int dy = -VisibleChunks / 2; dy <= VisibleChunks / 2; dy++)
                {
                    // Rows outside 0..ChunkSizeY are skipped. For example, with center.y = 0, the
                    // offsets −2 and −1 fall below zero, so only three rows remain.
                    int y = center.y + dy * Constants.ChunkletSizeY;
                    if (y >= 0 && y < Constants.ChunkSizeY)
                    {
                        visible.Add(new Vector2i(center.x + dx * Constants.ChunkSizeX, y));
                    }
                }
            }

            List<Vector2i> hidden;
            List<Vector2i> shown;
            lock (Lock)
            {
                // The new set is compared with the old one before the old one is replaced. With
                // renderAll, every visible position is queued again, not just new ones.
                hidden = Visible.Where(p => !visible.Contains(p)).ToList();
                shown = renderAll ? visible.ToList() : visible.Where(p => !Visible.Contains(p)).ToList();
                Visible.Clear();
                Visible.UnionWith(visible);
            }

            IWorld world = Main.Instance.World;
            foreach (Vector2i position in hidden)
            {
                // Chunks that are not loaded are skipped by the null check.
                world.GetChunk(new Vector1i(position.x))?.Chunklets[position.y / Constants.ChunkletSizeY].Disable();
            }

            foreach (Vector2i position in shown)
            {
                // Each call takes Lock again and drops positions already queued.
                AddToRenderQueue(world.GetChunk(new Vector1i(position.x)), position.y / Constants.ChunkletSizeY,
                    RenderSource.Movement);
            }
        }
    }
}
