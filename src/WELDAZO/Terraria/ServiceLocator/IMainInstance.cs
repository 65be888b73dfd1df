/*
 * Service-locator contract that holds the game's shared managers (world, pools, building,
 * spawning, light, sound, UI and more) together with save and asset paths. It has two phases.
 * InitializeMenu and InitializeGame start them, and MenuInitialized and GameInitialized report
 * them. EjectMenu and EjectGame are the counterparts, and Dispose ends the instance. Events named
 * for inject, eject and disposal sit alongside a ConnectionStatus event that passes a bool.
 */
using System;
using System.Collections;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Client.Illumination;
using WELDAZO.Terraria.Client.Localization;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Client.Weather;
using WELDAZO.Terraria.Crafting;
using WELDAZO.Terraria.Entities.Tiles;
using WELDAZO.Terraria.Explosion;
using WELDAZO.Terraria.Game;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.Menu;
using WELDAZO.Terraria.Pool;
using WELDAZO.Terraria.Serialization;
using WELDAZO.Terraria.WorldDatas;
using WELDAZO.Terraria.WorldDatas.Spawn;
using Terraria.Client;
using Terraria.Client.GUI;
using Terraria.Generators;
using Utilities;

namespace WELDAZO.Terraria.ServiceLocator
{
    public interface IMainInstance
    {
        bool MenuInitialized { get; }
        bool GameInitialized { get; }
        /// <summary>
        /// TestMode and GuideSpawn are the only settable members here; every other property is
        /// read-only.
        /// </summary>
        bool TestMode { get; set; }
        bool GuideSpawn { get; set; }

        int GameLoadingSteps { get; }
        event Action MenuInjected;
        event Action MenuEjected;
        event Action GameInjected;
        event Action GameEjected;
        event Action Disposed;
        event Action<bool> ConnectionStatus;

        WorldObjects WorldObjects { get; }
        IPoolManager PoolManager { get; }
        IUnityEvents UnityEvents { get; }
        IWorldGenerator WorldGenerator { get; }
        IWorld World { get; }
        IBuildManager BuildManager { get; }
        ILoadingScreen LoadingScreen { get; }
        ISoundController SoundController { get; }
        DropManager DropManager { get; }
        ResourceManager ResourceManager { get; }
        ISpawnManager SpawnManager { get; }
        TileEntityManager TileEntityManager { get; }
        DayNightTimeManager DayNightManager { get; }
        ExplosionManager ExplosionManager { get; }
        ParticleManager ParticleManager { get; }
        CobwebManager CobwebManager { get; }
        PrefsManager PrefsManager { get; }
        LocalizationController LocalizationController { get; }
        DeviceAnalyzer DeviceAnalyzer { get; }
        IFloatingTextManager FloatingTextManager { get; }
        CraftManager CraftManager { get; }
        GameCenterController GameCenterController { get;  }
        WeatherController WeatherController { get; }
        IIlluminationManager IlluminationManager { get; }
        ScreenMaker ScreenMaker { get; }
        NotificationManager NotificationManager { get; }

        /// <summary>
        /// Five path strings sit beside the services; SaveFolder is exposed separately from
        /// EditorSavePath and MobileSavePath.
        /// </summary>
        string SaveFolder { get; }
        string StreamingAssetsPath { get; }
        string ApplicationDataPath { get; }
        string EditorSavePath { get; }
        string MobileSavePath { get; }

        /// <summary>
        /// Both initializers return IEnumerator instead of a plain result, so their work can be
        /// spread over several steps and advances as the caller iterates the result, for example as
        /// a Unity coroutine.
        /// </summary>
        IEnumerator InitializeMenu(MenuInitializer menuInitializer);
        IEnumerator InitializeGame(GameInitializer gameInitializer);
        void EjectMenu();
        void EjectGame();
        void Dispose();
    }
}
