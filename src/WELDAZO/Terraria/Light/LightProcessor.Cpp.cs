/*
 * Hands the light calculation for one point to native code after linking the chunk's native data
 * to its neighbours' native data.
 */
using Utilities;
using WELDAZO.Terraria.WorldDatas;

namespace WELDAZO.Terraria.Light
{
    public partial class LightProcessor
    {
        private unsafe bool CalculateLightCPP(Vector2i point)
        {
            // Field writes and the native call happen under the global native lock as one unit.
            lock (Chunk.nativeGlobalLock)
            {
                var native = (Chunk.nChunk*) GetNativeChunk(_chunk);
                native->worldPos = _chunk.WorldPos;
                native->ln = GetNativeChunk(_chunk.LeftNeighbor);
                native->rn = GetNativeChunk(_chunk.RightNeighbor);
                return nCalculateLight(native, &point) != 0;
            }
        }

        /// <summary>
        /// Gives null for anything that is not a Chunk, null included, and creates native data on
        /// first use.
        /// </summary>
        private static unsafe void* GetNativeChunk(IChunk chunk)
        {
            if (!(chunk is Chunk nativeChunk))
                return null;

            if (nativeChunk.NChunk == null)
                nativeChunk.ChunkCreateNative();
            return nativeChunk.NChunk;
        }
    }
}
