/*
 * Names the parallax background layers; Trees is the zero value.
 */
namespace Terraria.Enums
{
    public enum ParallaxLayer
    {
        Trees,
        Rocks,
        Mountain,
        Sky,
        Underground,
        Clouds,
        Underworld,
    }
}
