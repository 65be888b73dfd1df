/*
 * Decides when bosses enter the world. The constructor builds the Wyvern and DarkSpirit spawn
 * boxes from trigger and spawn positions in world data and puts minimap points on any that are not
 * yet killed. It repeats the minimap step on each StartWorldBuilded and unsubscribes when the game
 * is ejected. CheckDungeonBossSpawn spawns those two when the player enters their box, or for the
 * Wyvern also when dungeon walls surround the player. CheckConditionForBossSpawn spawns a mega
 * slime, zombie or skeleton once the player's kill count reaches a threshold that grows with kills
 * of that boss.
 */
using System.Linq;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Biomes;
using WELDAZO.Terraria.Entities;
using Terraria.Enums;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Helpers;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.WorldDatas.Spawn
{
	/// <summary>
	/// Специально для корявого паттерна "синглтон"
	/// </summary>
	public class BossSpawner
	{
		private const int KilledSlimesForBoss = 100;
		private const int KilledSkeletonsForBoss = 100;
		private const int KilledZombiesForBoss = 100;

		private readonly ServiceLocator.IMainInstance _mainInstance;
		private readonly ISpawnManager _spawnManager;

		public BossSpawner(ServiceLocator.IMainInstance mainInstance, ISpawnManager spawnManager)
		{
			_mainInstance = mainInstance;
			_spawnManager = spawnManager;
			// These boxes are static, so each new instance overwrites the values that all readers
			// see.
			WyvernSpawnArea = GetSpawnArea(_mainInstance.World.WorldData.WyvernTriggerPosition,
				_mainInstance.World.WorldData.WyvernSpawnPosition);
			DarkSpiritSpawnArea = GetSpawnArea(_mainInstance.World.WorldData.DarkSpiritTriggerPosition,
				_mainInstance.World.WorldData.DarkSpiritSpawnPosition);
			// Both handlers are removed again in OnGameEjected.
			_mainInstance.GameEjected += OnGameEjected;
			_mainInstance.World.StartWorldBuilded += OnStartWorldBuilded;

			//missing wyvern point for old worlds
			if (!_mainInstance.World.WorldData.WyvernKilled)
			{
				_mainInstance.World.UpdatePoint(MiniMapPointType.Wyvern,
					WyvernSpawnArea.center.ToV2i(), true);
			}

			//missing dark spirit point for old worlds
			if (!_mainInstance.World.WorldData.DarkSpiritKilled)
			{
				_mainInstance.World.UpdatePoint(MiniMapPointType.DarkSpirit,
					DarkSpiritSpawnArea.center.ToV2i(), true);
			}
		}

		public static Bounds WyvernSpawnArea { get; private set; }

		public static Bounds DarkSpiritSpawnArea { get; private set; }

		private void OnStartWorldBuilded()
		{
			//missing wyvern point for old worlds
			if (!_mainInstance.World.WorldData.WyvernKilled)
			{
				_mainInstance.World.UpdatePoint(MiniMapPointType.Wyvern,
					WyvernSpawnArea.center.ToV2i(), true);
			}

			//missing dark spirit point for old worlds
			if (!_mainInstance.World.WorldData.DarkSpiritKilled)
			{
				_mainInstance.World.UpdatePoint(MiniMapPointType.DarkSpirit,
					DarkSpiritSpawnArea.center.ToV2i(), true);
			}
		}

		private void OnGameEjected()
		{
			_mainInstance.GameEjected -= OnGameEjected;
			_mainInstance.World.StartWorldBuilded -= OnStartWorldBuilded;
		}

		public void CheckDungeonBossSpawn(IPlayer player, bool additionalCheckForWyvern)
		{
			// The Wyvern is considered only while the world reports no Wyvern entity and world
			// data says it has not been killed.
			if (_mainInstance.World.ContainsEntity(EntityId.Wyvern) == 0 &&
			    !_mainInstance.World.WorldData.WyvernKilled)
			{
				if (player.Bounds.Intersects(WyvernSpawnArea))
				{
					_spawnManager.SpawnEntity(EntityId.Wyvern,
						WyvernSpawnArea.center.ToV2i(), false);
				}
				else if (additionalCheckForWyvern && player.BiomeId == BiomeId.Dungeon)
				{
					// Only the inner cells of the surrounding grid are checked, skipping the outer
					// ring at index 0 and the last index. One non-dungeon wall ends both loops. If
					// a dimension is 2 or smaller, nothing is checked and the flag stays true.
					var isWallsContainPlayer = true;
					for (int i = 1;
					     i < player.PlayerController.SurroundingController.SurroundingBlocks
						     .GetLength(0) - 1;
					     i++)
					{
						for (int j = 1;
						     j < player.PlayerController.SurroundingController.SurroundingBlocks
							     .GetLength(1) - 1;
						     j++)
						{
							if (!player.PlayerController.SurroundingController.SurroundingBlocks[i, j]
								.TileData.WallId
								.IsDungeonWall())
							{
								isWallsContainPlayer = false;
								break;
							}
						}

						if (!isWallsContainPlayer)
						{
							break;
						}
					}

					if (isWallsContainPlayer)
					{
						// The spawn point is the player's world position shifted by 48 on y.
						_spawnManager.SpawnEntity(EntityId.Wyvern,
							player.CurrentPosWorld + new Vector2i(0, 48), false);
					}
				}
			}

			if (_mainInstance.World.ContainsEntity(EntityId.DarkSpirit) == 0 &&
			    !_mainInstance.World.WorldData.DarkSpiritKilled)
			{
				if (player.Bounds.Intersects(DarkSpiritSpawnArea))
				{
					_spawnManager.SpawnEntity(EntityId.DarkSpirit,
						DarkSpiritSpawnArea.center.ToV2i(), false);
				}
			}
		}

		public void CheckConditionForBossSpawn(IPlayer player, EntityId killedEntity)
		{
			var boss = GetBossByKilledEntity(killedEntity);
			if (boss == EntityId.None)
			{
				return;
			}

			// A mega boss is considered only if it is not already in the world, the player exists,
			// and the player is on the Surface layer.
			if (!_mainInstance.World.WorldData.BossesInWorld.Contains(boss) && player != null)
			{
				if (_mainInstance.World.WorldPosToLayer(player.CurrentPosWorld.y) !=
				    WorldLayer.Surface)
				{
					return;
				}

				var killedCount = GetKilledCount(killedEntity, player.PlayerData.KilledEntities);
				// This counts how many of this boss the player has already killed, with 0 when the
				// dictionary has no entry.
				var killedBossCounf = !player.PlayerData.KilledEntities.ContainsKey(boss)
					? 0
					: player.PlayerData.KilledEntities[boss];

				//Первый босс после 100 убийств, далее 200 + по 100 за каждого уже убитого босса
				var needToSpawn = killedBossCounf != 0
					? (GetKilledCountForSpawn(boss) * 2) + (GetKilledCountForSpawn(boss) * killedBossCounf)
					: GetKilledCountForSpawn(boss);
				// With a base of 100, no prior kills gives a threshold of 100, one prior kill
				// gives 100 * 2 + 100 * 1 = 300, and two give 400. The integer division is
				// positive only once killedCount reaches the threshold: 299 / 300 is 0, while 300
				// / 300 is 1.
				if (killedCount / needToSpawn > 0)
				{
					var entity = _mainInstance.PoolManager.GetEntity(boss);
					Vector2i spawnPosition;
					// If no position is found, the pooled entity is disposed so it is not left
					// unused.
					if (_spawnManager.TryGetSpawnPosition(player, entity, out spawnPosition))
					{
						_spawnManager.SpawnEntity(entity, spawnPosition, true);
					}
					else
					{
						entity.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Slimes and zombies are summed across every id in their group. Any other id is read by
		/// its exact key, which has to be present in the dictionary.
		/// </summary>
		private int GetKilledCount(EntityId killedEntity, System.Collections.Generic.Dictionary<EntityId, int> killedEntities)
		{
			var killedCount = 0;
			if (killedEntity.IsSlime())
			{
				killedCount += killedEntities.Where(e => e.Key.IsSlime()).Select(e => e.Value).Sum();
			}
			else if (killedEntity.IsZombie())
			{
				killedCount += killedEntities.Where(e => e.Key.IsZombie()).Select(e => e.Value).Sum();
			}
			else
			{
				killedCount = killedEntities[killedEntity];
			}

			return killedCount;
		}

		/// <summary>
		/// The box centers on the midpoint and its size is the absolute difference on each axis,
		/// with depth 1; for example, (10,20) and (30,60) give center (20,40) and size (20,40,1).
		/// </summary>
		private Bounds GetSpawnArea(Vector2i v1, Vector2i v2)
		{
			var sum = v1 + v2;
			var center = new Vector2(sum.x / 2f, sum.y / 2f);
			var xLength = Mathf.Abs(v1.x - v2.x);
			var yLength = Mathf.Abs(v1.y - v2.y);
			return new Bounds(center, new Vector3(xLength, yLength, 1));
		}

		/// <summary>
		/// Only skeleton archers, zombies and slimes map to a boss. Everything else returns None,
		/// which makes CheckConditionForBossSpawn stop early.
		/// </summary>
		private EntityId GetBossByKilledEntity(EntityId entityId)
		{
			if (entityId == EntityId.SkeletonArcher)
			{
				return EntityId.MegaSkeleton;
			}

			if (entityId.IsZombie())
			{
				return EntityId.MegaZombie;
			}

			if (entityId.IsSlime())
			{
				return EntityId.MegaSlime;
			}

			return EntityId.None;
		}

		/// <summary>
		/// Возвращает то кол-во мобов, которых нужно убить, чтобы спавнить босса.
		/// </summary>
		private int GetKilledCountForSpawn(EntityId entityId)
		{
			switch (entityId)
			{
				case EntityId.MegaSlime:
					return KilledSlimesForBoss;
				case EntityId.MegaSkeleton:
					return KilledSkeletonsForBoss;
				case EntityId.MegaZombie:
					return KilledZombiesForBoss;
			}

			// int.MaxValue for any other id makes the threshold practically unreachable.
			return int.MaxValue;
		}
	}
}
