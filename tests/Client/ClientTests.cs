/*
 * End-to-end client tests in two fixtures. ClientMenuTests work from the menu windows and check
 * settings, language, quitting, the rate-us prompt and saving on exit. Several of them span a
 * Relaunch or RestartHost to show that a choice persists. ClientWorldTests check the HUD, camera,
 * rewarded video, FPS display, world map and debug panels inside a world. Buttons are pressed
 * through Session.Tap by their field name on a window found with GameSession.Find, and the game
 * advances with Step or StepUntil between actions.
 */
using System.Linq;
using NUnit.Framework;
using Terraria.Client.GUI;
using Terraria.Entities;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utilities;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Client.Advertising;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;

namespace Terraria.Tests.Client
{
    public class ClientMenuTests : MenuFixture
    {
        [Test]
        public void MusicVolumeIsKeptAndReachesSoundController()
        {
            AudioSource music = Session.MenuMusic();
            Session.Step(120);
            Session.Tap<PlayWindow>("_optionsButton");

            // The slider is picked by its object name. Setting its value alone must reach the
            // playing menu music.
            GameSession.Find<SettingsWindow>().GetComponentsInChildren<Slider>().Single(s => s.name == "_musicSlider").value = 0.25f;

            Assert.AreEqual(0.25f, music.volume);
            // After Relaunch the music source is looked up again and the menu is given 120 frames.
            // The stored volume must be applied to it and shown again on the slider.
            Session.Relaunch();
            music = Session.MenuMusic();
            Session.Step(120);
            Assert.AreEqual(0.25f, music.volume);
            Session.Tap<PlayWindow>("_optionsButton");
            Assert.AreEqual(0.25f, GameSession.Find<SettingsWindow>().GetComponentsInChildren<Slider>().Single(s => s.name == "_musicSlider").value);
        }

        [Test]
        public void ChosenLanguageChangesWindowTextAndSurvivesRestart()
        {
            Main.Instance.PrefsManager.FirstTimeComponent.Set(false);
            Assert.AreEqual("Enter player name", Session.PlayerNameHeader());
            Session.Tap<PlayWindow>("_backButton");
            Session.Tap<PlayWindow>("_languageButton");

            // Turning on the Russian toggle and leaving the window must re-translate the name
            // header. After Relaunch the choice must come back as the SystemLanguage.
            GameSession.Find<LanguageWindow>().GetComponentsInChildren<Toggle>().Single(t => t.name == "LanguageRU").isOn = true;
            Session.Tap<LanguageWindow>("_backButton");

            Assert.AreEqual("Введите имя игрока", Session.PlayerNameHeader());
            Session.Relaunch();
            Assert.AreEqual(SystemLanguage.Russian, Main.Instance.LocalizationController.SystemLanguage);
            Assert.AreEqual("Введите имя игрока", Session.PlayerNameHeader());
        }

        [Test]
        public void EscapeOnPlayWindowOpensQuitWindowWhoseButtonQuits()
        {
            // Escape toggles the quit window: open, then closed back to the play window, then open
            // again. So quit still refers to the open window when its button is tapped.
            Session.Escape();
            var quit = GameSession.Find<QuitWindow>();
            Assert.IsTrue(quit.IsOpen);
            Session.Escape();
            Assert.IsFalse(quit.IsOpen);
            Assert.IsTrue(GameSession.Find<PlayWindow>().IsOpen);
            Session.Escape();

            Session.Tap(quit, "_quitButton");

            Assert.IsTrue(EngineLoop.IsQuitting);
        }

        [Test]
        public void RateUsShowsOnThirdLaunchAndLaterStartsTheCountAgain()
        {
            // The window stays shut after the first restart and opens after the second. Choosing
            // later restarts the count, so the next restart shows nothing.
            Session.RestartHost();
            Assert.IsFalse(GameSession.Find<RateUsWindow>().IsOpen);
            Session.RestartHost();
            var rateUs = GameSession.Find<RateUsWindow>();
            Assert.IsTrue(rateUs.IsOpen);

            Session.Tap(rateUs, "_laterBtn");

            Assert.IsFalse(rateUs.IsOpen);
            Assert.IsTrue(GameSession.Find<PlayWindow>().IsOpen);
            Session.RestartHost();
            Assert.IsFalse(GameSession.Find<RateUsWindow>().IsOpen);
        }

