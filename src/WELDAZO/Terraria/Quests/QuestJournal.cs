/*
 * Keeps up to three active quests for a player and hands out new ones over time.
 * PrefsManager.NextQuest stores, in DateTime ticks, when the next quest is due. FillQuests runs on
 * load, on every Unity time update and after each removal, and uses that time to work out how many
 * quests are owed and to schedule notifications. AddQuest moves the due time forward. A finished
 * quest is removed, rewarded and counted before the journal raises QuestFinished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Client.Analytics;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;

namespace WELDAZO.Terraria.Quests
{
	public class QuestJournal
	{
		private IPlayer              _player;
		private IMainInstance        _mainInstance;
		public event Action<IQuest>  QuestAdded     = quest => { };
		public event Action<IQuest>  QuestRemoved   = quest => { };
		public event Action<IQuest>  QuestCompleted = quest => { };
		public event Action<IQuest>  QuestFinished  = quest => { };
		private List<IQuest>         _quests        = new List<IQuest>();
		public readonly int          MaxQuests      = 3;

		public QuestJournal(IMainInstance mainInstance, IPlayer player)
		{
			_player       = player;
			_mainInstance = mainInstance;
			
			// Both subscriptions are dropped in OnGameEjected, which stops the periodic refilling.
			_mainInstance.GameEjected              += OnGameEjected;
			_mainInstance.UnityEvents.UnityTimeUpdated += OnUnityTimeUpdated;
		}
		
		public double                  TimeToNextQuest  => (new DateTime(_mainInstance.PrefsManager.NextQuest.Get()) - DateTime.UtcNow).TotalHours;
		public double                  TimeBetweenQuest => (double)4;
		public IReadOnlyList<IQuest>   Quests { get { return _quests; } }

		private void OnGameEjected()
		{
			_mainInstance.GameEjected              -= OnGameEjected;
			_mainInstance.UnityEvents.UnityTimeUpdated -= OnUnityTimeUpdated;
		}

		public void Load(List<IQuest> quests)
		{
			foreach (IQuest quest in quests)
			{
				AddQuest(quest, false);
			}
			FillQuests();
		}

		public void FillQuests()
		{
			DateTime startDate    = new DateTime(_mainInstance.PrefsManager.NextQuest.Get());
			// This gives one quest per four hours elapsed since the due time, plus one, clamped to
			// the free slots. For example, 9 hours past due with one quest held gives 9/4 = 2,
			// plus 1 = 3, clamped to 2.
			int      questToAdd   = Mathf.Clamp((int)((DateTime.UtcNow - startDate).TotalHours / TimeBetweenQuest) + 1, 1, MaxQuests - _quests.Count);
			
			_mainInstance.NotificationManager.ResetScheduledNotifications();
			for (int i = 0; i < (MaxQuests - _quests.Count); i++)
			{
				// Schedules one notification per free slot, four hours apart from the due time.
				// new DateTime().AddHours(4).Ticks is four hours expressed as ticks.
				_mainInstance.NotificationManager.ScheduleNotification(_mainInstance.PrefsManager.NextQuest.Get() + i * new DateTime().AddHours(TimeBetweenQuest).Ticks);
			}

			if (DateTime.UtcNow < startDate || questToAdd == 0)
			{
				return;
			}
			
			// A stored time of zero marks a player who has never received a quest, so this fill
			// hands out guide quests by index instead of random kill quests.
			bool firstFill = _mainInstance.PrefsManager.NextQuest.Get() == 0;
			for (int i = 0; i < questToAdd; i++)
			{
				AddQuest(firstFill ? GetGuideQuest(i) : QuestsManager.GenerateQuest(), true);
			}
		}

		private static IQuest GetGuideQuest(int index)
		{
			// The template is copied into a fresh CollectQuest, so the journal's subscriptions and
			// Init state attach to the copy rather than to the static guide entry.
			var quest = (CollectQuest)QuestsManager.GuideQuests.ElementAt(index);
			return new CollectQuest(quest.Id, quest.QuestType, quest.NecessaryItems, quest.Reward);
		}

		private void OnUnityTimeUpdated(float time)
		{
			FillQuests();
		}

		public void AddQuest(IQuest quest, bool updateTime)
		{
			if (quest == null)
			{
				return;
			}
			
			_quests.Add(quest);
			quest.QuestCompleted += OnQuestCompleted;
			quest.QuestFinished  += OnQuestFinished;
			quest.Init(_mainInstance, _player);
			if (updateTime)
			{
				long nextQuest = _mainInstance.PrefsManager.NextQuest.Get();
				if (nextQuest == 0)
				{
					// The first quest sets the due time 4 × (3 − 1) = 8 hours in the past. The
					// next two additions then advance it to four hours ago and then to now.
					nextQuest = (DateTime.UtcNow - TimeSpan.FromHours((double)TimeBetweenQuest * (MaxQuests - 1))).Ticks;
				}
				else
				{
					nextQuest = new DateTime(nextQuest).AddHours((double)TimeBetweenQuest).Ticks;
				}
				
				_mainInstance.PrefsManager.NextQuest.Set(nextQuest);
				QuestAdded.Invoke(quest);
			}
		}
		
		public void RemoveQuest(IQuest quest)
		{
			if (quest == null)
			{
				return;
			}
			
			// Removing from a full journal restarts the clock, so the next quest becomes due four
			// hours from now.
			if (_quests.Count == MaxQuests)
			{
				_mainInstance.PrefsManager.NextQuest.Set(DateTime.UtcNow.AddHours(TimeBetweenQuest).Ticks);
			}
			
			_quests.Remove(quest);
			quest.QuestCompleted -= OnQuestCompleted;
			quest.QuestFinished  -= OnQuestFinished;
			QuestRemoved.Invoke(quest);
			
			FillQuests();
		}

		public void ReplaceQuest(IQuest replacedQuest)
		{
			if (replacedQuest == null)
			{
				return;
			}
			
			_mainInstance.PrefsManager.TotalQuestsReplaced.Increment();
			AnalyticsManager.Instance.SendQuestReplaced(_mainInstance.PrefsManager.TotalQuestsReplaced.Get());
			
			// The replacement counter and analytics are updated even when the four-hour cooldown
			// since LastQuestChanged blocks the swap.
			if ((DateTime.UtcNow - new DateTime(_mainInstance.PrefsManager.LastQuestChanged.Get())).TotalHours < TimeBetweenQuest)
			{
				return;
			}
			
			_mainInstance.PrefsManager.LastQuestChanged.Set(DateTime.UtcNow.Ticks);
			_quests.Remove(replacedQuest);
			replacedQuest.QuestCompleted -= OnQuestCompleted;
			replacedQuest.QuestFinished  -= OnQuestFinished;
			QuestRemoved.Invoke(replacedQuest);
			
			IQuest quest = QuestsManager.GenerateQuest();
			_quests.Add(quest);
			quest.Init(_mainInstance, _player);
			quest.QuestCompleted += OnQuestCompleted;
			quest.QuestFinished  += OnQuestFinished;
			QuestAdded.Invoke(quest);
		}

		private void OnQuestCompleted(IQuest quest)
		{
			QuestCompleted.Invoke(quest);
		}

		private void OnQuestFinished(IQuest quest)
		{
			RemoveQuest(quest);
			// Golden coin rewards are not added here. RemoveQuest runs first, so FillQuests may
			// add a new quest before the rewards reach the backpack.
			foreach (Item reward in quest.Reward.Where(r => r.ItemId != ItemId.GoldenCoin))
			{
				_player.Backpack.AddItem(reward, reward.StackCount, OriginOfItem.Quest);
			}
			
			_mainInstance.PrefsManager.TotalQuestsCompleted.Increment();
			AnalyticsManager.Instance.SendQuestCompleted(_mainInstance.PrefsManager.TotalQuestsCompleted.Get());
			
			QuestFinished.Invoke(quest);
		}
	}
}
