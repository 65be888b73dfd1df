/*
 * Holds spawn tables, set in the inspector, per biome in a ScriptableObject and answers lookups by
 * biome, world layer and time of day. The seven per-biome lists of each kind are flattened into
 * one cache on the first lookup. Each lookup then scans that cache linearly and returns the first
 * matching entry, or null if none matches. SpawnData lists which entity ids may spawn for a match,
 * and SpawnRateData carries a spawn rate plus caps on hostile and peaceful spawns.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Biomes;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Settings
{
    public class SpawnSettings : ScriptableObject
    {
        [Header("Biome spawn settings")]
        [SerializeField]
        private List<SpawnData> forestSpawn;
        [SerializeField]
        private List<SpawnData> jungleSpawn;
        [SerializeField]
        private List<SpawnData> desertSpawn;
        [SerializeField]
        private List<SpawnData> oceanSpawn;
        [SerializeField]
        private List<SpawnData> snowSpawn;
        [SerializeField]
        private List<SpawnData> dungeonSpawn;
        [SerializeField]
        private List<SpawnData> hellSpawn;
        
        [Header("Biome spawn rate settings")]
        [SerializeField]
        private List<SpawnRateData> forestSpawnRate;
        [SerializeField]
        private List<SpawnRateData> jungleSpawnRate;
        [SerializeField]
        private List<SpawnRateData> desertSpawnRate;
        [SerializeField]
        private List<SpawnRateData> oceanSpawnRate;
        [SerializeField]
        private List<SpawnRateData> snowSpawnRate;
        [SerializeField]
        private List<SpawnRateData> dungeonSpawnRate;
        [SerializeField]
        private List<SpawnRateData> hellSpawnRate;
        
        /// <summary>
        /// Caches filled lazily by InitSpawnDatas and InitRateDatas. They are private without
        /// SerializeField, so Unity does not serialize them and they start empty.
        /// </summary>
        private List<SpawnData> _spawnDatas = new List<SpawnData>();
        private List<SpawnRateData> _rateDatas = new List<SpawnRateData>();

        /// <summary>
        /// Appends the lists in biome order from forest to hell, so when several entries match, the
        /// one earlier in this order and in inspector order is returned. A null list would make
        /// AddRange throw ArgumentNullException.
        /// </summary>
        private void InitSpawnDatas()
        {
            _spawnDatas.AddRange(forestSpawn);
            _spawnDatas.AddRange(jungleSpawn);
            _spawnDatas.AddRange(desertSpawn);
            _spawnDatas.AddRange(oceanSpawn);
            _spawnDatas.AddRange(snowSpawn);
            _spawnDatas.AddRange(dungeonSpawn);
            _spawnDatas.AddRange(hellSpawn);
        }

        private void InitRateDatas()
        {
            _rateDatas.AddRange(forestSpawnRate);
            _rateDatas.AddRange(jungleSpawnRate);
            _rateDatas.AddRange(desertSpawnRate);
            _rateDatas.AddRange(oceanSpawnRate);
            _rateDatas.AddRange(snowSpawnRate);
            _rateDatas.AddRange(dungeonSpawnRate);
            _rateDatas.AddRange(hellSpawnRate);
        }

        public SpawnData GetSpawnData(BiomeId biomeId, WorldLayer layer, bool isNight)
        {
            // The cache is filled only while it is empty. Once filled, later changes to the
            // serialized lists are not seen. If every list is empty, the cache stays empty and
            // this fill runs again on every call.
            if (_spawnDatas.Count == 0)
            {
                InitSpawnDatas();
            }
            
            for (int i = 0; i < _spawnDatas.Count; i++)
            {
                // The IsDay != isNight test means a night query matches only entries with IsDay
                // false. For example, isNight true with IsDay false matches, but isNight true with
                // IsDay true does not.
                if (_spawnDatas[i].BiomeId == biomeId && _spawnDatas[i].IsDay != isNight && _spawnDatas[i].WorldLayer == layer)
                {
                    return _spawnDatas[i];
                }
            }
            
            return null;
        }

        public SpawnRateData GetSpawnRateData(BiomeId biomeId, WorldLayer layer, bool isNight)
        {
            // Uses the same lazy fill and the same matching rules as GetSpawnData.
            if (_rateDatas.Count == 0)
            {
                InitRateDatas();
            }
            
            for (int i = 0; i < _rateDatas.Count; i++)
            {
                if (_rateDatas[i].BiomeId == biomeId && _rateDatas[i].IsDay != isNight && _rateDatas[i].WorldLayer == layer)
                {
                    return _rateDatas[i];
                }
            }
            
            return null;
        }
    }

    [System.Serializable]
    public class SpawnData
    {
        /// <summary>
        /// Set from the world layer name only, so entries for different biomes or times of day can
        /// share a label.
        /// </summary>
        public string Name;
        [SerializeField]
        private bool _isDay;
        [SerializeField]
        private BiomeId _biomeId;
        [SerializeField]
        private WorldLayer _worldLayer;
        [SerializeField]
        private List<EntityId> _entities;
        
        public SpawnData(BiomeId biomeId, WorldLayer worldLayer, bool isDay, List<EntityId> entities)
        {
            _biomeId = biomeId;
            _worldLayer = worldLayer;
            _isDay = isDay;
            // Stores the caller's list reference rather than a copy, so Entities returns that same
            // list and changes made through either side are shared.
            _entities = entities;

            Name = $"{worldLayer.ToString()}";
        }

        public bool IsDay => _isDay;
        public BiomeId BiomeId => _biomeId;
        public WorldLayer WorldLayer => _worldLayer;
        public List<EntityId> Entities => _entities;
    }

    /// <summary>
    /// Spawn limits for one biome, layer and day/night case. Values come from the inspector or the
    /// constructor, and the properties have no setters.
    /// </summary>
    [System.Serializable]
    public class SpawnRateData
    {
        [SerializeField]
        private bool _isDay;
        [SerializeField]
        private BiomeId _biomeId;
        [SerializeField]
        private WorldLayer _worldLayer;
        [SerializeField]
        private int _spawnRate;
        [SerializeField]
        private int _maxHostileSpawns;
        [SerializeField]
        private int _maxPeacefulSpawns;
        
        public SpawnRateData(BiomeId biomeId, WorldLayer worldLayer, bool isDay, int spawnRate, int maxHostileSpawns, int maxPeacefulSpawns)
        {
            _biomeId = biomeId;
            _worldLayer = worldLayer;
            _isDay = isDay;
            _spawnRate = spawnRate;
            _maxHostileSpawns = maxHostileSpawns;
            _maxPeacefulSpawns = maxPeacefulSpawns;
        }

        public bool IsDay => _isDay;
        public BiomeId BiomeId => _biomeId;
        public WorldLayer WorldLayer => _worldLayer;
        public int SpawnRate => _spawnRate;
        public int MaxHostileSpawns => _maxHostileSpawns;
        public int MaxPeacefulSpawns => _maxPeacefulSpawns;
    }
}