        [Test]
        public void ExitThroughInGameMenuSavesAndReturnsToMenu()
        {
            Session.EnterNewWorld();
            Session.Walk(1, 60);
            Session.Step(60);
            // Leaving the in-game menu by its back button must close it. The player is then hurt
            // to half health, so the saved health differs from full.
            Session.Tap<PlayerHud>("_optionsButton");
            Session.Tap<InGameMenu>("_backToGameButton");
            Assert.IsFalse(GameSession.Find<GameUI>().ActiveWindow.IsOpen);
            var stats = Player.PlayerStatsController;
            stats.ReceiveDamage(stats.Health / 2, null, DamageType.Falling);
            float health = stats.Health;
            Vector2i position = Player.CurrentPosWorld;

            Session.Tap<PlayerHud>("_optionsButton");
            Session.Tap<InGameMenu>("_toMainMenuButton");

            // Scene index 1 with the menu initialised marks the return. Single requires exactly
            // one saved player and one saved world, holding the health and position from before
            // the exit.
            Session.StepUntil(() => SceneManager.GetActiveScene().buildIndex == 1 && Main.Instance.MenuInitialized, "back in the menu");
            PlayerData saved = WorldHelper.GetSavedPlayers(Main.Instance).Single();
            Assert.AreEqual(health, saved.Health);
            Assert.AreEqual(position, WorldHelper.GetSavedWorlds(Main.Instance).Single().SpawnPositions[saved.Id].SpawnPosition);
        }
    }

    public class ClientWorldTests : WorldFixture
    {
        [Test]
        public void HeartsFollowPlayerHealth()
        {
            var stats = Player.PlayerStatsController;
            float full = Session.HeartsFill();

            stats.ReceiveDamage(stats.Health / 2, null, DamageType.Falling);

            // Half the health must show as half the heart fill, within 0.5. Restore must bring
            // back the full fill exactly.
            Assert.AreEqual(full / 2, Session.HeartsFill(), 0.5f);
            stats.Restore();
            Assert.AreEqual(full, Session.HeartsFill());
        }

        [Test]
        public void CameraFollowsPlayerWalkingByJoystick()
        {
            float start = Player.TrPosition.x;

            // Thirty frames of walking must move the player more than one unit, and the camera
            // must match the player's x to within 0.01.
            Session.Walk(1, 30);

            Assert.Greater(Player.TrPosition.x, start + 1);
            Assert.AreEqual(Player.TrPosition.x, GameSession.Find<CameraController>().transform.position.x, 0.01f);
        }

        [Test]
        public void RewardedVideoPaysCoinsOnlyWhenAdIsWatched()
        {
            int coins = Session.Count(ItemId.GoldenCoin);
            Session.Tap<PlayerHud>("_rewardedVideoButton");
            Session.Tap<RewardedVideoWindow>("_watchButton");
            // With no video ready, watching pays nothing.
            Assert.AreEqual(coins, Session.Count(ItemId.GoldenCoin));

            // Once the video is marked ready, collecting the reward adds exactly RewardCost coins.
            // The window closes only some frames later, which StepUntil waits for.
            AdvertisingController.Instance.SetRewardedVideoReady(true);
            Session.Tap<PlayerHud>("_rewardedVideoButton");
            Session.Tap<RewardedVideoWindow>("_watchButton");
            var reward = GameSession.Find<FinishingRewardedVideoWindow>();
            Session.Tap(reward, "_collectButton");

            Assert.AreEqual(coins + AdvertisingController.Instance.RewardCost, Session.Count(ItemId.GoldenCoin));
            Session.StepUntil(() => !reward.IsOpen, "reward window closed after the coins flew");
        }

        [Test]
        public void FpsButtonInSettingsShowsFpsOnHud()
        {
            // The include-inactive flag finds the FPS text while it is still hidden.
            var fps = GameSession.Find<FPSDisplay>().GetComponentsInChildren<Text>(true).Single();
            Assert.IsFalse(fps.gameObject.activeInHierarchy);
            Session.Tap<PlayerHud>("_optionsButton");
            Session.Tap<InGameMenu>("_settingsButton");

            Session.Tap<SettingsWindow>("_fpsButton");

            // After 60 frames the counter shows text ending in FPS. The first Escape then leaves
            // settings for the in-game menu, and the second closes that menu.
            Session.Step(60);
            StringAssert.EndsWith(" FPS", fps.text);
            Assert.IsTrue(fps.gameObject.activeInHierarchy);
            Session.Escape();
            Assert.IsTrue(GameSession.Find<InGameMenu>().IsOpen);
            Session.Escape();
        }

