/*
 * Boots the gameplay scene as a Unity component that holds the scene's UI, particle manager and
 * screen maker references. Its Start coroutine caps the frame rate, creates the game-side Main,
 * waits for Main's initialization (given this component), then reports the scene load to
 * analytics.
 */
using System.Collections;
using WELDAZO.Terraria.Client.Analytics;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace WELDAZO.Terraria.Game
{
    public class GameInitializer : MonoBehaviour
    {
        [SerializeField]
        private GameUI _gameUi;
        public GameUI GameUI
        {
            get { return _gameUi; }
        }
        [SerializeField]
        private ParticleManager _particleManager;
        public ParticleManager ParticleManager
        {
            get { return _particleManager; }
        }
        [SerializeField]
        private ScreenMaker _screenMaker;
        public ScreenMaker ScreenMaker {
            get { return _screenMaker; }
        }

        private IEnumerator Start()
        {
            Application.targetFrameRate = 60;
            Main.CreateMainGame();
            // Yielding the nested coroutine holds the analytics call back until game
            // initialization has fully finished.
            yield return StartCoroutine(Main.Instance.InitializeGame(this));
            AnalyticsManager.Instance.SendSceneLoaded(SceneManager.GetActiveScene().name, Time.time);
            yield return null;
        }

        void OnApplicationFocus(bool hasFocus)
        {
            // The WorldBuilded check skips the water update when focus is lost before the world
            // exists, such as during loading.
            if (hasFocus == false && Main.Instance.World.WorldBuilded)
            {
                Main.Instance.World.UpdateWaterInWorldData();
            }
        }
    }
}
