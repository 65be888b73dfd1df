/*
 * Names the render sources: generation, block, light and movement; Generation is zero.
 */
namespace Terraria.Enums
{
    public enum RenderSource
    {
        Generation,
        Block,
        Light, 
        Movement
    }
}
