/*
 * Holds the single game-wide service container and builds it in two coroutine phases. Main creates
 * a MainInstance, whose constructor publishes itself as Main.Instance. InitializeMenu then finds
 * or instantiates the scene services and creates the world. InitializeGame depends on the pool
 * manager and world from the menu phase; it creates the gameplay managers and builds the world
 * around the spawn point. Each phase ends by setting its flag and raising its event, the eject
 * methods reverse this and load another scene, and Dispose clears everything including
 * Main.Instance.
 */
using System;
using System.Collections;
using System.Linq;
using ADTimer;
using DilmerGames.Core.Singletons;
using Terraria;
using Terraria.Client;
using Terraria.Client.GUI;
using WELDAZO.Terraria.Client.Weather;
using Terraria.Enums;
using Terraria.Generators;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Crafting;
using WELDAZO.Terraria.Entities.Tiles;
using WELDAZO.Terraria.Explosion;
using WELDAZO.Terraria.Game;
using WELDAZO.Terraria.Generators;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.Menu;
using WELDAZO.Terraria.Pool;
using WELDAZO.Terraria.Serialization;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities;
using ThreadPool = Terraria.ThreadPool.ThreadProcessor;
using Utils = Utilities.Utils;

namespace WELDAZO.Terraria.ServiceLocator
{
    public class Main
    {
        private static readonly object Lock = new object();

        public Main()
        {
            
        }

        /// <summary>
        /// Set by the MainInstance constructor and cleared by Dispose; the Create methods build a
        /// new instance only while this is null.
        /// </summary>
        public static IMainInstance Instance { get; set; }

        /// <summary>
        /// Both Create methods rely on the MainInstance constructor to register itself, so the
        /// created object is not kept here.
        /// </summary>
        public static void CreateMainMenu()
        {
            if (Instance == null)
            {
                lock (new object())
                {
                    new MainInstance();
                }
            }
        }

        public static void CreateMainGame()
        {
            if (Instance == null)
            {
                lock (Lock)
                {
                    new MainInstance();
                }
            }
        }
    }

    public class MainInstance : IMainInstance
    {
        /// <summary>
        /// Counts whole in-game minutes for analytics, advanced by OnTicked.
        /// </summary>
        private int _minutesInGame;

        /// <summary>
        /// Constructing an instance replaces Main.Instance, so the newest instance becomes the
        /// global one.
        /// </summary>
        public MainInstance()
        {
            Main.Instance = this;
        }

        public int GameLoadingSteps => 4;
        public IWorld World { get; private set; }
        public WorldObjects WorldObjects { get; private set; }
        public IPoolManager PoolManager { get; private set; }
        public IUnityEvents UnityEvents { get; private set; }
        public IWorldGenerator WorldGenerator { get; private set; }
        public IBuildManager BuildManager { get; private set; }
        public DropManager DropManager { get; private set; }
        public global::Terraria.Client.ResourceManager ResourceManager { get; private set; }
        public ILoadingScreen LoadingScreen { get; private set; }
        public ISoundController SoundController { get; private set; }
        public WELDAZO.Terraria.WorldDatas.Spawn.ISpawnManager SpawnManager { get; private set; }
        public WELDAZO.Terraria.Entities.Tiles.TileEntityManager TileEntityManager { get; private set; }
        public DayNightTimeManager DayNightManager { get; private set; }
        public ExplosionManager ExplosionManager { get; private set; }
        public WELDAZO.Terraria.Client.Particles.ParticleManager ParticleManager { get; private set; }
        public WELDAZO.Terraria.Entities.Tiles.CobwebManager CobwebManager { get; private set; }
        public PrefsManager PrefsManager { get; private set; }
        public Terraria.Client.Localization.LocalizationController LocalizationController { get; private set; }
        public DeviceAnalyzer DeviceAnalyzer { get; private set; }
        public IFloatingTextManager FloatingTextManager { get; private set; }
        
        public CraftManager CraftManager { get; private set; }
        public GameCenterController GameCenterController { get; private set; }
        public WeatherController WeatherController { get; private set; }
        public WELDAZO.Terraria.Client.Illumination.IIlluminationManager IlluminationManager { get; private set; }
        public ScreenMaker ScreenMaker { get; private set; }
        public NotificationManager NotificationManager { get; private set; }
        public string SaveFolder { get; private set; }
        public string EditorSavePath { get; private set; }
        public string MobileSavePath { get; private set; }
        public string StreamingAssetsPath { get; private set; }
        public string ApplicationDataPath { get; private set; }
        public bool MenuInitialized { get; private set; }
        public bool GameInitialized { get; private set; }
        public bool TestMode { get; set; }
        public bool GuideSpawn { get; set; }

