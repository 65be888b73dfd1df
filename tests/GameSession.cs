/*
 * Runs the game inside the test runner. Each session points Unity's persistent data path at its
 * own temporary folder, loads scene 0 and collects logged exceptions until it is disposed. Time
 * moves only when EngineLoop is stepped, so every helper that taps, moves a joystick or waits
 * steps frames, and StepUntil fails the test when its condition is not met in time. Close waits
 * for the worker threads, stops the pool, resets the loop and disposes Main. It runs before every
 * launch and on disposal, so each launch starts from a closed game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NUnit.Framework;
using Terraria.Client.GUI;
using Terraria.ThreadPool;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utilities.ThreadPool;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.ServiceLocator;

namespace Terraria.Tests
{
    public sealed partial class GameSession : IDisposable
    {
        /// <summary>
        /// Frames that StepUntil allows when no limit is given.
        /// </summary>
        public const int DefaultFrameLimit = 3000;

        public GameSession()
        {
            // A unique folder per session keeps saves from different sessions apart.
            DataPath = Path.Combine(Path.GetTempPath(), "terraria-tests-" + Guid.NewGuid().ToString("N"));
            // Subscribed before launching, so exceptions during startup are collected too.
            Application.logMessageReceived += OnLog;
            Launch();
        }

        public string DataPath { get; }

        public List<string> Exceptions { get; } = new List<string>();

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

        /// <summary>
        /// Single fails unless exactly one client player is in the world.
        /// </summary>
        public IPlayerClient Player => Main.Instance.World.Players.OfType<IPlayerClient>().Single();

        public void EnterNewWorld(string player = "Ann", string world = "Home")
        {
            // First-time is marked done, then the player and world names are typed into the enter
            // window after their create taps.
            Main.Instance.PrefsManager.FirstTimeComponent.Set(false);
            Tap<PlayWindow>("_playButton");
            Tap<PlayerWindow>("_createPlayerButton");
            Enter(player);
            Tap<WorldWindow>("_createWorldButton");
            Enter(world);
            WaitForWorld();
        }

        public void ReenterWorld(string player = "Ann", string world = "Home")
        {
            // The rate-us window is dismissed first when it is open.
            RateUsWindow rateUs = UnityEngine.Object.FindObjectOfType<RateUsWindow>();
            if (rateUs != null && rateUs.IsOpen)
            {
                Tap(rateUs, "_laterBtn");
            }

            Tap<PlayWindow>("_playButton");
            // Player and world are picked by the banner whose name label matches; Single fails
            // when none or several match.
            Tap(Banner<PlayerBannerView>("_playerName", player), "_button");
            Tap(Banner<WorldBanerView>("_worldName", world), "_button");
            WaitForWorld();
        }

        public void ExitToMenu()
        {
            Escape();
            Tap<InGameMenu>("_toMainMenuButton");
            // Waits for scene index 1 and an initialized menu, then two more frames.
            StepUntil(() => SceneManager.GetActiveScene().buildIndex == 1 && Main.Instance.MenuInitialized, "back in the menu");
            Step(2);
        }

        public void Walk(float direction, int frames)
        {
            ETCJoystick joystick = Player.PlayerHud.MovementJoystick;
            joystick.axisX.axisValue = direction;
            Step(frames);
            joystick.axisX.axisValue = 0;
        }

        public void PushMovementJoystick(Vector2 direction, Func<bool> done, int frameLimit = 600)
        {
            ETCJoystick joystick = Player.PlayerHud.MovementJoystick;
            joystick.axisX.axisValue = direction.x;
            joystick.axisY.axisValue = direction.y;
            try
            {
                StepUntil(done, $"the movement joystick pushed to {direction}", frameLimit);
            }
            finally
            {
                joystick.axisX.axisValue = 0;
                joystick.axisY.axisValue = 0;
            }
        }

        public void WalkToColumn(int x)
        {
            // The direction is the sign of the column difference. At the target column it is 0,
            // but the check is already true, so no frame is stepped.
            PushMovementJoystick(new Vector2(Math.Sign(x - Player.CurrentPosWorld.x), 0), () => Player.CurrentPosWorld.x == x, 300);
        }

        public void Escape()
        {
            // The simulated key is handled on the next frame.
            Input.SimulateKeyDown(KeyCode.Escape);
            Step();
        }

        public void Enter(string text)
        {
            Find<EnterWindow>().GetComponentInChildren<InputField>().text = text;
            Tap<EnterWindow>("_enterButton");
        }

        public static T Banner<T>(string label, string text) where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>()
                .Single(b => b.GetComponentsInChildren<Text>().Any(t => t.name == label && t.text == text));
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
                // Checked before each frame, so a condition already true returns without stepping;
                // the 1 ms sleep per frame lets background threads run.
                if (condition())
                {
                    return;
                }

                EngineLoop.Step();
                Thread.Sleep(1);
            }

            // Reached only after frameLimit frames without success, 3000 by default.
            Assert.Fail($"Not reached in {frameLimit} frames: {what}");
        }

        public static void WaitForWorkers()
        {
            // One high and one low priority task each signal once, and the wait ends when both
            // have run or after 30 seconds.
            using (var done = new CountdownEvent(2))
            {
                ThreadProcessor.Instance.AddTask(() => done.Signal(), Priority.High);
                ThreadProcessor.Instance.AddTask(() => done.Signal(), Priority.Low);
                done.Wait(TimeSpan.FromSeconds(30));
            }
        }

        public void Tap<T>(string button) where T : Component
        {
            Tap(Find<T>(), button);
        }

        public void Tap(Component view, string button)
        {
            // Clicks the one button of that name under the view, with no pointer data, then steps
            // a frame.
            view.GetComponentsInChildren<Button>().Single(b => b.name == button).OnPointerClick(null);
            Step();
        }

        public static string Label(Component view, string label)
        {
            // Inactive labels are searched too.
            return view.GetComponentsInChildren<Text>(true).Single(t => t.name == label).text;
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            var found = UnityEngine.Object.FindObjectOfType<T>();
            // Fails the test when no active object of that type exists.
            Assert.IsNotNull(found, $"No live {typeof(T).Name}");
            return found;
        }

        public void Dispose()
        {
            // Unsubscribes, closes the game and clears the data path variable; a folder that
            // cannot be deleted is left, its IOException ignored.
            Application.logMessageReceived -= OnLog;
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
            // The data path variable is set before scene 0 loads.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            Host.Scenes.Register();
            SceneManager.LoadScene(0);
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            // Every exception counts, but an error counts only when its message contains
            // "Exception"; the list is locked while adding.
            if (type == LogType.Exception || type == LogType.Error && condition.Contains("Exception"))
            {
                lock (Exceptions)
                {
                    Exceptions.Add(condition + Environment.NewLine + stackTrace);
                }
            }
        }

        private void WaitForWorld()
        {
            // The world is ready once the game is initialized, the world built and a player
            // present; two more frames follow.
            StepUntil(() => Main.Instance.GameInitialized && Main.Instance.World.WorldBuilded && Main.Instance.World.Players.Count > 0, "world built with the player");
            Step(2);
        }

        private void WaitForMenu()
        {
            StepUntil(() => Main.Instance != null && Main.Instance.MenuInitialized, "menu initialized");
            Step(2);
        }

        private static void Close()
        {
            WaitForWorkers();
            ThreadProcessor.Instance.StopPool();
            EngineLoop.Reset();
            // Main is disposed only when it exists with a pool manager, and the static reference
            // is cleared either way.
            if (Main.Instance?.PoolManager != null)
            {
                Main.Instance.Dispose();
            }

            Main.Instance = null;
        }
    }
}
