/*
 * Tracks a quest to kill a set number of one entity type. The kill count lives in KilledEntity and
 * starts from the constructor argument, so progress can begin above zero. Each matching kill
 * reported by the player's stats controller adds one. Once the count reaches the target, the quest
 * stops listening for kills and raises completion.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;

namespace WELDAZO.Terraria.Quests
{
	public class KillQuest : Quest, IKillQuest
	{
		public override string Title =>
			$"{Main.Instance.LocalizationController.GetDescription(UIText.KillQuest)} {NecessaryEntity.Value} {Main.Instance.LocalizationController.GetDescription(NecessaryEntity.Key)}";

		
		public KeyValuePair<EntityId, int> NecessaryEntity { get; }
		public KeyValuePair<EntityId, int> KilledEntity { get; private set; }

		public KillQuest(int id, QuestType questType, KeyValuePair<EntityId, int> necessary, KeyValuePair<EntityId, int> killed, List<Item> reward) : base(id, questType, reward)
		{
			NecessaryEntity = necessary;
			KilledEntity = killed;

			// Progress mirrors the pair values, e.g. a target of 6 with 2 recorded kills starts at
			// 2 of 6.
			TotalProgress = NecessaryEntity.Value;
			CurrentProgress = KilledEntity.Value;
		}


		public override void Init(IMainInstance mainInstance, IPlayer player)
		{
			base.Init(mainInstance, player);
			Player.PlayerStatsController.EntityKilled += OnEntityKilled;
			
			// Checking right after subscribing completes a quest whose starting count already
			// meets the target, e.g. 5 of 5.
			CheckIfComplete();
		}

		private void OnEntityKilled(EntityId killedEntity)
		{
			if (NecessaryEntity.Key == killedEntity)
			{
				// The count is capped at the target, so extra kills cannot push progress past
				// TotalProgress.
				if (KilledEntity.Value < NecessaryEntity.Value)
				{
					KilledEntity = new KeyValuePair<EntityId, int>(killedEntity, KilledEntity.Value + 1);
				}

				CurrentProgress = KilledEntity.Value;
				CheckIfComplete();
			}
		}

		public override void CheckIfComplete()
		{
			base.CheckIfComplete();
			
			if (CurrentProgress >= TotalProgress)
			{
				Player.PlayerStatsController.EntityKilled -= OnEntityKilled;
				RaiseComplete();
			}
		}
	}
}
