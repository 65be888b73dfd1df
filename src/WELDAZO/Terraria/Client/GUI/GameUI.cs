/*
 * Acts as the hub for the in-game UI. It registers itself as a static instance, and Init wires up
 * button and state events from each window and from the advertising controller; OnDestroy unhooks
 * them. Windows report opening and closing through OnWindowStateTriggered, which pauses events and
 * disables player control while a window is open, records ActiveWindow and republishes the change
 * through WindowOpened. Escape either triggers the active window's back action or opens the
 * in-game menu. It also runs the timed death screen, the staged exit to the main menu and the
 * reward window shown after a rewarded video.
 */
using System;
using System.Collections;
using WELDAZO.Terraria.Client.Advertising;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Entities.Tiles;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Client.GUI;
using Terraria.Enums;
using Terraria.ThreadPool;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Random = UnityEngine.Random;

namespace WELDAZO.Terraria.Client.GUI
{
    public class GameUI : MonoBehaviour
    {
        [SerializeField] private InventoryGroupWindow _inventoryWindow;

        [SerializeField] private InGameMenu _inGameMenu;

        [SerializeField] private SettingsWindow _settingsWindow;

        [SerializeField] private global::Terraria.Client.GUI.DeathWindow _deathWindow;

        [SerializeField] private GuideWindow _guideWindow;

        [SerializeField] private AlertTextController _alertTextController;

        [SerializeField] private WorldMapWindow _worldMapWindow;

        [SerializeField] private RewardedVideoWindow _rewardedVideoWindow;

        [SerializeField] private FinishingRewardedVideoWindow _finishingRewardedVideoWindow;

        [SerializeField] private QuestWindow _questWindow;

        /// <summary>
        /// Seconds the death window stays up before the player is resurrected automatically.
        /// </summary>
        private readonly float _deathCorWait = 5f;

        /// <summary>
        /// ShowNPCWindow sets this to the NPC that was talked to. GuideWindow resets it to None
        /// when closed through its close button.
        /// </summary>
        public EntityId NpcEntityId = EntityId.None;

        private IPlayerClient _player;

        /// <summary>
        /// Written when a window closes and passed to WindowOpened with false. ActiveWindow itself
        /// is not cleared on close.
        /// </summary>
        private BaseWindow _previousActiveWindow = null;
        
        private IEnumerator screenshotEnumerator = null;
        
        /// <summary>
        /// True when the world map was opened from the in-game menu, false when it was opened
        /// through ShowWorldMap.
        /// </summary>
        private bool _worldMapOpenedFromMenu = false;

        private bool _considerInterstitial = false;
        
        public InventoryGroupWindow InventoryWindow => _inventoryWindow;

        public WorldMapWindow WorldMapWindow => _worldMapWindow;

        /// <summary>
        /// Set whenever a tracked window opens, and it still points at that window after it closes,
        /// so callers check IsOpen.
        /// </summary>
        public BaseWindow ActiveWindow { get; private set; }

        /// <summary>
        /// Assigned in Awake and cleared in OnDestroy. GuideWindow reaches the UI through it.
        /// </summary>
        public static GameUI Instance { get; private set; }

        /// <summary>
        /// Starts with empty delegates, so raising these events needs no null check even with no
        /// subscribers. The second argument is true on open and false on close.
        /// </summary>
        public event Action<BaseWindow, bool> WindowOpened = delegate { };
        public event Action<BaseWindow, bool> SubWindowOpened = delegate { };

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Mirrors the subscriptions made in Init. AdvertisingController.Instance must still exist
        /// when this object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            InventoryWindow.BackClicked -= ProcessInventory;
            _inGameMenu.ToMainMenuClicked -= ToMainMenuClicked;
            _inGameMenu.BackToGameClicked -= _inGameMenu.Hide;
            _inGameMenu.OpenSettingsClicked -= OnSettingsClicked;
            _inGameMenu.WorldMapClicked -= OnWorldMapClicked;
            _deathWindow.ToMainMenuClicked -= ToMainMenuClicked;
            _deathWindow.RespawnClicked -= RespawnClicked;
            _settingsWindow.BackClicked -= OnSettingsBackClicked;
            _rewardedVideoWindow.BackClicked -= OnRewardedVideoBackClicked;
            _finishingRewardedVideoWindow.StateTriggered -= OnWindowStateTriggered;
            _rewardedVideoWindow.WatchButtonClicked -= OnWatchButtonClicked;
            _rewardedVideoWindow.StateTriggered -= OnWindowStateTriggered;
            AdvertisingController.Instance.OnRewardVideoWatch -= OnRewardedVideoWatched;
            AdvertisingController.Instance.OnRewardVideoClosed -= OnRewardedVideoClosed;
            AdvertisingController.Instance.OnRewardVideoShown -= OnRewardedVideoClosed;
            AdvertisingController.Instance.OnRewardVideoFinished -= OnRewardedVideoFinished;
            AdvertisingController.Instance.OnInterstitialClose -= OnRewardedVideoClosed;

