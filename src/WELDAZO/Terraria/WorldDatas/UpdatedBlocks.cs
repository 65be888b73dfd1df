/*
 * Parallel lists for one chunk's changed tiles: index i in each list describes the same change, so
 * they must be appended together, as EvolvedBlocks.AddUpdatedBlock does.
 */
using System.Collections.Generic;
using Terraria.Enums;
using WELDAZO.Terraria.Tiles;
using Utilities;

namespace WELDAZO.Terraria.WorldDatas
{
    public class UpdatedBlocks
    {
        public List<Vector2i> InChunkPositions { get; } = new List<Vector2i>();

        public List<Vector2i> WorldPositions { get; } = new List<Vector2i>();

        public List<TileData> OldBlocks { get; } = new List<TileData>();

        public List<TileData> NewBlocks { get; } = new List<TileData>();

        public List<ChunkletLayer> Layers { get; } = new List<ChunkletLayer>();
    }
}
