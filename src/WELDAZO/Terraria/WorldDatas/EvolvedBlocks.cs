/*
 * Gathers tile changes by chunk: each AddUpdatedBlock call appends one change under its chunk's x
 * world position, lists the chunk in Chunks when that x is new, and sets Success.
 */
using System.Collections.Generic;
using Terraria.Enums;
using WELDAZO.Terraria.Tiles;
using Utilities;

namespace WELDAZO.Terraria.WorldDatas
{
    public class EvolvedBlocks
    {
        public bool Success { get; private set; }

        public List<IChunk> Chunks { get; } = new List<IChunk>();

        public Dictionary<int, UpdatedBlocks> Blocks { get; } = new Dictionary<int, UpdatedBlocks>();

        public void AddUpdatedBlock(IChunk chunk, Vector2i worldPos, TileData oldBlock, TileData newBlock,
            ChunkletLayer layer = ChunkletLayer.Main)
        {
            // A null chunk records nothing and leaves Success unchanged.
            if (chunk == null)
            {
                return;
            }

            // Keyed by WorldPos.x alone, so chunks sharing an x share one entry.
            if (!Blocks.TryGetValue(chunk.WorldPos.x, out UpdatedBlocks blocks))
            {
                blocks = new UpdatedBlocks();
                Blocks.Add(chunk.WorldPos.x, blocks);
                Chunks.Add(chunk);
            }

            // World (70, 5) in a chunk at x 64 is stored as (6, 5).
            blocks.InChunkPositions.Add(new Vector2i(worldPos.x - chunk.WorldPos.x, worldPos.y));
            blocks.WorldPositions.Add(worldPos);
            blocks.OldBlocks.Add(oldBlock);
            blocks.NewBlocks.Add(newBlock);
            blocks.Layers.Add(layer);
            Success = true;
        }
    }
}