            _inGameMenu.StateTriggered -= OnWindowStateTriggered;
            _settingsWindow.StateTriggered -= OnWindowStateTriggered;
            InventoryWindow.StateTriggered -= OnWindowStateTriggered;
            _deathWindow.StateTriggered -= OnWindowStateTriggered;
            _guideWindow.StateTriggered -= OnWindowStateTriggered;

            _worldMapWindow.StateTriggered -= OnWindowStateTriggered;
            _worldMapWindow.BackClicked -= OnBackClicked;

            _questWindow.StateTriggered -= OnWindowStateTriggered;
            _questWindow.BackClicked -= OnBackClicked;

            InventoryWindow.SubWindowStateTriggered -= OnSubWindowStateTriggered;
            Instance = null;
        }

        private void Update()
        {
            // Escape does nothing at all in a tutorial world.
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape) && !Main.Instance.World.WorldData.IsTutorial)
            {
                if (ActiveWindow != null && ActiveWindow.IsOpen)
                {
                    // Lets the open window handle Escape as its own back action.
                    ActiveWindow.RaiseSystemBackButtonClicked();
                }
                else
                {
                    _inGameMenu.Show();
                }
            }
        }

        /// <summary>
        /// Hides the player HUD and waits a tenth of a second so frames render without it. It then
        /// saves a PNG named after the current event time into the screenshots folder, waits again
        /// and restores the HUD.
        /// </summary>
        private IEnumerator TakeScreenshot()
        {
            var hud = FindObjectOfType<PlayerHud>();
            hud.gameObject.SetActive(false);

            yield return new WaitForSeconds(0.1f);
            ScreenCapture.CaptureScreenshot($"{PathHelper.ScreenshotsSavePath()}/{Main.Instance.UnityEvents.Time.ToString()}.png");

            yield return new WaitForSeconds(0.1f);
            hud.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Must run before the windows are used. It hands the player to the inventory and the world
        /// map and subscribes the handlers that OnDestroy removes. Three advertising events
        /// (rewarded video closed, rewarded video shown and interstitial closed) share
        /// OnRewardedVideoClosed.
        /// </summary>
        public void Init(IPlayerClient player)
        {
            _player = player;
            InventoryWindow.Init(player);
            InventoryWindow.BackClicked += ProcessInventory;
            _inGameMenu.ToMainMenuClicked += ToMainMenuClicked;
            _inGameMenu.BackToGameClicked += _inGameMenu.Hide;
            _inGameMenu.OpenSettingsClicked += OnSettingsClicked;
            _inGameMenu.WorldMapClicked += OnWorldMapClicked;
            _deathWindow.ToMainMenuClicked += ToMainMenuClicked;
            _deathWindow.RespawnClicked += RespawnClicked;
            _inGameMenu.BackClicked += OnBackClicked;
            _settingsWindow.BackClicked += OnSettingsBackClicked;
            _rewardedVideoWindow.BackClicked += OnRewardedVideoBackClicked;
            _rewardedVideoWindow.StateTriggered += OnWindowStateTriggered;
            _rewardedVideoWindow.WatchButtonClicked += OnWatchButtonClicked;
            _finishingRewardedVideoWindow.StateTriggered += OnWindowStateTriggered;
            AdvertisingController.Instance.OnRewardVideoWatch += OnRewardedVideoWatched;
            AdvertisingController.Instance.OnRewardVideoClosed += OnRewardedVideoClosed;
            AdvertisingController.Instance.OnRewardVideoShown += OnRewardedVideoClosed;
            AdvertisingController.Instance.OnRewardVideoFinished += OnRewardedVideoFinished;
            AdvertisingController.Instance.OnInterstitialClose += OnRewardedVideoClosed;

            _inGameMenu.StateTriggered += OnWindowStateTriggered;
            _settingsWindow.StateTriggered += OnWindowStateTriggered;
            InventoryWindow.StateTriggered += OnWindowStateTriggered;
            _deathWindow.StateTriggered += OnWindowStateTriggered;
            _guideWindow.StateTriggered += OnWindowStateTriggered;

            _worldMapWindow.StateTriggered += OnWindowStateTriggered;
            _worldMapWindow.BackClicked += OnBackClicked;

            _questWindow.StateTriggered += OnWindowStateTriggered;
            _questWindow.BackClicked += OnBackClicked;

            InventoryWindow.SubWindowStateTriggered += OnSubWindowStateTriggered;

            _worldMapWindow.Init(_player.WorldMap);
        }

        /// <summary>
        /// Runs the death sequence as a coroutine on this component, so it stops if this object is
        /// disabled or destroyed.
        /// </summary>
        public void ShowDeathMenu()
        {
            StartCoroutine(DeathCoroutine());
        }
        
        public void ShowNPCWindow(ILivingCreature npc)
        {
            // Only the potion seller and the guide are handled; any other id leaves the window and
            // NpcEntityId unchanged. In the tutorial the id is still recorded even though no
            // window opens.
            switch (npc.EntityId)
            {
                case EntityId.PotionSeller:
                    if(!Main.Instance.World.WorldData.IsTutorial)
                        _guideWindow.Show(npc.EntityId);
                    NpcEntityId = EntityId.PotionSeller;
                    break;
                case EntityId.Guide:
                    if (!Main.Instance.World.WorldData.IsTutorial)
                        _guideWindow.Show(npc.EntityId);
                    NpcEntityId = EntityId.Guide;
                    break;
            }
            
        }

        public void ShowInGameMenu()
        {
            _inGameMenu.Show();
        }

        public void ShowRewardedVideoMenu()
        {
            _rewardedVideoWindow.Show();
        }

        /// <summary>
        /// Toggles the inventory. It serves as the inventory's back-button handler, so the window
        /// argument is not used.
        /// </summary>
        public void ProcessInventory(BaseWindow window)
        {
            if (InventoryWindow.IsOpen)
            {
                InventoryWindow.Hide();
                // Only a close outside the tutorial asks the ad controller for an interstitial,
                // which then applies its own time check.
                if (!Main.Instance.World.WorldData.IsTutorial)
                    AdvertisingController.Instance.ShowWithTimeCheckInterstitial(false);
            }
            else
            {
                InventoryWindow.Show();
            }
        }
        
        public void OpenChest(Chest chest)
        {
            InventoryWindow.ShowChest(chest);
        }

        public void OpenShop()
        {
            InventoryWindow.OpenShop();
        }

        public void ShowAlert(Text textField, string text, InfoView infoView)
        {
            _alertTextController.ShowAlert(textField, text, infoView);
        }

        public void ShowRewardWindow(int reward)
        {
            _finishingRewardedVideoWindow.Show(_player, reward);
        }
        /// <summary>
        /// Republishes changes to inventory sub-windows together with their current open state.
        /// </summary>
        private void OnSubWindowStateTriggered(BaseWindow window)
        {
            SubWindowOpened(window, window.IsOpen);   
        }
        
        private void OnSettingsClicked()
        {
            _inGameMenu.Hide();
            _settingsWindow.Show();
        }

        /// <summary>
        /// Goes back from settings to the in-game menu rather than straight to the game.
        /// </summary>
        private void OnSettingsBackClicked(BaseWindow obj)
        {
            _settingsWindow.Hide();
            _inGameMenu.Show();
        }

        private void OnRewardedVideoBackClicked(BaseWindow obj)
        {
            _rewardedVideoWindow.Hide();
        }

        private void OnRewardedVideoFinished(bool finished)
        {
            _considerInterstitial = false;
        }

        private void OnWatchButtonClicked()
        {
            _rewardedVideoWindow.Hide();
        }

        /// <summary>
        /// If the reward window is open, hiding it with its reward is queued on ThreadProcessor
        /// instead of running inside the advertising callback.
        /// </summary>
        private void OnRewardedVideoClosed()
        {
            _considerInterstitial = false;
            if (_finishingRewardedVideoWindow.IsOpen)
            {
                ThreadProcessor.Instance.AddTask(() =>
                {
                    _finishingRewardedVideoWindow.AutoHideWithReward();
                });
            }
             
        }

        /// <summary>
        /// Both steps, clearing the ad pause flag and opening the reward window with the
        /// controller's RewardCost, are queued on ThreadProcessor.
        /// </summary>
        private void OnRewardedVideoWatched()
        {
            _considerInterstitial = false;
            ThreadProcessor.Instance.AddTask(() =>
            {
                AdvertisingController.Instance.ResetPauseFlag();
                _finishingRewardedVideoWindow.Show(_player, AdvertisingController.Instance.RewardCost);
            });
        }

        /// <summary>
        /// The exit runs in stages. Loading screens go up, then the world removes the player. Its
        /// completion callback then queues a task that tears down chunks one by one before
        /// EjectGame.
        /// </summary>
        private void ToMainMenuClicked()
        {
            Main.Instance.LoadingScreen.Show(ChunkletCuller.VisibleChunks, LoadingScreenType.DestroyChunk);
            Main.Instance.LoadingScreen.Show(1, LoadingScreenType.Blocker);

            Main.Instance.World.ExitWorld(_player, (() =>
            {
                ThreadProcessor.Instance.AddTask(() =>
                {
                    new global::Utilities.Task(ExitToMenuCor(() => { Main.Instance.EjectGame(); }), true);
                });
            }));
        }

        private void OnWorldMapClicked()
        {
            _inGameMenu.Hide();
            _worldMapOpenedFromMenu = true;
            _worldMapWindow.Show(_player, false);
        }

        public void ShowWorldMap()
        {
            _inGameMenu.Hide();
            _worldMapOpenedFromMenu = false;
            _worldMapWindow.Show(_player, true);
        }

        public void ShowQuestJournal()
        {
            _inGameMenu.Hide();
            _questWindow.Show(_player.QuestJournal);
        }

        /// <summary>
        /// Destroys every world chunk with a quarter-second pause after each, waits half a second
        /// more, then calls onComplete. Example: 8 chunks take about 8 × 0.25 + 0.5 = 2.5 seconds.
        /// </summary>
        private IEnumerator ExitToMenuCor(Action onComplete)
        {
            foreach (var c in Main.Instance.World.Chunks)
            {
                Main.Instance.World.DestroyChunk(c.WorldPos);
                yield return new WaitForSeconds(0.25f);
            }

            yield return new WaitForSeconds(0.5f);

            onComplete?.Invoke();
        }

        /// <summary>
        /// Shows the death window for _deathCorWait seconds, then hides it and resurrects the
        /// player.
        /// </summary>
        private IEnumerator DeathCoroutine()
        {
            _deathWindow.Show();
            yield return new WaitForSeconds(_deathCorWait);
            _deathWindow.Hide();
            _player.Resurect();
        }

        /// <summary>
        /// The death window's respawn button resurrects the player at once.
        /// </summary>
        private void RespawnClicked()
        {
            _player.Resurect();
        }

        /// <summary>
        /// Hides ActiveWindow, not the window passed in, so it relies on the clicked window being
        /// the one opened last.
        /// </summary>
        private void OnBackClicked(BaseWindow window)
        {
            ActiveWindow.Hide();
        }

        /// <summary>
        /// Handles the state changes of every tracked window.
        /// </summary>
        private void OnWindowStateTriggered(BaseWindow window)
        {
            if (window.IsOpen)
            {
                // Opening any window stops player input and pauses game events before listeners
                // are told.
                _player.PlayerController.Disable();
                Main.Instance.UnityEvents.Pause();
                WindowOpened(window, true);
                ActiveWindow = window;
            }
            else
            {
                _player.PlayerController.Enable();
                
                // When ads have paused the app, closing a window does not resume events.
                if (!AdvertisingController.Instance.IsAppPausedByAds)
                {
                    Main.Instance.UnityEvents.Unpause();
                }
                
                _previousActiveWindow = window;
                WindowOpened(_previousActiveWindow, false);
            }
        }
    }
}
