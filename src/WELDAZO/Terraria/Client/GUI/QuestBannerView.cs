/*
 * Displays one slot of the quest journal as a pooled banner. Given a quest, it shows the title,
 * icon, progress and reward state; given null, it shows a placeholder with a countdown to the next
 * quest. Its replace, remove and reward buttons only raise events carrying the current quest,
 * leaving the action to whoever subscribed.
 */
using System;
using WELDAZO.Terraria.Quests;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Pool;

namespace WELDAZO.Terraria.Client.GUI
{
    public class QuestBannerView : MonoBehaviour, IPoolable
    {
        [SerializeField]
        private GameObject _questInfoContainer;

        [SerializeField]
        private GameObject _nextQuestContainer;

        [SerializeField]
        private Text _headerText;

        [SerializeField]
        private ProgressBar _progressBar;

        [SerializeField]
        private Button _replaceButton;

        [SerializeField]
        private Button _removeButton;

        [SerializeField]
        private Button _rewardButton;

        [SerializeField]
        private GameObject _rewardShine;

        [SerializeField]
        private Text _nextQuestText;

        [SerializeField]
        private Text _timeText;

        [SerializeField]
        private Image _questIcon;

        [SerializeField]
        private GameObject _iconContainer;

        /// <summary>
        /// Hours that must pass since the last quest change before Replace is offered instead of
        /// Remove.
        /// </summary>
        private readonly int _replaceTimeInHours = 4;

        public IQuest Quest { get; private set;}
        /// <summary>
        /// Each event starts with an empty handler, so Invoke works even when nobody has
        /// subscribed.
        /// </summary>
        public event Action<IQuest> QuestReplaced = quest => { };
        public event Action<IQuest> QuestRemoved = quest => { };
        public event Action<IQuest> QuestFinished = quest => { };

        private void Awake()
        {
            _progressBar.Init(global::Terraria.Enums.ProgressBarType.Tiled, 500);
            _progressBar.ResetBar();

            // The lambdas read Quest at click time, so after Init with another quest the same
            // listeners report the new one.
            _replaceButton.onClick.AddListener(() => 
            { 
                QuestReplaced.Invoke(Quest); 
            });

            _removeButton.onClick.AddListener(() => 
            { 
                QuestRemoved.Invoke(Quest); 
            });

            _rewardButton.onClick.AddListener(() => 
            { 
                QuestFinished.Invoke(Quest); 
            });
        }

        public void Init(IQuest quest)
        {
            Quest = quest;
            _rewardButton.interactable = Quest != null && Quest.Completed;
            _rewardButton.gameObject.SetActive(Quest != null);
            _rewardShine.SetActive(Quest != null && Quest.Completed);
            _iconContainer.SetActive(Quest != null);

            if(quest == null)
            {
                _questInfoContainer.SetActive(false);
                _nextQuestContainer.SetActive(true);
                
                // The icon texture comes from ScreenMaker.MakeIcon, which creates a new texture on
                // each call, so clearing the slot destroys it.
                if(_questIcon.sprite != null)
                {
                    Destroy(_questIcon.sprite.texture);
                }

                return;
            }
            
            _questInfoContainer.SetActive(true);
            _nextQuestContainer.SetActive(false);
            UpdateButtons();

            switch(quest.QuestType)
            {
                case QuestType.Kill:
                    var killQuest = quest as KillQuest;
                    _headerText.text = quest.Title;
                    _questIcon.preserveAspect = true;
                    // Only kill quests get a rendered icon, made from the quest's NecessaryEntity;
                    // collect quests set just the header.
                    _questIcon.sprite = ServiceLocator.Main.Instance.ScreenMaker.MakeIcon(killQuest.NecessaryEntity.Key);
                    break;
                case QuestType.Collect:
                    _headerText.text = quest.Title;
                    break;
            }

            _progressBar.SetProgress(quest.CurrentProgress, quest.TotalProgress);
            _progressBar.UpdateText(string.Format("{0}/{1}", quest.CurrentProgress, quest.TotalProgress));
        }

        public void SetTime(double hours)
        {
            var span = TimeSpan.FromHours(hours);
            // The minutes placeholder ** is replaced before *, so the single-star pass cannot
            // consume half of it. For 1.5 hours the span is 01:30, giving 30 for ** and 01 for *.
            _timeText.text = ServiceLocator.Main.Instance.LocalizationController.GetDescription(global::Terraria.Enums.UIText.Time).Replace("**", string.Format("{0:mm}", span)).Replace("*", string.Format("{0:hh}", span));
        }

        public void UpdateButtons()
        {
            // LastQuestChanged holds ticks, which are turned back into a DateTime. For example, a
            // change 3 hours ago shows Remove, and one 5 hours ago shows Replace.
            var canReplace = (DateTime.UtcNow - new DateTime(ServiceLocator.Main.Instance.PrefsManager.LastQuestChanged.Get())).TotalHours > _replaceTimeInHours;
            _replaceButton.gameObject.SetActive(canReplace);
            _removeButton.gameObject.SetActive(!canReplace);
        }

        /// <summary>
        /// The pool hooks only toggle the object's active state; IsCached is left for the pool to
        /// manage.
        /// </summary>
        public void OnGetFromPool()
        {
            gameObject.SetActive(true);
        }

        public void OnPutToPool()
        {
            gameObject.SetActive(false);
        }

        public void OnPoolInitialize()
        {
        }

        public void Dispose()
        {
        }

        public bool IsCached { get; set; }
    }
}
