/*
 * Names the chunklet layers; Main is zero and is UpdateBlock's default layer.
 */
namespace Terraria.Enums
{
    public enum ChunkletLayer { Main, Wall, Liquid, All }
}
