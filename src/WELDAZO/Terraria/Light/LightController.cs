/*
 * Holds the shared sky light level and per-layer light limits; DayNightTimeManager writes
 * SkyLight, which starts at MaxLight.
 */
using Terraria.Enums;

namespace WELDAZO.Terraria.Light
{
    public static class LightController
    {
        public const byte MaxLight = 127;

        public static byte SkyLight { get; internal set; } = MaxLight;

        public static byte GetMaxSkyLight(WorldLayer layer)
        {
            switch (layer)
            {
                case WorldLayer.Space:
                case WorldLayer.Surface:
                    return MaxLight;
                case WorldLayer.Underground:
                    // Integer halving gives 63.
                    return MaxLight / 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Only Space and Surface follow the current day/night SkyLight; deeper layers use fixed
        /// fractions of MaxLight: 42 underground, 25 in caverns, 95 in the underworld.
        /// </summary>
        public static byte GetLightForBack(WorldLayer layer)
        {
            switch (layer)
            {
                case WorldLayer.Space:
                case WorldLayer.Surface:
                    return SkyLight;
                case WorldLayer.Underground:
                    return MaxLight / 3;
                case WorldLayer.Caverns:
                    return MaxLight / 5;
                case WorldLayer.Underworld:
                    return MaxLight * 3 / 4;
                default:
                    return 0;
            }
        }
    }
}
