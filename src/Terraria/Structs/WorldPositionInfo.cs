/*
 * Holds a world position with its chunk position and in-chunk position, as returned by
 * GetWorldPositionInfo.
 */
using Utilities;

namespace Terraria.Structs
{
    public struct WorldPositionInfo
    {
        public Vector2i  WorldPos;
        public Vector1i  ChunkPos;
        public Vector2i  InChunkPos;
    }
}
