using System;
using System.IO;
using System.Linq;
using System.Threading;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WELDAZO.Terraria.ServiceLocator;

namespace Terraria.Tests
{
    public sealed class GameSession : IDisposable
    {
        public const int DefaultFrameLimit = 3000;

        public GameSession()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "terraria-tests-" + Guid.NewGuid().ToString("N"));
            Launch();
        }

        public string DataPath { get; }

        public static GameSession StartMenu()
        {
            var session = new GameSession();
            session.WaitForMenu();
            return session;
        }

        public void Relaunch()
        {
            Launch();
            WaitForMenu();
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                EngineLoop.Step();
            }
        }

        public void StepUntil(Func<bool> condition, string what, int frameLimit = DefaultFrameLimit)
        {
            for (int i = 0; i < frameLimit; i++)
            {
                if (condition())
                {
                    return;
                }

                EngineLoop.Step();
                Thread.Sleep(1);
            }

            Assert.Fail($"Not reached in {frameLimit} frames: {what}");
        }

        public void Tap<T>(string button) where T : Component
        {
            Tap(Find<T>(), button);
        }

        public void Tap(Component view, string button)
        {
            view.GetComponentsInChildren<Button>().Single(b => b.name == button).OnPointerClick(null);
            Step();
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            var found = UnityEngine.Object.FindObjectOfType<T>();
            Assert.IsNotNull(found, $"No live {typeof(T).Name}");
            return found;
        }

        public void Dispose()
        {
            Close();
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }

        private void Launch()
        {
            Close();
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            Host.Scenes.Register();
            SceneManager.LoadScene(0);
        }

        private void WaitForMenu()
        {
            StepUntil(() => Main.Instance != null && Main.Instance.MenuInitialized, "menu initialized");
            Step(2);
        }

        private static void Close()
        {
            EngineLoop.Reset();
            if (Main.Instance?.PoolManager != null)
            {
                Main.Instance.Dispose();
            }

            Main.Instance = null;
        }
    }
}
