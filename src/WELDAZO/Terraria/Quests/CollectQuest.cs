/*
 * Tracks a quest that is met once the player's backpack holds at least the required stack of every
 * listed item. Init subscribes to backpack add, update and remove events, and each of them reruns
 * CheckIfComplete. That check recounts progress from the backpack each time instead of adding to
 * it, so dropping items lowers progress again.
 */
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Utilities;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Quests
{
	public class CollectQuest : Quest, ICollectQuest
	{
		public override string Title =>
			$"{Main.Instance.LocalizationController.GetDescription(UIText.CollectQuest)} {string.Join(", ", NecessaryItems.Select(i => $"{i.StackCount} {i.GetDescription(true, false)}"))}";

		public List<Item> NecessaryItems { get; }

		public CollectQuest(int id, QuestType questType, List<Item> necessary, List<Item> reward) : base(id, questType, reward)
		{
			NecessaryItems = necessary;
		}

		public override void Init(IMainInstance mainInstance, IPlayer player)
		{
			base.Init(mainInstance, player);

			Player.Backpack.ItemAdded   += OnBackpackChanged;
			Player.Backpack.ItemUpdated += OnBackpackChanged;
			Player.Backpack.ItemRemoved += OnItemRemoved;

			// The total is the sum of the required stacks. For example, 10 ore plus 5 wood gives
			// 15.
			TotalProgress = NecessaryItems.Sum(i => i.StackCount);
			CheckIfComplete();
		}

		private void OnItemRemoved(Item item)
		{
			CheckIfComplete();
		}

		private void OnBackpackChanged(Item item, OriginOfItem origin)
		{
			CheckIfComplete();
		}

		public override void CheckIfComplete()
		{
			base.CheckIfComplete();

			CurrentProgress = 0;
			bool allItemsCollected = true;
			foreach (Item item in NecessaryItems)
			{
				int count = Player.Backpack.GetItemCount(item);
				// Clamping stops a surplus of one item from covering a shortage of another.
				// Holding 14 of a required 10 adds only 10.
				CurrentProgress += Mathf.Clamp(count, 0, item.StackCount);
				if (count < item.StackCount)
				{
					allItemsCollected = false;
				}
			}

			if (allItemsCollected)
			{
				RaiseComplete();
			}
		}
	}
}
