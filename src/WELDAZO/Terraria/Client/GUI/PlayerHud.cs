/*
 * Builds the in-game player overlay from one Init call. It hands the player's backpack, effect
 * manager and stats to the hotbar, hearts, mana and bubble widgets, hooks HUD buttons to game
 * menus, and subscribes to ad, window, effect and quest events to toggle the rewarded-video
 * button, the ad area and the quest badge. OnGameEjected drops the subscriptions it lists when the
 * game ends. InitTutorial adds tutorial handling and must follow Init, because it uses the stored
 * player client.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Client.Advertising;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Quests;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
    public class PlayerHud : MonoBehaviour
    {
        [SerializeField]
        private Button _optionsButton;

        [SerializeField]
        private HotbarViewer _hotbarViewer;

        [SerializeField]
        private HeartsController _heartsController;

        [SerializeField]
        private ManaController _manaController;

        [SerializeField]
        private BubblesController _bubblesController;

        [SerializeField]
        private EffectWindow _effectWindow;

        [SerializeField]
        private ETCJoystick _movementJoystick;

        [SerializeField]
        private ETCJoystick _digJoystick;

        [SerializeField]
        private Button _skipTutorialButton;

        [SerializeField]
        private Button _rewardedVideoButton;

        [SerializeField]
        private GameObject _rewardedVideo;

        [SerializeField]
        private GameObject _advertisingContainer;

        [SerializeField]
        private FPSDisplay _fpsDisplay;

        [SerializeField]
        private Button _questJournalButton;

        [SerializeField]
        private GameObject _questNotify;

        [SerializeField]
        private DebugSpawner _debugSpawner;

        [SerializeField]
        private DebugTeleport _debugTeleport;

        [SerializeField]
        private DebugBackpack _debugBackpack;

        [SerializeField]
        private DebugButtons _debugButtons;

        [SerializeField]
        private DebugThread _debugThread;

        [SerializeField]
        private DebugWeather _debugWeather;

        /// <summary>
        /// Set by Init; every handler below reads it, so none of them should run before Init.
        /// </summary>
        private IPlayerClient _playerClient;

        public HotbarViewer HotbarViewer { get { return _hotbarViewer; } }
        public ETCJoystick MovementJoystick { get { return _movementJoystick; } }
        public ETCJoystick DigJoystick { get { return _digJoystick; } }

        public void Init(IPlayerClient playerClient)
        {
            ServiceLocator.Main.Instance.GameEjected += OnGameEjected;
            _playerClient = playerClient;

            _optionsButton.onClick.AddListener(GameUI.Instance.ShowInGameMenu);
            _rewardedVideoButton.onClick.AddListener(GameUI.Instance.ShowRewardedVideoMenu);

            AdvertisingController.Instance.OnRewardVideoLoad += ActivateRewardedVideoButton;
            _hotbarViewer.InventoryButtonClicked += OnInventoryClicked;
            _hotbarViewer.HoldFinished += OnHotbarHoldFinished;
            _hotbarViewer.SlotSelected += OnHotbarSlotSelected;
            // The hotbar's handlers are attached before its Init call, so any event it raises
            // during Init is already handled here.
            _hotbarViewer.Init(playerClient.Backpack, playerClient.EffectManager);
            _heartsController.Init(_playerClient.PlayerStatsController);
            _manaController.Init(_playerClient.PlayerStatsController);
            _bubblesController.Init(_playerClient.PlayerStatsController);
            GameUI.Instance.WindowOpened += OnWindowOpened;
            _playerClient.EffectManager.EffectActivated += OnEffectActivated;
            _playerClient.EffectManager.EffectDeactivated += OnEffectDeactivated;
            // Sets the rewarded-video button to the current ad state now, since the load event
            // only covers ads that finish loading later.
            ActivateRewardedVideoButton();
            _questJournalButton.onClick.AddListener(QuestButtonClicked);
            _playerClient.QuestJournal.QuestAdded += OnQuestStatusChanged;
            _playerClient.QuestJournal.QuestCompleted += OnQuestStatusChanged;

            // The debug tool objects are destroyed on every Init, so they never remain in a
            // running HUD.
            Destroy(_debugSpawner.gameObject);
            Destroy(_debugTeleport.gameObject);
            Destroy(_debugBackpack.gameObject);
            Destroy(_debugButtons.gameObject);
            Destroy(_debugThread.gameObject);
            Destroy(_debugWeather.gameObject);
        }

        private void OnGameEjected()
        {
            // Unsubscribes itself too, so a later ejection does not call this handler again.
            ServiceLocator.Main.Instance.GameEjected -= OnGameEjected;
            _hotbarViewer.InventoryButtonClicked -= OnInventoryClicked;
            AdvertisingController.Instance.OnRewardVideoLoad -= ActivateRewardedVideoButton;
            GameUI.Instance.WindowOpened -= OnWindowOpened;
            _playerClient.EffectManager.EffectActivated -= OnEffectActivated;
            _playerClient.EffectManager.EffectDeactivated -= OnEffectDeactivated;
            _playerClient.QuestJournal.QuestAdded -= OnQuestStatusChanged;
            _playerClient.QuestJournal.QuestCompleted -= OnQuestStatusChanged;
        }

        private void QuestButtonClicked()
        {
            GameUI.Instance.ShowQuestJournal();
            _questNotify.SetActive(false);
        }

        private void OnQuestStatusChanged(IQuest obj)
        {
            // No badge appears while the quest window is already open; opening the journal through
            // the button clears the badge.
            if(GameUI.Instance.ActiveWindow is QuestWindow && GameUI.Instance.ActiveWindow.IsOpen)
                return;

            _questNotify.SetActive(true);
        }

        public void InitTutorial()
        {
            if(ServiceLocator.Main.Instance.World.WorldData.IsTutorial)
            {
                // Completion and skipping both go to the same handler, which undoes these
                // subscriptions and removes the skip button's listeners.
                _playerClient.TutorialController.TutorialCompleted += OnTutorialFinished;
                _playerClient.TutorialController.TutorialSkiped += OnTutorialFinished;
                _skipTutorialButton.gameObject.SetActive(true);
                _skipTutorialButton.onClick.AddListener(_playerClient.SkipTutorial);
                // Called here so the rewarded-video button is hidden while the world is a
                // tutorial.
                ActivateRewardedVideoButton();
            }
        }

        private void OnEffectActivated(Consumable consumable)
        {
            _effectWindow.AddEffect(consumable);
            _hotbarViewer.UpdateEffects();
        }

        private void OnEffectDeactivated(Consumable consumable)
        {
           // Only the hotbar is refreshed; the effect window is not told about the deactivation
           // here.
           _hotbarViewer.UpdateEffects();
        }

        private void OnTutorialFinished()
        {
            _playerClient.TutorialController.TutorialCompleted -= OnTutorialFinished;
            _playerClient.TutorialController.TutorialSkiped -= OnTutorialFinished;
            _skipTutorialButton.gameObject.SetActive(false);
            _skipTutorialButton.onClick.RemoveAllListeners();
            ActivateRewardedVideoButton();
        }

        private void OnWindowOpened(BaseWindow window, bool opened)
        {
            // The ad container follows the latest window event: hidden when a window opens, shown
            // again when one closes.
            _advertisingContainer.SetActive(!opened);
        }

        private void OnHotbarSlotSelected(Item item, bool selected)
        {
            // The selected flag is not used; any non-null item outside the tutorial shows its
            // description above the hotbar.
            if(item == null) return;
            if(ServiceLocator.Main.Instance.World.WorldData.IsTutorial)
                return;

            GameUI.Instance.ShowAlert(null, item.GetDescription(true, false), InfoView.AboveHotbar);
        }

        private void OnInventoryClicked()
        {
            GameUI.Instance.ProcessInventory(null);
        }

        private void OnHotbarHoldFinished(Item item, float holdTime)
        {
            if(holdTime < 1) return;
        }

        private void ActivateRewardedVideoButton()
        {
            // In a tutorial world the button stays hidden whatever the ad state.
            if(ServiceLocator.Main.Instance.World.WorldData.IsTutorial)
            {
                _rewardedVideo.gameObject.SetActive(false);
                return;
            }

            var show = AdvertisingController.Instance.IsRewardedVideoReady;

            // Skips SetActive when the button already matches the ad readiness.
            if(_rewardedVideo.gameObject.activeSelf == show)
                return;

            _rewardedVideo.gameObject.SetActive(show);
        }
    }
}
