/*
 * Drives the main menu: it owns every menu sub-window, wires their events in Awake, and moves
 * between them by hiding one window and showing another. Each window's StateTriggered updates
 * _activeWindow when the window reports open and _previousActiveWindow when it reports closed. The
 * back handlers for Delete and Enter reopen that previous window. Player creation and world
 * creation share the same EnterWindow: a handler is subscribed to EditEnded just before the window
 * is shown and removed afterward. Every path into play ends in LoadWorld, which extracts the
 * world, writes its data and hands control to the game world.
 */
using System;
using System.IO;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Serialization;
using Terraria.ThreadPool;
using Terraria.Entities;
using UnityEngine;
using Random = Utilities.RandomManager;
using WELDAZO.Terraria.WorldDatas;
using Utilities;
using Utilities.ThreadPool;
using Terraria.Enums;
using Terraria.Client.GUI;

namespace WELDAZO.Terraria.Client.GUI
{
    public class MainMenuWindow : BaseWindow
    {
        [SerializeField] private PlayWindow _playWindow;
        [SerializeField] private PlayerWindow _playerWindow;
        [SerializeField] private WorldWindow _worldWindow;
        [SerializeField] private DeleteWindow _deleteWindow;
        [SerializeField] private RateUsWindow _rateUsWindow;
        [SerializeField] private QuitWindow _quitWindow;
        [SerializeField] private EnterWindow _enterWindow;
        [SerializeField] private SettingsWindow _settingsWindow;
        [SerializeField] private CreditsWindow _creditsWindow;
        [SerializeField] private LanguageWindow _languageWindow;

        /// <summary>
        /// The last window that reported StateTriggered while open. Update sends Escape to it.
        /// </summary>
        private BaseWindow _activeWindow;
        /// <summary>
        /// The last window that reported StateTriggered while not open. Back handling for Delete
        /// and Enter reopens it, so it must be set before either of those dialogs can go back.
        /// </summary>
        private BaseWindow _previousActiveWindow;
        
        /// <summary>
        /// The player that was picked or just created. WorldWindow is reopened with this player
        /// when returning from Delete or Enter.
        /// </summary>
        private PlayerData _selectedPlayer;
        /// <summary>
        /// Holds the player being named between OnCreatePlayerRequested and OnPlayerNameEntered.
        /// </summary>
        private PlayerData _tempData;

        protected override void Awake()
        {
            base.Awake();
            
            _rateUsWindow.OnOpen += () =>
            {
                _playWindow.Hide();
            };

            _rateUsWindow.StateTriggered += OnStateTriggered;
            _rateUsWindow.BackClicked += OnBackClicked;
            // The rate-us window is shown first. Its OnOpen hides the play window, and going back
            // from it returns to the play window.
            _rateUsWindow.Show();
            
            _playWindow.StateTriggered += OnStateTriggered;
            _playerWindow.StateTriggered += OnStateTriggered;
            _worldWindow.StateTriggered += OnStateTriggered;
            _deleteWindow.StateTriggered += OnStateTriggered;
            _quitWindow.StateTriggered += OnStateTriggered;
            _enterWindow.StateTriggered += OnStateTriggered;
            _settingsWindow.StateTriggered += OnStateTriggered;
            _creditsWindow.StateTriggered += OnStateTriggered;
            _languageWindow.StateTriggered += OnStateTriggered;

            _playerWindow.BackClicked += OnBackClicked;
            _worldWindow.BackClicked += OnBackClicked;
            _deleteWindow.BackClicked += OnBackClicked;
            _quitWindow.BackClicked += OnBackClicked;
            _enterWindow.BackClicked += OnBackClicked;
            _settingsWindow.BackClicked += OnBackClicked;
            _creditsWindow.BackClicked += OnBackClicked;
            _languageWindow.BackClicked += OnBackClicked;

            _playWindow.PlayClicked += () =>
            {
                // On the first play the save folder is deleted with all its contents, and the flag
                // is cleared so this runs only once. The player then goes straight into a random
                // world instead of the player list.
                if (Main.Instance.PrefsManager.FirstTimeComponent.Get())
                {
                    var targetPath = PathHelper.SavePath();
                    if (Directory.Exists(targetPath))
                    {
                        Directory.Delete(targetPath, true);
                    }
                    Main.Instance.PrefsManager.FirstTimeComponent.Set(false);
                    _playWindow.Hide();
                    FirstTimePlayPressed();
                }
                else
                {
                    _playWindow.Hide();
                    _playerWindow.Show();
                }
            };

            _playWindow.TutorialClicked += () =>
            {
                _playWindow.Hide();
                // The first-time flag is cleared here as well, so a later Play goes to the player
                // list without wiping saves.
                Main.Instance.PrefsManager.FirstTimeComponent.Set(false);
                LoadRandomWorld(true);
            };
            
            _playWindow.SettingsClicked += () =>
            {
                _playWindow.Hide();
                _settingsWindow.Show();
            };
            
            _playWindow.SelectLanguageClicked += () =>
            {
                _playWindow.Hide();
                _languageWindow.Show();
            };
            
            _playerWindow.PlayerSelected += (PlayerData p) =>
            {
                _selectedPlayer = p;
                _playerWindow.Hide();
                _worldWindow.Show(p);
            };
            
            _settingsWindow.CreditsClicked += () =>
            {
                _settingsWindow.Hide();
                _creditsWindow.Show();
            };

            _playerWindow.CreatePlayerRequested += OnCreatePlayerRequested;

            _worldWindow.NewWorldClicked += OnNewWorldClicked;
            
            _worldWindow.WorldDeleteRequested += (WorldData w) =>
            {
                _worldWindow.Hide();
                _deleteWindow.Show(w);
            };
            
            // The world is removed from the list and its map file is deleted. WorldWindow is then
            // reopened with null rather than with the selected player.
            _deleteWindow.WorldDeleted += (WorldData w) =>
            {
                _worldWindow.DeleteWorld(w);
                Helper.DeleteMapFile(String.Empty, w.WorldId);
                _deleteWindow.Hide();
                _worldWindow.Show(null);
            };
            
            _playerWindow.PlayerDeleteRequested += (PlayerData p) =>
            {
                _playerWindow.Hide();
                _deleteWindow.Show(p);
            };
            
            // Works like world deletion: the player is removed from the list, the map file is
            // deleted, and the player list is shown again.
            _deleteWindow.PlayerDeleted += (PlayerData p) =>
            {
                _playerWindow.DeletePlayer(p);
                Helper.DeleteMapFile(p.Id, 0);
                _deleteWindow.Hide();
                _playerWindow.Show();
            };
            
            Main.Instance.SoundController.SetMenuSound();
        }

