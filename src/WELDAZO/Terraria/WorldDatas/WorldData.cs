/*
 * Holds one world's saved state in public fields: identity and seed, time values, a weather
 * window, boss spawn and trigger points with kill flags, named spawn positions, and boss and kill
 * records. Its methods guard the collections: a null spawn id gives null, a boss id is added once,
 * and kills are counted per entity id.
 */
using System.Collections.Generic;
using Terraria;
using Terraria.Enums;
using Utilities;

namespace WELDAZO.Terraria.WorldDatas
{
    public class WorldData
    {
        public int Version = Constants.DATA_VERSION;
        public int WorldId;
        public string WorldName = string.Empty;
        public long RandomSeed;
        public bool IsNew;
        public bool IsTutorial;
        public long Time;
        public Difficulty Difficulty = Difficulty.Normal;
        public long LastTimePlayed;
        public long StartWeatherEvent;
        public long StopWeatherEvent;
        public Vector2i WorldSpawnPosition;
        public Vector2i WyvernSpawnPosition;
        public Vector2i WyvernTriggerPosition;
        public Vector2i DarkSpiritSpawnPosition;
        public Vector2i DarkSpiritTriggerPosition;
        public bool WyvernKilled;
        public bool DarkSpiritKilled;
        public Dictionary<string, SpawnPositionInfo> SpawnPositions = new Dictionary<string, SpawnPositionInfo>();
        public List<Vector2i> UpdatedLiquids = new List<Vector2i>();
        public List<EntityId> BossesInWorld = new List<EntityId>();
        public Dictionary<EntityId, int> KilledEntities = new Dictionary<EntityId, int>();

        public SpawnPositionInfo GetSpawnInfo(string id)
        {
            // A null id returns null before TryGetValue, which would throw on a null key; a
            // missing id also gives null.
            return id != null && SpawnPositions.TryGetValue(id, out SpawnPositionInfo info) ? info : null;
        }

        public void AddBoss(EntityId entityId)
        {
            if (!BossesInWorld.Contains(entityId))
            {
                BossesInWorld.Add(entityId);
            }
        }

        public void RemoveBoss(EntityId entityId)
        {
            BossesInWorld.Remove(entityId);
        }

        public void AddKilledEntity(EntityId entityId)
        {
            // A new id leaves count at 0, so its first kill stores 1; a third kill stores 3.
            KilledEntities.TryGetValue(entityId, out int count);
            KilledEntities[entityId] = count + 1;
        }
    }
}
