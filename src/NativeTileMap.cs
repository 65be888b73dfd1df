/*
 * Builds a flat array of per-tile lighting values indexed by the numeric ItemId. The static
 * constructor fills it once by reading each id's TileSettings through reflection and packing the
 * results into two bytes per entry.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Linq.Expressions;
using WELDAZO.Terraria.Tiles;
using UnityEngine;

public class NativeTileMap
{
    /// <summary>
    /// Sequential with Pack = 1, so each entry is exactly two consecutive bytes with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NativeTileSettings
    {
        public byte BrightnessHigh;
        public byte IsLightSource;
    }

    /// <summary>
    /// Length is the largest ItemId value plus one, so every id indexes directly; slots that no id
    /// uses stay zeroed.
    /// </summary>
    public static NativeTileSettings[] TileSettings;

    // This method initializes the array
    static NativeTileMap()
    {
        // получим наибольш. код тайла, чтобы определить длину массива свойств тайлов
        TileSettings = new NativeTileSettings[Enum.GetValues(typeof(ItemId)).Cast<short>().Max() + 1];

        // array of tile codes
        Array tileCodes = Enum.GetValues(typeof(ItemId));

        // populate the array TileSettings, using the data from real tile settings
        foreach (ItemId tileCode in tileCodes)
        {
            WELDAZO.Terraria.Tiles.TileSettings tileSettings = TileSettingsSet.GetTileSettings(tileCode);

            int index = ((Int16)tileCode);

            TileSettings[index].IsLightSource = PropBool2byte(tileSettings, "IsLightSource");

            // The percentage is scaled to 0..127; for example, 40 gives 127 * 40 / 100 = 50.8,
            // which rounds to 51.
            TileSettings[index].BrightnessHigh = (byte)Mathf.RoundToInt(127f * PropFloat(tileSettings, "BrightnessHigh") / 100f);
        }
    }

    private static byte PropBool2byte(WELDAZO.Terraria.Tiles.TileSettings ts, string pname)
    {
        // The named property must exist and hold a bool, or this line throws.
        bool propValue = (bool)ts.GetType().GetProperty(pname).GetValue(ts, null);
        return (byte)(propValue ? 1 : 0);
    }

    private static float PropFloat(WELDAZO.Terraria.Tiles.TileSettings ts, string pname)
    {
        float propValue = (float)ts.GetType().GetProperty(pname).GetValue(ts, null);
        return propValue;
    }
}