        private void FirstTimePlayPressed()
        {
            // The tutorial runs only when TutorialComponent currently reads false.
            LoadRandomWorld(!Main.Instance.PrefsManager.TutorialComponent.Get());
        }

        private void LoadRandomWorld(bool tutorial)
        {
            if (tutorial)
            {
                Main.Instance.PrefsManager.TutorialComponent.Set(false);
            }
            WorldHelper.CreateRandomWorld((worldName, worldId, seed) =>
            {
                // Three loading stages are queued before the world loads, with VisibleChunklets, 2
                // and 1 as their first argument.
                Main.Instance.LoadingScreen.Show(ChunkletCuller.VisibleChunklets, LoadingScreenType.RenderChunklet, String.Empty, false);
                Main.Instance.LoadingScreen.Show(2, LoadingScreenType.CreateMinimapTexture);
                Main.Instance.LoadingScreen.Show(1, LoadingScreenType.FillMinimapTexture);
                
                // A new player with starting health and mana and a random nickname is registered
                // and saved before the world loads, so this path needs no player selection.
                PlayerData data = new PlayerData(EntityId.Player, PlayerData.StartHealth, PlayerData.StartHealth,
                    PlayerData.StartMana, PlayerData.StartMana)
                {
                    Id = Helper.CreatePlayerId(),
                    Name = Main.Instance.LocalizationController.GetRandomNickName(),
                    IsNew = true
                };

                Main.Instance.World.RegisterPlayer(data);
                PlayerSerializer.Serialize(null, data, Main.Instance);

                LoadWorld(worldName, worldId, seed, tutorial, Difficulty.Normal);
            }, tutorial, null);
        }

        private void OnCreatePlayerRequested(PlayerData playerData)
        {
            _tempData = playerData;
            _enterWindow.EditEnded += OnPlayerNameEntered;
            _playerWindow.Hide();
            _enterWindow.Show(EnterNameWindowType.PlayerName);
        }

        private void OnPlayerNameEntered(string name, Difficulty difficulty)
        {
            // An empty or null name falls back to a random nickname. The difficulty argument is
            // not used for players.
            if (String.IsNullOrEmpty(name))
            {
                _tempData.Name = Main.Instance.LocalizationController.GetRandomNickName();
            }
            else
            {
                _tempData.Name = name;
            }
            // Removed here so that a later Enter click, for example when naming a world, does not
            // rename this player again.
            _enterWindow.EditEnded -= OnPlayerNameEntered;
            // The player is saved and registered, then set as the selected player, so WorldWindow
            // and back handling use it.
            PlayerSerializer.Serialize(null, _tempData, Main.Instance);
            Main.Instance.World.RegisterPlayer(_tempData);
            _selectedPlayer = _tempData;
            _enterWindow.Hide();
            _worldWindow.Show(_tempData);
        }

        private void OnNewWorldClicked()
        {
            _worldWindow.Hide();
            _enterWindow.EditEnded += OnWorldNameEntered;
            _enterWindow.Show(EnterNameWindowType.Worldname);
        }