        [Test]
        public void WorldMapTextureHasTileColoursAroundPlayer()
        {
            // Inside the world, Escape opens the in-game menu, and the map is opened from there.
            Session.Escape();
            Session.Tap<InGameMenu>("_worldMapButton");
            var window = GameSession.Find<WorldMapWindow>();
            RawImage left = window.GetComponentsInChildren<RawImage>().Single(i => i.name == "_rawImageLeft");
            RawImage right = window.GetComponentsInChildren<RawImage>().Single(i => i.name == "_rawImageRight");
            // The map images are filled some frames later. Both must hold a Texture2D before any
            // pixels are read.
            Session.StepUntil(() => left.texture is Texture2D && right.texture is Texture2D, "map drawn");

            Vector2i feet = Player.CurrentPosWorld;
            // Checks the 17 by 17 tiles around the player's feet, 289 pixels in all.
            for (int dx = -8; dx <= 8; dx++)
            {
                for (int dy = -8; dy <= 8; dy++)
                {
                    Vector2i pos = feet + new Vector2i(dx, dy);
                    // The world is split at half its width: columns left of it are read from the
                    // left image, the rest from the right. Both images are indexed by world column
                    // and row.
                    var texture = (Texture2D)(pos.x < Main.Instance.World.Size.x / 2 ? left : right).texture;
                    Assert.AreEqual(ExpectedColour(pos), (Color32)texture.GetPixel(pos.x, pos.y), $"pixel of {pos}");
                }
            }
            Session.Escape();
            Assert.IsFalse(window.IsOpen);
        }

        [Test]
        public void DebugWeatherRainButtonStartsRain()
        {
            // The panel is created in code and given one step before its button is tapped.
            var panel = new GameObject("DebugWeather").AddComponent<DebugWeather>();
            Session.Step();

            Session.Tap(panel, "_rainButton");

            Session.Step(60);
            Assert.IsTrue(Main.Instance.WeatherController.WeatherActive);
            // Stop must end the weather at once, with no steps in between.
            Session.Tap(panel, "_stopButton");
            Assert.IsFalse(Main.Instance.WeatherController.WeatherActive);
        }

        [Test]
        public void DebugTeleportMovesPlayer()
        {
            var panel = new GameObject("DebugTeleport").AddComponent<DebugTeleport>();
            panel.Init(Player);
            Session.Step();
            // Forty columns right of the player, typed into the panel's x and y fields as text.
            Vector2i target = Player.CurrentPosWorld + new Vector2i(40, 0);
            var fields = panel.GetComponentsInChildren<InputField>();
            fields.Single(f => f.name == "_xInputField").text = target.x.ToString();
            fields.Single(f => f.name == "_yInputField").text = target.y.ToString();

            Session.Tap(panel, "_teleportButton");

            Session.StepUntil(() => Player.CurrentPosWorld.x == target.x, "player teleported");
        }

        private static Color32 ExpectedColour(Vector2i pos)
        {
            TileData tile = Tile(pos);
            // A tile with no block, liquid or wall maps to the fixed sky colour.
            if (tile.TileId == ItemId.Air && !tile.ContainsLiquid && tile.WallId == ItemId.Air)
            {
                return new Color32(0, 150, 255, 255);
            }

            // Otherwise the colour comes from the block layer, else the liquid layer, else the
            // wall layer.
            Color32 colour = tile.TileSettings(tile.TileId != ItemId.Air ? ChunkletLayer.Main : tile.ContainsLiquid ? ChunkletLayer.Liquid : ChunkletLayer.Wall).Color;
            byte light = Main.Instance.World.GetLightData(pos).GetLightIntensity().Actual(255 / 2);
            // Each channel is scaled by the light value in integer arithmetic: a red of 200 at
            // light 127 gives 200 * 127 / 255 = 99.
            return new Color32((byte)(colour.r * light / 255), (byte)(colour.g * light / 255), (byte)(colour.b * light / 255), 255);
        }
    }
}
