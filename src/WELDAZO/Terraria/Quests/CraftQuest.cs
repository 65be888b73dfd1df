/*
 * Tracks a quest against the same backpack counts as the collect quest, but it rechecks only after
 * the craft manager reports a successful craft, not on backpack changes. Init must run first,
 * because it supplies the player and the craft manager that the check relies on.
 */
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Crafting;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;

namespace WELDAZO.Terraria.Quests
{
	public class CraftQuest : Quest, ICollectQuest
	{
		public List<Item> NecessaryItems { get; }

		public CraftQuest(int id, QuestType questType, List<Item> reward, List<Item> necessary) : base(id, questType, reward)
		{
			NecessaryItems = necessary;
		}

		public override void Init(IMainInstance mainInstance, WELDAZO.Terraria.Entities.IPlayer player)
		{
			base.Init(mainInstance, player);

			MainInstance.CraftManager.OnCraft += OnItemCrafted;
			
			// CurrentProgress keeps its default until the first successful craft triggers a check.
			TotalProgress = NecessaryItems.Sum(i => i.StackCount);
		}

		private void OnItemCrafted(IRecipe recipe, bool success)
		{
			// Failed crafts are ignored, because only a successful craft can change what the
			// backpack holds.
			if (success)
			{
				CheckIfComplete();
			}
		}

		public override void CheckIfComplete()
		{
			base.CheckIfComplete();

			CurrentProgress = 0;
			bool allItemsCollected = true;
			foreach (Item item in NecessaryItems)
			{
				int count = Player.Backpack.GetItemCount(item);
				CurrentProgress += Mathf.Clamp(count, 0, item.StackCount);
				if (count < item.StackCount)
				{
					allItemsCollected = false;
					break;
				}
			}

			if (allItemsCollected)
			{
				RaiseComplete();
			}
		}
	}
}
