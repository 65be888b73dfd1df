/*
 * Creates and destroys world chunks on High-priority background tasks, working from the chunk
 * positions ChunkletCuller.GetChunksPositions returns for a centre x. BuildWorld creates the whole
 * set and then raises the world-built event. RebuildForPlayer destroys chunks that leave the set,
 * creates the new ones and calls back on the main thread. BuildX and DestroyX add or drop a single
 * chunk at the edges as the player moves. CreateChunks runs under a lock and recomputes sky light
 * and render queues for each new chunk and its neighbours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using Terraria.Generators;
using Terraria.ThreadPool;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using Utilities;
using Constants = Terraria.Constants;
using Priority = Utilities.ThreadPool.Priority;

namespace WELDAZO.Terraria.Generators
{
    public class WorldGenerator : IWorldGenerator
    {
        private readonly IMainInstance _mainInstance;
        private readonly object _lock = new object();

        public WorldGenerator(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
        }

        public void BuildWorld(Vector1i worldCenter)
        {
            ThreadProcessor.Instance.AddTask(() =>
            {
                CreateChunks(ChunkletCuller.GetChunksPositions(worldCenter));
                _mainInstance.World.RaiseWorldBuilded();
            }, Priority.High);
        }

        public void RebuildForPlayer(Vector1i currentWorldCenter, Vector1i newWorldCenter, Action onComplete)
        {
            // Both position lists are computed on the calling thread; only the destroy and create
            // work runs in the task.
            List<Vector1i> current = ChunkletCuller.GetChunksPositions(currentWorldCenter);
            List<Vector1i> next = ChunkletCuller.GetChunksPositions(newWorldCenter);
            ThreadProcessor.Instance.AddTask(() =>
            {
                // Chunks in both sets are kept; only positions missing from the new set are
                // destroyed.
                foreach (Vector1i position in current.Except(next))
                {
                    _mainInstance.World.DestroyChunk(position);
                }

                // CreateChunks skips positions that already have a chunk, so the overlap is not
                // rebuilt.
                CreateChunks(next);
                // onComplete may be null and is queued onto the main thread after creation ends.
                ThreadProcessor.Instance.AddTask(() => onComplete?.Invoke(), Priority.MainThread);
            }, Priority.High);
        }

        public void DestroyWorld(Vector1i worldCenter)
        {
            List<Vector1i> positions = ChunkletCuller.GetChunksPositions(worldCenter);
            ThreadProcessor.Instance.AddTask(() =>
            {
                foreach (Vector1i position in positions)
                {
                    _mainInstance.World.DestroyChunk(position);
                }
            }, Priority.High);
        }

        public void BuildX(IPlayer player, MoveDirection moveDirection)
        {
            // The new chunk lies VisibleChunks/2 chunks ahead of the player's chunk in the move
            // direction. With example values VisibleChunks 5 and ChunkSizeX 32, moving right from
            // x 64 builds x 128.
            var position = new Vector1i(player.CurrentPosChunk.x + GetSign(moveDirection) *
                (ChunkletCuller.VisibleChunks / 2) * Constants.ChunkSizeX);
            ThreadProcessor.Instance.AddTask(() => CreateChunks(new List<Vector1i> {position}), Priority.High);
        }

        public void DestroyX(IPlayer player, MoveDirection moveDirection)
        {
            // The chunk removed lies one step further out than the built one, on the opposite
            // side; with the same example values, moving right from x 64 destroys x -32.
            var position = new Vector1i(player.CurrentPosChunk.x - GetSign(moveDirection) *
                (ChunkletCuller.VisibleChunks / 2 + 1) * Constants.ChunkSizeX);
            ThreadProcessor.Instance.AddTask(() => _mainInstance.World.DestroyChunk(position), Priority.High);
        }

        private static int GetSign(MoveDirection moveDirection)
        {
            // Every direction other than Left counts as +1.
            return moveDirection == MoveDirection.Left ? -1 : 1;
        }

        private void CreateChunks(List<Vector1i> positions)
        {
            // Serialises calls, so two tasks cannot both find a position empty and create it, or
            // relight the same chunks at once.
            lock (_lock)
            {
                IWorld world = _mainInstance.World;
                var relight = new HashSet<IChunk>();
                foreach (Vector1i position in positions)
                {
                    // Existing chunks are left untouched and are not relit.
                    if (world.GetChunk(position) != null)
                    {
                        continue;
                    }

                    world.CreateChunk(position);
                    IChunk chunk = world.GetChunk(position);
                    // If CreateChunk leaves no chunk at the position, it is skipped.
                    if (chunk == null)
                    {
                        continue;
                    }

                    relight.Add(chunk);
                    // Neighbours join the set too; the HashSet makes sure a chunk bordering two
                    // new chunks is processed only once.
                    if (chunk.LeftNeighbor != null)
                    {
                        relight.Add(chunk.LeftNeighbor);
                    }

                    if (chunk.RightNeighbor != null)
                    {
                        relight.Add(chunk.RightNeighbor);
                    }
                }

                foreach (IChunk chunk in relight)
                {
                    chunk.CalculateSkyLight();
                    // Sky light is computed first, then every chunklet of the chunk is queued for
                    // rendering.
                    for (int i = 0; i < chunk.Chunklets.Length; i++)
                    {
                        ChunkletCuller.AddToRenderQueue(chunk, i, RenderSource.Generation);
                    }
                }
            }
        }
    }
}
