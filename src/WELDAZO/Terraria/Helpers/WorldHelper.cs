/*
 * Static helpers over the save folders: they choose the id, seed and name for a new world, and
 * load every saved world and player found on disk. Save directory names carry the id or player
 * name, possibly prefixed with '$', which is trimmed before use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Terraria.Entities;
using Terraria.Enums;
using WELDAZO.Terraria.Serialization;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using Utilities;

namespace WELDAZO.Terraria.Helpers
{
    public static class WorldHelper
    {
        private const long TutorialSeed = 0;

        public static void CreateRandomWorld(Action<string, int, long> onCreated, bool tutorial, string name)
        {
            // The new id is one above the highest saved id, or 1 if there is none; for example,
            // saved ids 1, 2 and 5 give 6, and gaps are not reused.
            int worldId = 1;
            foreach (int id in GetSavedWorldIds())
            {
                worldId = Math.Max(worldId, id + 1);
            }

            // Tutorial worlds all share the fixed seed 0.
            long seed = tutorial ? TutorialSeed : RandomManager.Next(1, int.MaxValue);
            string worldName = string.IsNullOrEmpty(name)
                ? Main.Instance.LocalizationController.GetRandomWorldName()
                : name;
            onCreated(worldName, worldId, seed);
        }

        public static List<WorldData> GetSavedWorlds(IMainInstance mainInstance)
        {
            var worlds = new List<WorldData>();
            foreach (int id in GetSavedWorldIds())
            {
                // A world is listed if either its main file or its .bak backup exists.
                if (File.Exists(PathHelper.FilePath(id, "world")) || File.Exists(PathHelper.FilePath(id, "world.bak")))
                {
                    worlds.Add(WorldSerializer.Deserialize(id, mainInstance));
                }
            }

            return worlds;
        }

        public static List<PlayerData> GetSavedPlayers(IMainInstance mainInstance)
        {
            var players = new List<PlayerData>();
            foreach (string directory in Directory.GetDirectories(PathHelper.PlayerDataSavePath()))
            {
                // Each directory gets fresh default data that the deserializer fills in; players
                // whose deserialization returns false are left out.
                var data = new PlayerData(EntityId.Player, PlayerData.StartHealth, PlayerData.StartHealth,
                    PlayerData.StartMana, PlayerData.StartMana);
                if (PlayerSerializer.Deserialize(Path.GetFileName(directory).TrimStart('$'), data))
                {
                    players.Add(data);
                }
            }

            return players;
        }

        private static IEnumerable<int> GetSavedWorldIds()
        {
            foreach (string directory in Directory.GetDirectories(PathHelper.WorldDataSavePath()))
            {
                // Directory names that do not parse as integers after trimming are ignored.
                if (int.TryParse(Path.GetFileName(directory).TrimStart('$'), out int id))
                {
                    yield return id;
                }
            }
        }
    }
}
