/*
 * Tags the work a loading screen reports on, as passed to ILoadingScreen; Any is zero.
 */
namespace Terraria.Enums
{
    public enum LoadingScreenType
    {
        Any,
        CreateChunk,
        DestroyChunk,
        RenderChunklet,
        Blocker,
        ExtractWorld,
        BuildMap,
        LoadGameComponents,
        CreateMinimapTexture,
        FillMinimapTexture,
    }
}
