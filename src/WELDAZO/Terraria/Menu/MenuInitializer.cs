/*
 * Boots the menu scene as a Unity component holding the scene's world objects, loading screen,
 * sound controller, main menu window and pool manager. Its Start coroutine runs the startup steps
 * strictly in order: asset bundle setup and header loading, starting the thread pool, creating the
 * menu-side Main and waiting for its initialization, then analytics, advertising, unpausing and
 * updating the loading screen.
 */
using System.Collections;
using WELDAZO.AssetRefs;
using WELDAZO.Terraria.Client.Advertising;
using WELDAZO.Terraria.Client.Analytics;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Pool;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.SceneManagement;
using global::Terraria.ThreadPool;
namespace WELDAZO.Terraria.Menu
{
    public class MenuInitializer : MonoBehaviour
    {
        [SerializeField]
        private WorldObjects _worldObjects;
        public WorldObjects WorldObjects
        {
            get { return _worldObjects; }
        }
        [SerializeField]
        private LoadingScreenController _loadingScreen;
        public LoadingScreenController LoadingScreen
        {
            get { return _loadingScreen; }
        }
        [SerializeField]
        private SoundController _soundController;
        public SoundController SoundController
        {
            get { return _soundController; }
        }
        [SerializeField]
        private MainMenuWindow _mainMenu;
        public MainMenuWindow MainMenu
        {
            get { return _mainMenu; } 
        }
        [SerializeField]
        private PoolManager _poolManager;
        public PoolManager PoolManager
        {
            get { return _poolManager; }
        }

        private IEnumerator Start()
        {
            Application.targetFrameRate = 60;
            // Each yielded StartCoroutine waits for its step to finish, so Main is only created
            // after bundle headers are loaded.
            yield return StartCoroutine(BundleManager.Init());
            // The empty callback ignores progress reports.
            yield return StartCoroutine(BundleManager.LoadAllBundleHeadersAsync(f => { }));
            ThreadProcessor.Instance.StarPool();
            Main.CreateMainMenu();
            yield return StartCoroutine(Main.Instance.InitializeMenu(this));
            AnalyticsManager.Instance.SendSceneLoaded(SceneManager.GetActiveScene().name, Time.time);
            AdvertisingController.Instance.Init(true, true, true, true);
            // Unpausing and updating the loading screen come last, after menu initialization has
            // completed.
            Main.Instance.UnityEvents.Unpause();
            Main.Instance.LoadingScreen.UpdateProgress(LoadingScreenType.Blocker, string.Empty);
            yield return null;
        }
    }
}
