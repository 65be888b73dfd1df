/*
 * Runs creature spawning around players, places given entities, restores saved creatures, hands
 * boss checks to BossSpawner and disposes unsaved creatures when their chunklet deactivates.
 * Per-tick spawning is hooked in OnStartWorldBuilded for non-tutorial worlds, or later by
 * RaiseTutorialFinished. On each tick Spawn goes over the players: it sums spawn cost in a box
 * around each one, turns biome, layer and night settings into a rate, rolls a 1-in-rate chance,
 * picks an entity id, then searches for a position. That search tries up to 50 random spots and
 * then lowers ground creatures onto solid ground. An entity that gets no position is disposed.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Biomes;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Settings;
using WELDAZO.Terraria.Tiles;
using Terraria.Enums;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.WorldDatas.Spawn
{
    public class SpawnManager : ISpawnManager
    {
        /// <summary>
        /// Floor for the rate from GetSpawnRate; the roll passes with chance 1/rate, so a player
        /// gets at most about one spawn per 60 ticks.
        /// </summary>
        private const int MinSpawnRate = 60;

        private readonly IMainInstance _mainInstance;
        private readonly BossSpawner   _bossSpawner;
        private          SpawnSettings _settings;

        /// <summary>
        /// Passed to SpawnArea as the outer search box size and the inner no-spawn box size, both
        /// centred on the player's bounds centre.
        /// </summary>
        private static readonly Vector3 SpawnAreaSize   = new Vector3(112, 62, 1);
        private static readonly Vector3 NoSpawnAreaSize = new Vector3(68, 48, 1);

        public SpawnManager(IMainInstance mainInstance)
        {
            _mainInstance               =  mainInstance;
            _settings                   =  mainInstance.WorldObjects.SpawnSettings;
            _mainInstance.GameInjected  += OnGameInjected;
            _mainInstance.GameEjected   += OnGameEjected;
            _mainInstance.World.StartWorldBuilded += OnStartWorldBuilded;
            _mainInstance.World.ChunkletActivated += OnChunkletActivated;
            _bossSpawner                = new BossSpawner(_mainInstance, this);
        }

        /// <summary>
        /// When true, OnTicked returns before Spawn while the tick subscription stays in place.
        /// </summary>
        public bool DisableTickSpawn { get; set; } = false;

        /// <summary>
        /// The dungeon boss check runs once here with the wyvern check on, then again with it off
        /// on every position change.
        /// </summary>
        public void Init(IPlayer player)
        {
            _bossSpawner.CheckDungeonBossSpawn(player, true);
            player.WorldPositionChanhged += OnPlayerPositionChanged;
        }

        /// <summary>
        /// Tutorial worlds get their tick spawning hooked here instead of in OnStartWorldBuilded.
        /// </summary>
        public void RaiseTutorialFinished()
        {
            _mainInstance.UnityEvents.OnTick += OnTicked;
        }

        public void SpawnEntity(EntityId entityId, Vector2i worldPos, bool serialize)
        {
            var entity = _mainInstance.PoolManager.GetEntity(entityId);
            SpawnEntity(entity, worldPos, serialize);
        }

        public void SpawnEntity(Entity entity, Vector2i worldPos, bool serialize)
        {
            if (entity == null) return;
            var chunk = _mainInstance.World.GetChunk(worldPos);
            // If no chunk exists at the target, the entity is disposed rather than spawned.
            if (chunk == null)
            {
                entity.Dispose();
                return;
            }

            if (entity is not LivingCreature livingCreature) return;
            livingCreature.Spawn(worldPos, serialize);
        }

        public void SpawnFromSave(IChunk chunk, global::Terraria.Entities.LivingCreatureData data)
        {
            var entity = _mainInstance.PoolManager.GetEntity(data.EntityId);
            if (entity == null) return;
            if (entity is not LivingCreature livingCreature) return;
            livingCreature.SpawnFromSave(data);
        }

        /// <summary>
        /// Rejects positions in the exclusion box and void tiles. It also rejects tiles that are
        /// not empty for this entity kind and spots where the bounds do not fit. Hostile and boss
        /// entities are further rejected where BuiltWalls reports walls over their bounds.
        /// </summary>
        public bool CheckSpawnConditions(IPlayer player, IEntity entity, Vector2i worldPos)
        {
            var spawnArea = GetSpawnPlayerArea(player);
            if (spawnArea.Exclusion.Contains(worldPos.ToV3())) return false;

            
            
            var tile  = _mainInstance.World.GetTileData(worldPos);
            
             if (tile.TileId == ItemId.Void) return false;
            
            if (IsValidEmptyTile(entity, tile))
            {
                if (_mainInstance.World.CanFit(worldPos, entity.BoundsSizeInt, false, !entity.MovementBaseData.IsSwimming))
                {
                    if (entity.Behavior == EntityBehavior.Hostile || entity.Behavior == EntityBehavior.Boss)
                    {
                        if (_mainInstance.World.BuiltWalls(worldPos, entity.BoundsSizeInt))
                            return false;
                    }
                    return true;
                }
            }

            return false;
        }

        public void CheckBossSpawnConditions(IPlayer player, EntityId entityId)
        {
            _bossSpawner.CheckConditionForBossSpawn(player, entityId);
        }

        public void CheckDungeonBossSpawn(IPlayer player, bool additionalCheckForWyvern)
        {
            _bossSpawner.CheckDungeonBossSpawn(player, additionalCheckForWyvern);
        }

        public bool TryGetSpawnPosition(IPlayer player, IEntity entity, out Vector2i worldPos)
        {
            var spawnArea       = GetSpawnPlayerArea(player);
            worldPos            = Vector2i.Zero;
            // The area's size gives the random offset ranges from its minimum corner: centre
            // (500,300) with size 112x62 has extents 56x31, so x starts at 444 and y at 269.
            var rangeCheckCount = spawnArea.Area.size.ToV2i();
            int tryCount        = 0;
            bool canSpawn       = false;
            while (tryCount < 50)
            {
                tryCount++;
                int x = RandomManager.Next(0, rangeCheckCount.x);
                int y = RandomManager.Next(0, rangeCheckCount.y);
                worldPos = new Vector2i(spawnArea.Center.x - spawnArea.Area.extents.x + x,
                                        spawnArea.Center.y - spawnArea.Area.extents.y + y);

                if (CheckSpawnConditions(player, (LivingCreature)entity, worldPos))
                {
                    canSpawn = true;
                    break;
                }
            }

            if (canSpawn)
            {

                // Peaceful creatures are rejected when the chunk's height for that column, indexed
                // by x relative to the chunk's WorldPos, is greater than the chosen y.
                if (entity.Behavior == EntityBehavior.Peaceful)
                {
                    var chunk = _mainInstance.World.GetChunk(worldPos);
                    if (chunk != null)
                    {
                        if (chunk.GetHeight((worldPos.x - chunk.WorldPos.x)) > worldPos.y)
                        {
                            return false;
                        }
                    }

                   
                }
                
                // Flyers keep the random empty spot; everything else must be moved onto ground.
                if (entity.MovementBaseData.IsFlying) 
                    return true;
                canSpawn = false;
                tryCount = 0;
                // Steps y down one at a time, at most 62 steps. It needs a ground tile inside Area
                // with room for the entity one step up, and positions inside the exclusion box are
                // skipped without ending the walk.
                while (!canSpawn && tryCount < SpawnAreaSize.y)
                {
                    tryCount++;
                    worldPos.y--;
                    if (spawnArea.Exclusion.Contains(worldPos.ToV3()))
                        continue;
                    var tile  = _mainInstance.World.GetTileData(worldPos);
                    if (IsValidGroundTile(entity, tile))
                    {
                        if (spawnArea.Area.Contains(worldPos.ToV3()))
                        {
                            var postUpPos = worldPos + Vector2i.Up;
                            if (_mainInstance.World.CanFit(postUpPos, entity.BoundsSizeInt, false, !entity.MovementBaseData.IsSwimming))
                                canSpawn = true;
                        }
                    }

                    
                }

                if (canSpawn)
                {
                    // Moves back to the position above the ground tile, the one CanFit approved.
                    worldPos.y++;
                    return true;
                }

            }
            

            return false;
        }

        private void Spawn(long tick)
        {
            foreach (var player in _mainInstance.World.Players)
            {
                var spawnArea = GetSpawnPlayerArea(player);
                // total sums SpawnCost over all counted entities, while hostile and peaceful are
                // plain head counts used for the per-kind caps.
                var total     = GetTotalNormalMonsterInArea(spawnArea, out var hostile, out var peaceful);
                var rate      = GetSpawnRate(total, player.BiomeId, _mainInstance.World.WorldPosToLayer(player.CurrentPosWorld.y), out var spawnRateData);
                if (rate <= 0) continue;
                // One attempt per player per tick with chance 1/rate; a rate of 60 gives about 1.7
                // percent.
                if (RandomManager.NextFloat() > 1f / rate)
                    continue;
                var idForSpawn = GetEntityIdForSpawn(player.BiomeId, _mainInstance.World.WorldPosToLayer(player.CurrentPosWorld.y));
                if (idForSpawn == EntityId.None) continue;
                var entity          = _mainInstance.PoolManager.GetEntity(idForSpawn);
                // Caps are checked after the pick, so an entity whose behaviour is neither hostile
                // nor peaceful never passes here and is disposed.
                var canSpawnByCount = (entity.Behavior == EntityBehavior.Hostile && hostile < spawnRateData.MaxHostileSpawns) ||
                                      (entity.Behavior == EntityBehavior.Peaceful && peaceful < spawnRateData.MaxPeacefulSpawns);
                if (!canSpawnByCount || !TryGetSpawnPosition(player, entity, out var worldPos))
                {
                    entity.Dispose();
                    continue;
                }
                               
                SpawnEntity(entity, worldPos, false);
            }
        }

        private SpawnArea GetSpawnPlayerArea(IPlayer player)
        {
            return new SpawnArea(player.Bounds.center, SpawnAreaSize, NoSpawnAreaSize);
        }

        
      
        /// <summary>
        /// Walks every entity of every chunk in the world and keeps those whose bounds centre is
        /// inside the area, skipping players and the guide.
        /// </summary>
        private float GetTotalNormalMonsterInArea(SpawnArea area, out int hostile, out int peaceful)
        {
            hostile  = 0;
            peaceful = 0;
            try
            {
               
                float count  = 0;
                var   chunks = _mainInstance.World.Chunks;
                for (int i = 0; i < chunks.Count; i++)
                {
                    for (int j = 0; j < chunks[i].Entities.Count; j++)
                    {
                        var e = chunks[i].Entities[j];
                        if (e.EntityId != EntityId.Player && e.EntityId != EntityId.Guide)
                        {
                            if (area.Area.Contains(e.Bounds.center))
                            {
                                if (e.Behavior == EntityBehavior.Hostile)
                                {
                                    hostile += 1;
                                }
                                else if (e.Behavior == EntityBehavior.Peaceful)
                                {
                                    peaceful += 1;
                                }

                                count += e.SpawnCost;
                            }
                        }
                    }
                }

                return count;
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
                // A large count that makes GetSpawnRate return -1 whenever it reaches the
                // configured maximum, so this player gets no spawn this tick.
                return 10000;
            }

            
        }

        /// <summary>
        /// With no data for the biome it falls back to Hell in the underworld and to Forest
        /// elsewhere. The rate is SpawnRate/3, scaled by how full the area is, then raised to at
        /// least 60. For example, SpawnRate 600 with a max of 10 and a count of 3 gives fill 0.3
        /// and 200*0.8 = 160. A larger rate means rarer spawns.
        /// </summary>
        private float GetSpawnRate(float entitiesCount, BiomeId biomeId, WorldLayer layer, out SpawnRateData spawnRateData)
        {
            spawnRateData = _settings.GetSpawnRateData(biomeId, layer, _mainInstance.DayNightManager.IsNight);
            if (spawnRateData == null)
            {
                biomeId       = layer == WorldLayer.Underworld ? BiomeId.Hell : BiomeId.Forest;
                spawnRateData = _settings.GetSpawnRateData(biomeId, layer, _mainInstance.DayNightManager.IsNight);
            }

            var maxSpawnInArea = spawnRateData.MaxHostileSpawns + spawnRateData.MaxPeacefulSpawns;
            // -1 tells Spawn the area is full.
            if (entitiesCount >= maxSpawnInArea)
                return -1;
            var result = spawnRateData.SpawnRate / 3f;
            result = ApplyActiveEnemiesSpawnModifier(result, maxSpawnInArea, entitiesCount);
           return result >= MinSpawnRate ? result : MinSpawnRate;
        }


        /// <summary>
        /// Same biome fallback as GetSpawnRate, then a uniform random pick from the configured
        /// entity list.
        /// </summary>
        private EntityId GetEntityIdForSpawn(BiomeId biomeId, WorldLayer layer)
        {
            var spawnData = _settings.GetSpawnData(biomeId, layer, _mainInstance.DayNightManager.IsNight);
            if (spawnData == null)
            {
                biomeId   = layer == WorldLayer.Underworld ? BiomeId.Hell : BiomeId.Forest;
                spawnData = _settings.GetSpawnData(biomeId, layer, _mainInstance.DayNightManager.IsNight);
            }

            var list  = spawnData.Entities;
            var index = RandomManager.Next(0, list.Count);
            return list[index];
        }


        /// <summary>
        /// Swimmers need water; other entities need a tile that is not a collider in the main
        /// layer.
        /// </summary>
        private bool IsValidEmptyTile(IEntity entity, TileData tile)
        {
            if (entity.MovementBaseData.IsSwimming)
            {
                return tile.ContainsWater();
            }

            return !tile.TileSettings(ChunkletLayer.Main).IsCollider;
        }

        /// <summary>
        /// The ground test is the reverse of IsValidEmptyTile for non-swimmers (a collider is
        /// required), while swimmers still need water.
        /// </summary>
        private bool IsValidGroundTile(IEntity entity, TileData tile)
        {
            if (entity.MovementBaseData.IsSwimming)
            {
                return tile.ContainsWater();
            }

            return tile.TileSettings(ChunkletLayer.Main).IsCollider;
        }

        /// <summary>
        /// Fill fraction to multiplier: 0.1 gives 0.6, 0.5 gives 0.8, 0.75 gives 0.9 and above 0.8
        /// gives 1. A lower multiplier gives a smaller rate, so emptier areas spawn more often.
        /// </summary>
        private float ApplyActiveEnemiesSpawnModifier(float spawnRate, float maxSpawns, float activeCount)
        {
            var f = activeCount / maxSpawns;
            float multiplier;
            if (f <= 0.2f)
                multiplier = 0.6f;
            else if (f <= 0.4f)
                multiplier = 0.8f;
            else if (f <= 0.65f)
                multiplier = 0.8f;
            else if (f <= 0.8f)
                multiplier = 0.9f;
            else
                multiplier = 1f;
            return spawnRate * multiplier;
        }

        private void OnGameInjected()
        {
            _mainInstance.GameInjected -= OnGameInjected;
        }

        /// <summary>
        /// Removing OnTicked is harmless if it was never added, since C# event removal of an absent
        /// handler does nothing.
        /// </summary>
        private void OnGameEjected()
        {
            _mainInstance.GameEjected   -= OnGameEjected;
            _mainInstance.World.StartWorldBuilded -= OnStartWorldBuilded;
            _mainInstance.UnityEvents.OnTick      -= OnTicked;
            _mainInstance.World.ChunkletActivated -= OnChunkletActivated;
        }

        /// <summary>
        /// When a chunklet goes inactive, creatures standing in it that are not serialized and are
        /// not bosses are disposed. The chunk is found from x alone.
        /// </summary>
        private void OnChunkletActivated(Vector2i worldPos, bool active)
        {
            if (active) return;
            var chunk = _mainInstance.World.GetChunk(new Vector1i(worldPos.x));
            if (chunk == null) return;
            
            var toDispose = new List<ILivingCreature>();
            for (int i = 0; i < chunk.Entities.Count; i++)
            {
                if (!chunk.Entities[i].Serialize)
                {
                    if (chunk.Entities[i].CurrentPosChunklet == worldPos &&
                        chunk.Entities[i].Settings.Behaviour.Behavior != EntityBehavior.Boss)
                    {
                        toDispose.Add(chunk.Entities[i]);
                    }
                }
            }

            // Disposal runs in a second loop, after the index walk over chunk.Entities has
            // finished.
            for (int i = 0; i < toDispose.Count; i++)
            {
                ((LivingCreature)toDispose[i]).Dispose();
            }
        }

        /// <summary>
        /// In a new world, when guide spawning is on, the guide and potion seller are placed at the
        /// world spawn as serialized entities. World data older than version 5 only gains the
        /// potion seller. If that chunk is not loaded, a high-priority pool task creates it, clears
        /// the spot, spawns the NPC and destroys the chunk again.
        /// </summary>
        private void OnStartWorldBuilded()
        {
            if (Terraria.ServiceLocator.Main.Instance.GuideSpawn)
            {
                if (_mainInstance.World.WorldData.IsNew)
                {
                    SpawnEntity(_mainInstance.PoolManager.GetEntity(EntityId.Guide),
                                _mainInstance.World.WorldData.WorldSpawnPosition, true);
                    SpawnEntity(_mainInstance.PoolManager.GetEntity(EntityId.PotionSeller),
                                _mainInstance.World.WorldData.WorldSpawnPosition,
                                true);
                }
                else if (_mainInstance.World.WorldData.Version < 5)
                {
                    var chunkPos = _mainInstance.World.WorldData.WorldSpawnPosition.WorldToChunkPosition();
                    var npc = _mainInstance.PoolManager.GetEntity(EntityId.PotionSeller);
                    if (_mainInstance.World.GetChunk(chunkPos) != null)
                    {
                        _mainInstance.World.ClearSpawnPosition(npc, _mainInstance.World.WorldData.WorldSpawnPosition);
                        SpawnEntity(npc, _mainInstance.World.WorldData.WorldSpawnPosition, true);
                    }
                    else
                    {
                        global::Terraria.ThreadPool.ThreadProcessor.Instance.AddTask(() =>
                        {
                            _mainInstance.World.CreateChunk(chunkPos);
                            _mainInstance.World.ClearSpawnPosition(npc, _mainInstance.World.WorldData.WorldSpawnPosition);
                            SpawnEntity(npc, _mainInstance.World.WorldData.WorldSpawnPosition, true);
                            _mainInstance.World.DestroyChunk(chunkPos);

                        }, global::Utilities.ThreadPool.Priority.High);
                    }
                }
            }
            
             
            // Tutorial worlds wait for RaiseTutorialFinished before tick spawning starts.
            if (!_mainInstance.World.WorldData.IsTutorial)
                _mainInstance.UnityEvents.OnTick += OnTicked;
        }

        private void OnPlayerPositionChanged(IEntity entity, Vector2i oldPos, Vector2i newPos)
        {
            // The as cast passes null when the moved entity is not an IPlayer.
            _bossSpawner.CheckDungeonBossSpawn(entity as IPlayer, false);
        }

        private void OnTicked(long tick)
        {
            if (DisableTickSpawn) return;
            Spawn(tick);
        }
    }
}
