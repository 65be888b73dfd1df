/*
 * Rescales liquid depth between the in-memory range 0..128 and the saved byte range 0..255,
 * rounding and clamping; for example, a saved 255 loads as 128.
 */
using UnityEngine;

namespace Terraria.Tiles
{
    public static class TileDataSerializer
    {
        public static byte ConvertDepthFromSave(byte value)
        {
            return (byte)Mathf.Clamp(Mathf.RoundToInt(value * 128 / (float)255), 0, 128);
        }

        public static byte ConvertDepthToSave(byte value)
        {
            return (byte)Mathf.Clamp(Mathf.RoundToInt(value * 255 / (float)128), 0, 255);
        }
    }
}
