using System;
using System.IO;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using WELDAZO.Terraria.ServiceLocator;

namespace Terraria.Tests
{
    public sealed class GameSession : IDisposable
    {
        public const int DefaultFrameLimit = 3000;

        public GameSession()
        {
            EngineLoop.Reset();
            Main.Instance = null;
            DataPath = Path.Combine(Path.GetTempPath(), "terraria-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            Host.Scenes.Register();
            SceneManager.LoadScene(0);
        }

        public string DataPath { get; }

        public static GameSession StartMenu()
        {
            var session = new GameSession();
            session.StepUntil(() => Main.Instance != null && Main.Instance.MenuInitialized, "menu initialized");
            session.Step(2);
            return session;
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
            }

            Assert.Fail($"Not reached in {frameLimit} frames: {what}");
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            var found = UnityEngine.Object.FindObjectOfType<T>();
            Assert.IsNotNull(found, $"No live {typeof(T).Name}");
            return found;
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Main.Instance?.Dispose();
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