        private void OnWorldNameEntered(string name, Difficulty difficulty)
        {
            // The typed name goes to world creation, and the difficulty chosen in EnterWindow is
            // passed on to LoadWorld.
            WorldHelper.CreateRandomWorld((worldName, worldId, seed) =>
            {
                Main.Instance.LoadingScreen.Show(ChunkletCuller.VisibleChunklets, LoadingScreenType.RenderChunklet, String.Empty, false);
                Main.Instance.LoadingScreen.Show(2, LoadingScreenType.CreateMinimapTexture);
                Main.Instance.LoadingScreen.Show(1, LoadingScreenType.FillMinimapTexture);
                // The handler stays subscribed until world creation calls back here.
                _enterWindow.EditEnded -= OnWorldNameEntered;
                LoadWorld(worldName, worldId, seed, false, difficulty);
            }, false, name);
        }

        private void LoadWorld(string worldName, int worldId, long seed, bool isTutorial, Difficulty difficulty)
        {
            WorldExtractor extractor = new WorldExtractor(worldId, PathHelper.GetRndBasedOnSeed(seed));

            // Runs after extraction and queues the remaining work at main-thread priority. The
            // extracted world data is read back and overwritten with the new name, id, seed,
            // flags, time and difficulty. It is then saved and passed to World.Init before the
            // menu is ejected.
            Action callback = () =>
            {
                ThreadProcessor.Instance.AddTask(() =>
                {
                    WorldData data = WorldSerializer.Deserialize(worldId, Main.Instance);

                    data.WorldName = worldName;
                    data.WorldId = worldId;
                    data.RandomSeed = seed;
                    data.IsNew = true;
                    data.IsTutorial = isTutorial;
                    data.Time = 300;
                    data.Difficulty = difficulty;
                
                    // Saved before World.Init, so the file on disk already holds these fields.
                    WorldSerializer.Serialize(data, Main.Instance);
                
                    Main.Instance.World.Init(data);
                    Main.Instance.EjectMenu();
                }, Priority.MainThread, null);
            };
            _worldWindow.Hide();
            extractor.Extract(callback);
        }

        private void Update()
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape triggers the back handling of the open active window, except on the play
                // screen. When no active window is open, or on the play screen, the quit dialog
                // opens.
                if (_activeWindow != null && _activeWindow.IsOpen && !(_activeWindow is PlayWindow))
                {
                    _activeWindow.RaiseSystemBackButtonClicked();
                }
                else
                {
                    _playWindow.Hide();
                    _quitWindow.Show();
                }
            }
        }

        /// <summary>
        /// Each window's back returns to a fixed parent: the player list to the play screen, the
        /// world list to the player list, and credits to settings. Settings, language, rate-us and
        /// quit all return to the play screen.
        /// </summary>
        private void OnBackClicked(BaseWindow window)
        {
            if (window is PlayerWindow)
            {
                // Leaving the player list drops the selected player.
                _selectedPlayer = null;
                _playerWindow.Hide();
                _playWindow.Show();
            }
            else
            if (window is WorldWindow)
            {
                _worldWindow.Hide();
                _playerWindow.Show();
            }
            else
            if (window is DeleteWindow)
            {
                // WorldWindow needs its player argument, so it is reopened with the selected
                // player. Any other previous window is reopened with the plain Show.
                if (_previousActiveWindow is WorldWindow)
                {
                    (_previousActiveWindow as WorldWindow).Show(_selectedPlayer);
                }
                else
                {
                    _previousActiveWindow.Show();
                }
                _deleteWindow.Hide();
            }
            else
            if (window is RateUsWindow)
            {
                _rateUsWindow.Hide();
                _playWindow.Show();
            }
            else
            if (window is QuitWindow)
            {
                _quitWindow.Hide();
                _playWindow.Show();
            }
            else
            if (window is EnterWindow)
            {
                if (_previousActiveWindow is WorldWindow)
                {
                    (_previousActiveWindow as WorldWindow).Show(_selectedPlayer);
                }
                else
                {
                    _previousActiveWindow.Show();
                }
                _enterWindow.Hide();
                // Both handlers are removed because either one might be subscribed. Removing a
                // handler that is not subscribed has no effect.
                _enterWindow.EditEnded -= OnPlayerNameEntered;
                _enterWindow.EditEnded -= OnWorldNameEntered;
            }
            else
            if (window is SettingsWindow)
            {
                _settingsWindow.Hide();
                _playWindow.Show();
            }
            else
            if (window is CreditsWindow)
            {
                _creditsWindow.Hide();
                _settingsWindow.Show();
            }
            else
            if (window is LanguageWindow)
            {
                _languageWindow.Hide();
                _playWindow.Show();
            }
        }

        /// <summary>
        /// Both fields are set only here, and each report replaces the older value. After two
        /// dialogs in a row, the earlier one is no longer remembered.
        /// </summary>
        private void OnStateTriggered(BaseWindow window)
        {
            if (!window.IsOpen)
            {
                _previousActiveWindow = window;
            }
            else
            {
                _activeWindow = window;
            }
        }
    }
}
