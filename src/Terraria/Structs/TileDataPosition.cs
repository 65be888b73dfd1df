/*
 * Holds a tile's world position, its chunk, and its position within that chunk.
 */
using Utilities;
using WELDAZO.Terraria.WorldDatas;

namespace Terraria.Structs
{
    public struct TileDataPosition
    {
        public Vector2i  WorldPos;
        public IChunk Chunk;
        public Vector2i  InChunkPos;
    }
}