        /// <summary>
        /// Coroutine; each yield return null pauses until the next frame, spreading setup across
        /// frames. For each scene service, an existing object in the scene is used first and the
        /// initializer's prefab is instantiated only as a fallback; services already set by an
        /// earlier run are kept.
        /// </summary>
        public IEnumerator InitializeMenu(Terraria.Menu.MenuInitializer menuInitializer)
        {
            SaveFolder = "save";
            StreamingAssetsPath = Application.streamingAssetsPath;
            ApplicationDataPath = Application.dataPath;
            EditorSavePath = $"{SaveFolder}/adventaria";
            MobileSavePath = $"{Application.persistentDataPath}/{SaveFolder}/adventaria";
            GuideSpawn = true;
            new Task(CheckInternetConnection, true);
            if (PrefsManager == null)
            {
                PrefsManager = new PrefsManager();
            }

            DeviceAnalyzer = new DeviceAnalyzer();
            GameCenterController = new GameCenterController(this);
            if (UnityEvents == null)
            {
                UnityEvents = UnityEngine.Object.FindObjectOfType<UnityEvents>() ??
                              new GameObject("UnityEvents").AddComponent<UnityEvents>();
                // Subscribed only when UnityEvents is first resolved, so running the menu setup
                // again doesn't add a second tick handler.
                UnityEvents.OnTick += OnTicked;
            }

            yield return null;
            if (WorldObjects == null)
            {
                WorldObjects = UnityEngine.Object.FindObjectOfType<WorldObjects>();
            }

            if (menuInitializer.WorldObjects != null && WorldObjects == null)
            {
                WorldObjects = UnityEngine.Object.Instantiate(menuInitializer.WorldObjects);
            }

            LocalizationController = new Terraria.Client.Localization.LocalizationController();
            NotificationManager = new NotificationManager();
            yield return null;
            // Requires WorldObjects to be resolved by the steps above, as its item box is read
            // here.
            ItemSet.LoadItems(WorldObjects.ItemBox, UnityEvents);
            CraftManager = new CraftManager();
            yield return null;
            if (LoadingScreen == null)
            {
                LoadingScreen = UnityEngine.Object.FindObjectOfType<LoadingScreenController>();
            }

            if (menuInitializer.LoadingScreen != null && LoadingScreen == null)
            {
                LoadingScreen = UnityEngine.Object.Instantiate<LoadingScreenController>(menuInitializer.LoadingScreen);
            }

            yield return null;
            if (SoundController == null)
            {
                SoundController = UnityEngine.Object.FindObjectOfType<Terraria.Client.Sound.SoundController>();
            }

            yield return null;
            if (menuInitializer.SoundController != null && SoundController == null)
            {
                SoundController = UnityEngine.Object.Instantiate(menuInitializer.SoundController);
            }

            yield return null;
            if (menuInitializer.MainMenu != null && UnityEngine.Object.FindObjectOfType<MainMenuWindow>() == null)
            {
                UnityEngine.Object.Instantiate(menuInitializer.MainMenu);
            }

            yield return null;
            // Both the scene path and the prefab path call Init before InitializeMenu, and the
            // prefab path runs only when no pool manager was found.
            if (PoolManager == null)
            {
                PoolManager = UnityEngine.Object.FindObjectOfType<PoolManager>();
                if (PoolManager != null)
                {
                    PoolManager.Init(this);
                    PoolManager.InitializeMenu();
                }
            }

            if (menuInitializer.PoolManager != null && PoolManager == null)
            {
                PoolManager = UnityEngine.Object.Instantiate(menuInitializer.PoolManager);
                PoolManager.Init(this);
                PoolManager.InitializeMenu();
            }

            yield return null;
            // The world is created last, so MenuInjected listeners see every menu service and the
            // world in place.
            World = new World(this, WorldType.Endless, 5);
            MenuInitialized = true;
            MenuInjected.Invoke();
        }

        /// <summary>
        /// A minute is counted every 1200 ticks (20 * 60): tick 1200 reports 1 minute and tick 2400
        /// reports 2. Tick 0 is skipped so the counter doesn't advance at start.
        /// </summary>
        private void OnTicked(long tick)
        {
            if (tick == 0) return;
            if (tick % (20 * 60) == 0)
            {
                _minutesInGame++;
                Client.Analytics.AnalyticsManager.Instance.SendTimeSpent(_minutesInGame);
            }
        }

