/*
 * Builds and creates the folder layout for saved game data under Main.Instance.MobileSavePath, and
 * also maps a seed to one of five fixed values. Every folder getter calls SavePath first and then
 * creates its own subfolder if it is missing, so callers can write into the returned path straight
 * away. The per-world and per-player getters nest one level deeper in the same way. WorldMapPath
 * and GetStreamingAssetsDataPath only build strings and create nothing for their final segment.
 */
using System.IO;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Utilities;

public static class PathHelper
{
    /// <summary>
    /// Returns the root save folder, creating it first when absent; every other folder getter
    /// builds on this result.
    /// </summary>
    public static string SavePath()
    {
        if (!Directory.Exists(Main.Instance.MobileSavePath))
        {
            Directory.CreateDirectory(Main.Instance.MobileSavePath);
        }

        return $"{Main.Instance.MobileSavePath}";

    }

    public static string WorldDataSavePath()
    {
        var path = $"{SavePath()}/WorldData";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return path;
    }

    /// <summary>
    /// Nested under WorldData, so one call ensures that both WorldData and the per-world folder
    /// exist.
    /// </summary>
    public static string WorldDataPath(int worldId)
    {
        var path = $"{WorldDataSavePath()}/${worldId}";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return path;
    }

    public static string PlayerDataSavePath()
    {
        var path = $"{SavePath()}/PlayerData";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return path;
    }

    public static string PlayerDataPath(string playerId)
    {
        var path = $"{PlayerDataSavePath()}/${playerId}";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return path;
    }

    public static string WorldMapSavePath()
    {
        var path = $"{SavePath()}/MapData";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return path;
    }

    public static string QuestsSavePath()
    {
        var path = $"{SavePath()}/QuestData";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return path;
    }
    
    public static string ScreenshotsSavePath()
    {
        var path = $"{SavePath()}/Screenshots";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return path;
    }

    /// <summary>
    /// Names a file directly inside MapData, keyed by player and world joined with a semicolon; no
    /// file or folder is created for this final segment.
    /// </summary>
    public static string WorldMapPath(string playerId, int worldId)
    {
        return $"{WorldMapSavePath()}/{playerId};{worldId}";
    }

    /// <summary>
    /// Appends the file name to the per-world folder, which is created if needed, so the containing
    /// folder exists before the caller writes.
    /// </summary>
    public static string FilePath(int worldId, string fileName)
    {
        var path = WorldDataPath(worldId);
        path += "/" + fileName;
        return path;
    }

    public static string GetStreamingAssetsDataPath(string fileName)
    {
        return Path.Combine(Main.Instance.StreamingAssetsPath, fileName);
    }

    /// <summary>
    /// Buckets the seed by its remainder from MathHelper.Mod(seed, 40): 0–5 give 0, 6–11 give 1,
    /// 12–19 give 2, 20–29 give 3 and 30–39 give 666. The buckets therefore hold 6, 6, 8, 10 and 10
    /// of the 40 remainders; a remainder of 27, for example, returns 3.
    /// </summary>
    public static int GetRndBasedOnSeed(long seed)
    {
        switch (MathHelper.Mod(seed, 40))
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                return 0;
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
                return 1;
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
                return 2;
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 27:
            case 28:
            case 29:
                return 3;
            case 30:
            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
            case 36:
            case 37:
            case 38:
            case 39:
                return 666;
            // Any result outside 0–39 falls back to 0, the same as the first bucket.
            default:
                return 0;
        }
    }
}
