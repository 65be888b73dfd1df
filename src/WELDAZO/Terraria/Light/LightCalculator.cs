/*
 * Helpers that turn light samples into intensities and colours, forcing full light when lighting
 * is disabled.
 */
using UnityEngine;

namespace WELDAZO.Terraria.Light
{
    public static class LightCalculator
    {
        public static LightData GetLightIntensity(this LightData light)
        {
            return global::Terraria.Constants.LightIsDisabled
                ? new LightData(LightController.MaxLight, LightController.MaxLight)
                : light;
        }

        public static LightData GetLightIntensity(LightData light1, LightData light2, LightData light3, LightData light4)
        {
            // Integer average of four samples: 10, 20, 30 and 41 give 101 / 4 = 25, and four bytes
            // divided by 4 always fit a byte.
            var block = (light1.BlockLight + light2.BlockLight + light3.BlockLight + light4.BlockLight) / 4;
            var sky = (light1.SkyLight + light2.SkyLight + light3.SkyLight + light4.SkyLight) / 4;
            return new LightData((byte) block, (byte) sky).GetLightIntensity();
        }

        public static Color ToColor(LightData light, float decorScale)
        {
            // Sky light goes to red and block light to green, each scaled by MaxLight and
            // decorScale; blue and alpha stay 1.
            return new Color(light.SkyLight * decorScale / LightController.MaxLight,
                light.BlockLight * decorScale / LightController.MaxLight, 1f, 1f);
        }
    }
}
