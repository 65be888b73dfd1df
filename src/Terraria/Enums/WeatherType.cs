/*
 * Names the weather kinds; None is zero, the default value.
 */
namespace Terraria.Enums
{
    public enum WeatherType
    {
        None,
        Rain,
        Snow,
        Sand
    }
}
