/*
 * Supplies quests: three fixed collect quests used as guide quests, and random kill quests built
 * on demand. GenerateQuest picks a suitable entity type at random and borrows an instance from the
 * pool to read its golden coin loot. It sizes the coin reward from that loot and returns the
 * instance to the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Loot;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;
using Utilities;

namespace WELDAZO.Terraria.Quests
{
	public class QuestsManager
	{
		private static readonly List<IQuest> _allQuests;

		private static List<IQuest> _guideQuests;

		public QuestsManager()
		{
		}

		public static IReadOnlyCollection<IQuest> AllQuests => _allQuests;
		public static IReadOnlyCollection<IQuest> GuideQuests => _guideQuests;

		public static IQuest GenerateQuest()
		{
			// count serves both as the kill target and as a factor in the reward.
			int count = RandomManager.Next(2, 11);
			EntityId entityId = EntityId.None;
			List<EntityId> values = Enum.GetValues(typeof(EntityId)).OfType<EntityId>().ToList();
			// Rerolls until IsSuitableEntity accepts the id, so the enum must contain at least one
			// id not excluded there, or the loop never ends.
			do
			{
				entityId = values[RandomManager.Next(0, values.Count)];
			} while (!IsSuitableEntity(entityId));


			Entity entity = Main.Instance.PoolManager.GetEntity(entityId);
			// 1000 coins is used when the entity has no settings or its loot has no golden coin
			// entry.
			int reward = 1000;
			
			if (entity.Settings != null)
			{
				LootItem goldLoot = null;
				foreach (LootItem lootItem in entity.Settings.Loot.LootItems)
				{
					if (lootItem.ItemId == ItemId.GoldenCoin)
					{
						goldLoot = lootItem;
						break;
					}
				}

				if (goldLoot != null)
				{
					// The reward is twice the most coins the required kills could drop. For
					// example, MaxCount 5 and count 4 give 5 × 4 × 2 = 40.
					reward = goldLoot.MaxCount * count * 2;
				}
			}

			// The pooled entity is only read, then disposed and put back.
			entity.Dispose();
			Main.Instance.PoolManager.Put(entity);
			
			return new KillQuest(
				RandomManager.Next(int.MaxValue),
				QuestType.Kill,
				new KeyValuePair<EntityId, int>(entityId, count),
				new KeyValuePair<EntityId, int>(entityId, 0),
				new List<Item> { ItemSet.GetItemClone(ItemId.GoldenCoin, reward) }
			);
		}

		private static bool IsSuitableEntity(EntityId entityId)
		{
			// None, Player, Item, Projectile and the other listed ids can never become kill
			// targets.
			return entityId != EntityId.MegaSkeleton 
			       && entityId != EntityId.MegaSlime 
			       && entityId != EntityId.MegaZombie 
			       && entityId != EntityId.Wyvern 
			       && entityId != EntityId.DarkSpirit 
			       && entityId != EntityId.Guide
			       && entityId != EntityId.PotionSeller
			       && entityId != EntityId.Player
			       && entityId != EntityId.Item
			       && entityId != EntityId.Projectile
			       && entityId != EntityId.Fox
			       && entityId != EntityId.Duck
			       && entityId != EntityId.Raccoon
			       && entityId != EntityId.None;
		}

		static QuestsManager()
		{
			_allQuests   = new List<IQuest>();
			// These three guide quests are handed out by index on a player's first fill.
			_guideQuests = new List<IQuest>
			{
				new CollectQuest(0, QuestType.Collect, new List<Item> { ItemSet.GetItemClone(ItemId.SilverOre, 10) }, new List<Item> { ItemSet.GetItemClone(ItemId.SilverPickaxe, 1) }),
				new CollectQuest(1, QuestType.Collect, new List<Item> { ItemSet.GetItemClone(ItemId.GoldOre, 10) }, new List<Item> { ItemSet.GetItemClone(ItemId.GoldBroadsword, 1) }),
				new CollectQuest(2, QuestType.Collect, new List<Item> { ItemSet.GetItemClone(ItemId.PlatinumOre, 20) }, new List<Item> { ItemSet.GetItemClone(ItemId.PlatinumChestplate, 1) }),
			};
		}
	}
}
