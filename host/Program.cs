/*
 * Sets up and starts a headless run. Scenes.Register binds scene indices 0 to 3 to names and to
 * builder lambdas; each builder creates that scene's GameObjects and components, and the Empty
 * scene creates none. Main registers the scenes, loads scene 0, then hands control to
 * EngineLoop.Run with a frame count. Registration runs before LoadScene(0), so the splash scene's
 * builder is in place when it is loaded.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Game;
using WELDAZO.Terraria.Menu;

namespace Host
{
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.Register(0, "SplashScreen", () => new GameObject("SplashScreen").AddComponent<SplashScreenScene>());
            SceneManager.Register(1, "Menu", () =>
            {
                new GameObject("Main Camera").AddComponent<Camera>();
                new GameObject("MenuInitializer").AddComponent<MenuInitializer>();
            });
            SceneManager.Register(2, "Game", () =>
            {
                new GameObject("Main Camera").AddComponent<CameraController>();
                new GameObject("GameInitializer").AddComponent<GameInitializer>();
            });
            SceneManager.Register(3, "Empty", () => { });
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no arguments the frame count is 0; a first argument that is not an integer
            // makes int.Parse throw before any scene is registered.
            var frames = args.Length > 0 ? int.Parse(args[0]) : 0;
            Scenes.Register();
            SceneManager.LoadScene(0);
            EngineLoop.Run(frames);
            return 0;
        }
    }
}