        /// <summary>
        /// Requires InitializeMenu to have run, since it uses the PoolManager and World created
        /// there. The gameplay managers are created in one frame, then UI, particles, weather and
        /// world building follow on later frames.
        /// </summary>
        public IEnumerator InitializeGame(Terraria.Game.GameInitializer gameInitializer)
        {
            new Task(CheckInternetConnection, true);
            ResourceManager = new global::Terraria.Client.ResourceManager();
            BuildManager = new BuildManager(this);
            PoolManager.InitializeGame();
            WorldGenerator = new WorldGenerator(this);
            DropManager = new DropManager(this);
            SpawnManager = new Terraria.WorldDatas.Spawn.SpawnManager(this);
            TileEntityManager = new Terraria.Entities.Tiles.TileEntityManager(this);
            DayNightManager = new DayNightTimeManager(this);
            ExplosionManager = new ExplosionManager(this);
            CobwebManager = new Terraria.Entities.Tiles.CobwebManager(this);
            FloatingTextManager = new FloatingTextManager(this);
            yield return null;
            if (gameInitializer.GameUI != null)
            {
                UnityEngine.Object.Instantiate(gameInitializer.GameUI);
            }
            yield return null;
            if (gameInitializer.ParticleManager != null)
            {
                ParticleManager = UnityEngine.Object.Instantiate<WELDAZO.Terraria.Client.Particles.ParticleManager>(gameInitializer.ParticleManager);
            }
            // Init runs only when a particle manager exists, meaning the initializer supplied one
            // or one was set earlier.
            if (ParticleManager != null)
            {
                ParticleManager.Init(this);
            }
            yield return null;
            WeatherController = new WeatherController(this);
            // With saved players, the first player's spawn info is used, falling back to the
            // origin if it has none; with no players, the world's spawn position is used.
            Vector2i spawnPosition = World.PlayerDatas.Count > 0
                ? World.WorldData.GetSpawnInfo(World.PlayerDatas.First().Id)?.SpawnPosition ?? Vector2i.Zero
                : World.WorldData.WorldSpawnPosition;
            // The spawn position is converted to chunk coordinates before the world is built
            // around it.
            WorldGenerator.BuildWorld(Helpers.Helper.WorldToChunkPosition(spawnPosition));
            yield return null;
            IlluminationManager = new WELDAZO.Terraria.Client.Illumination.IlluminationManager(this);
            yield return null;
            if (gameInitializer.ScreenMaker != null)
            {
                ScreenMaker = UnityEngine.Object.Instantiate(gameInitializer.ScreenMaker);
            }

            GameInitialized = true;
            GameInjected.Invoke();
        }

        /// <summary>
        /// Loops while the application plays: a web request is made, success means no error, the
        /// result is raised through ConnectionStatus, and the next check follows 15 seconds later.
        /// </summary>
        private IEnumerator CheckInternetConnection()
        {
            while (Application.isPlaying)
            {
                WWW www = new WWW("http://google.com");
                yield return www;
                bool connected = www.error == null;
                ConnectionStatus.Invoke(connected);
                yield return new WaitForSeconds(15f);
            }
        }

        /// <summary>
        /// Teardown is deferred by one frame; the flag and MenuEjected change only then, just
        /// before the menu pools are cleared and scene 2 loads.
        /// </summary>
        public void EjectMenu()
        {
            Utils.SkipFrames(1, () =>
            {
                MenuInitialized = false;
                MenuEjected.Invoke();
                PoolManager.ClearMenu();
                SceneManager.LoadSceneAsync(2);                
            });
            
        }

        /// <summary>
        /// Unlike EjectMenu, the flag and GameEjected change at once, while stopping the thread
        /// pool, clearing pools and loading scene 1 wait one frame.
        /// </summary>
        public void EjectGame()
        {
            GameInitialized = false;
            GameEjected.Invoke();
            Utils.SkipFrames(1, () =>
            {
                ThreadPool.Instance.StopPool();
                PoolManager.ClearGame();
                Entities.Actions.CreatureAction.ClearPool();
                SceneManager.LoadSceneAsync(1);                
            });
        }

        /// <summary>
        /// Runs immediately with no frame delay and clears both pool sets. Main.Instance is nulled
        /// last, so a following Create call builds a new container.
        /// </summary>
        public void Dispose()
        {
            MenuInitialized = false;
            GameInitialized = false;
            ThreadPool.Instance.StopPool();
            PoolManager.ClearMenu();
            PoolManager.ClearGame();
            Disposed.Invoke();
            Main.Instance = null;
        }

        #region Events

        /// <summary>
        /// Every event starts with an empty handler, so Invoke calls on them never meet a null
        /// delegate.
        /// </summary>
        public event Action MenuInjected = () => { };
        public event Action MenuEjected = () => { };

        public event Action GameInjected = () => { };
        public event Action GameEjected = () => { };

        public event Action Disposed = () => { };
        public event Action<bool> ConnectionStatus = a => { };

        #endregion
    }
}
