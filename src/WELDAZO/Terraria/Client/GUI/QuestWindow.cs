/*
 * Shows the quest journal as a list of pooled banners: one per quest, plus placeholders for empty
 * slots up to MaxQuests. While shown, it follows the journal's add and remove events and a time
 * tick to refill slots and refresh countdowns. It also turns banner button events into journal
 * calls, saved counters and analytics reports. Hide undoes the subscriptions and returns every
 * banner to the pool.
 */
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using WELDAZO.Terraria.Client.Analytics;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Quests;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
    public class QuestWindow : BaseWindow
    {
        [SerializeField]
        private Transform _questsHolder;

        private QuestJournal _questJournal;

        private List<QuestBannerView> _bannerViews =  new List<QuestBannerView>();
       
        public void Show(QuestJournal questJournal)
        {
            _questJournal = questJournal;
            _questJournal.QuestAdded += OnQuestAdded;
            _questJournal.QuestRemoved += OnQuestRemoved;
            ServiceLocator.Main.Instance.UnityEvents.UnityTimeUpdated += OnTimeUpdated;

            foreach(var quest in questJournal.Quests)
            {
                var banner = ServiceLocator.Main.Instance.PoolManager.GetQuestBanner();
                _bannerViews.Add(banner);
                banner.transform.SetParent(_questsHolder, false);
                banner.Init(quest);
                banner.QuestReplaced += OnQuestReplaceClicked;
                banner.QuestRemoved += OnQuestRemoveClicked;
                banner.QuestFinished += OnQuestFinished;
            }

            // Empty slots get staggered waits: slot i shows TimeToNextQuest + i ×
            // TimeBetweenQuest. For example, 0.5 and 2 give 0.5 and then 2.5 hours for two slots.
            for(int i=0; i<questJournal.MaxQuests - questJournal.Quests.Count; i++)
            {
                var banner = ServiceLocator.Main.Instance.PoolManager.GetQuestBanner();
                _bannerViews.Add(banner);
                banner.transform.SetParent(_questsHolder, false);
                // Placeholder banners are not subscribed; OnQuestAdded attaches the handlers when
                // it fills one.
                banner.Init(null);
                banner.SetTime(questJournal.TimeToNextQuest + i * questJournal.TimeBetweenQuest);
            }

            base.Show();
        }

        private void OnTimeUpdated(float time)
        {
            UpdateQuestStatus();
        }

        public override void Hide()
        {
            _questJournal.QuestAdded -= OnQuestAdded;
            _questJournal.QuestRemoved -= OnQuestRemoved;
            ServiceLocator.Main.Instance.UnityEvents.UnityTimeUpdated -= OnTimeUpdated;
            _questJournal = null;
            base.Hide();
            // Clear runs last. It resets each banner, detaches this window's handlers and puts the
            // banner back in the pool, leaving the list empty for the next Show.
            Clear();
        }

        private void OnQuestAdded(IQuest quest)
        {
            // The quest takes the first empty banner in list order; if none is empty, it gets no
            // banner.
            foreach(var banner in _bannerViews)
            {
                if(banner.Quest == null)
                {
                    banner.QuestReplaced += OnQuestReplaceClicked;
                    banner.QuestRemoved += OnQuestRemoveClicked;
                    banner.QuestFinished += OnQuestFinished;
                    banner.Init(quest);
                    break;
                }
            }
            UpdateQuestStatus();
        }

        private void OnQuestRemoved(IQuest quest)
        {
            // Indexes up to MaxQuests, so it relies on Show having built exactly MaxQuests
            // banners, which holds while the journal has no more quests than that.
            for(int i=0; i<_questJournal.MaxQuests; i++) 
            {
                if(_bannerViews[i].Quest == quest)
                {
                    _bannerViews[i].QuestReplaced -= OnQuestReplaceClicked;
                    _bannerViews[i].QuestRemoved -= OnQuestRemoveClicked;
                    _bannerViews[i].QuestFinished -= OnQuestFinished;
                    _bannerViews[i].Init(null);
                    break;
                }
            }
            UpdateQuestStatus();
        }

        private void UpdateQuestStatus()
        {
            // Runs on every time tick. Empty banners, in list order, get the same cumulative waits
            // as in Show, and filled ones recheck whether Replace is allowed yet.
            var timeToReplace = _questJournal.TimeToNextQuest;
            for(int i=0; i<_questJournal.MaxQuests; i++) 
            {
                if(_bannerViews[i].Quest == null)
                {
                    _bannerViews[i].SetTime(timeToReplace);
                    timeToReplace += _questJournal.TimeBetweenQuest;
                }
                else
                {
                    _bannerViews[i].UpdateButtons();
                }
            }
        }

        private void OnQuestRemoveClicked(IQuest quest)
        {
            _questJournal.RemoveQuest(quest);
            // The saved total is incremented first, and the new value is what analytics receives.
            ServiceLocator.Main.Instance.PrefsManager.TotalQuestsRemoved.Increment();
            AnalyticsManager.Instance.SendQuestRemoved(ServiceLocator.Main.Instance.PrefsManager.TotalQuestsRemoved.Get());
        }

        private void OnQuestReplaceClicked(IQuest quest)
        {
            _questJournal.ReplaceQuest(quest);
            ServiceLocator.Main.Instance.PrefsManager.TotalQuestsReplaced.Increment();
            AnalyticsManager.Instance.SendQuestReplaced(ServiceLocator.Main.Instance.PrefsManager.TotalQuestsReplaced.Get());
        }

        private void OnQuestFinished(IQuest quest)
        {
            quest.RaiseFinished();
            // Only a golden-coin reward closes this window and opens the reward window with the
            // coin count; completion is counted and reported either way.
            var item = quest.Reward.FirstOrDefault(r => r.ItemId == ItemId.GoldenCoin);
            if(item != null)
            {
                // Hide clears all banners, including this one, before the reward window appears.
                Hide();
                GameUI.Instance.ShowRewardWindow(item.StackCount);
            }

            ServiceLocator.Main.Instance.PrefsManager.TotalQuestsCompleted.Increment();
            AnalyticsManager.Instance.SendQuestCompleted(ServiceLocator.Main.Instance.PrefsManager.TotalQuestsCompleted.Get());
        }

        private void Clear()
        {
            foreach(var banner in _bannerViews)
            {
                banner.QuestReplaced -= OnQuestReplaceClicked;
                banner.QuestRemoved -= OnQuestRemoveClicked;
                banner.QuestFinished -= OnQuestFinished;
                banner.Init(null);
                banner.Dispose();
                ServiceLocator.Main.Instance.PoolManager.Put(banner);
            }
            _bannerViews.Clear();
        }
    }
}
