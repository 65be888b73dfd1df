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
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;

namespace Terraria.Tests.Client
{
    public class ClientMenuTests
    {
        private GameSession _session;

        [SetUp]
        public void SetUp()
        {
            _session = GameSession.StartMenu();
        }

        [TearDown]
        public void TearDown()
        {
            _session.Dispose();
        }

        [Test]
        public void MusicVolumeIsKeptAndReachesSoundController()
        {
            AudioSource music = _session.MenuMusic();
            _session.Step(120);
            _session.Tap<PlayWindow>("_optionsButton");

            GameSession.Find<SettingsWindow>().GetComponentsInChildren<Slider>().Single(s => s.name == "_musicSlider").value = 0.25f;

            Assert.AreEqual(0.25f, music.volume);
            _session.Relaunch();
            music = _session.MenuMusic();
            _session.Step(120);
            Assert.AreEqual(0.25f, music.volume);
            _session.Tap<PlayWindow>("_optionsButton");
            Assert.AreEqual(0.25f, GameSession.Find<SettingsWindow>().GetComponentsInChildren<Slider>().Single(s => s.name == "_musicSlider").value);
            Assert.IsEmpty(_session.Exceptions);
        }

        [Test]
        public void ChosenLanguageChangesWindowTextAndSurvivesRestart()
        {
            Main.Instance.PrefsManager.FirstTimeComponent.Set(false);
            Assert.AreEqual("Enter player name", _session.PlayerNameHeader());
            _session.Tap<PlayWindow>("_backButton");
            _session.Tap<PlayWindow>("_languageButton");

            GameSession.Find<LanguageWindow>().GetComponentsInChildren<Toggle>().Single(t => t.name == "LanguageRU").isOn = true;
            _session.Tap<LanguageWindow>("_backButton");

            Assert.AreEqual("Введите имя игрока", _session.PlayerNameHeader());
            _session.Relaunch();
            Assert.AreEqual(SystemLanguage.Russian, Main.Instance.LocalizationController.SystemLanguage);
            Assert.AreEqual("Введите имя игрока", _session.PlayerNameHeader());
        }

        [Test]
        public void EscapeOnPlayWindowOpensQuitWindowWhoseButtonQuits()
        {
            _session.Escape();
            var quit = GameSession.Find<QuitWindow>();
            Assert.IsTrue(quit.IsOpen);
            _session.Escape();
            Assert.IsFalse(quit.IsOpen);
            Assert.IsTrue(GameSession.Find<PlayWindow>().IsOpen);
            _session.Escape();

            _session.Tap(quit, "_quitButton");

            Assert.IsTrue(EngineLoop.IsQuitting);
        }

        [Test]
        public void RateUsShowsOnThirdLaunchAndLaterStartsTheCountAgain()
        {
            _session.RestartHost();
            Assert.IsFalse(GameSession.Find<RateUsWindow>().IsOpen);
            _session.RestartHost();
            var rateUs = GameSession.Find<RateUsWindow>();
            Assert.IsTrue(rateUs.IsOpen);

            _session.Tap(rateUs, "_laterBtn");

            Assert.IsFalse(rateUs.IsOpen);
            Assert.IsTrue(GameSession.Find<PlayWindow>().IsOpen);
            _session.RestartHost();
            Assert.IsFalse(GameSession.Find<RateUsWindow>().IsOpen);
        }

        [Test]
        public void ExitThroughInGameMenuSavesAndReturnsToMenu()
        {
            _session.EnterNewWorld();
            _session.Walk(1, 60);
            _session.Step(60);
            _session.Tap<PlayerHud>("_optionsButton");
            _session.Tap<InGameMenu>("_backToGameButton");
            Assert.IsFalse(GameSession.Find<GameUI>().ActiveWindow.IsOpen);
            var stats = _session.Player.PlayerStatsController;
            stats.ReceiveDamage(stats.Health / 2, null, DamageType.Falling);
            float health = stats.Health;
            Vector2i position = _session.Player.CurrentPosWorld;

            _session.Tap<PlayerHud>("_optionsButton");
            _session.Tap<InGameMenu>("_toMainMenuButton");

            _session.StepUntil(() => SceneManager.GetActiveScene().buildIndex == 1 && Main.Instance.MenuInitialized, "back in the menu");
            PlayerData saved = WorldHelper.GetSavedPlayers(Main.Instance).Single();
            Assert.AreEqual(health, saved.Health);
            Assert.AreEqual(position, WorldHelper.GetSavedWorlds(Main.Instance).Single().SpawnPositions[saved.Id].SpawnPosition);
            Assert.IsEmpty(_session.Exceptions);
        }
    }

    public class ClientWorldTests
    {
        private GameSession _session;

        [OneTimeSetUp]
        public void EnterWorld()
        {
            _session = GameSession.StartMenu();
            _session.EnterNewWorld();
            _session.Step(60);
        }

        [OneTimeTearDown]
        public void Leave()
        {
            _session.Dispose();
        }

        [Test]
        public void HeartsFollowPlayerHealth()
        {
            var stats = _session.Player.PlayerStatsController;
            float full = _session.HeartsFill();

            stats.ReceiveDamage(stats.Health / 2, null, DamageType.Falling);

            Assert.AreEqual(full / 2, _session.HeartsFill(), 0.5f);
            stats.Restore();
            Assert.AreEqual(full, _session.HeartsFill());
        }

        [Test]
        public void PotionTappedInHotbarShowsItsEffectWithIconAndTimeOnHud()
        {
            _session.Player.Backpack.AddItem(ItemSet.GetItem(ItemId.ObsidianSkinPotion), 1, OriginOfItem.Generated, 5);

            _session.Player.PlayerHud.HotbarViewer.GetSlot(5).Toggle.OnPointerClick(null);
            _session.Step();

            var viewer = GameSession.Find<EffectWindow>().GetComponentsInChildren<EffectViewer>().Single();
            Assert.AreEqual("4:00", viewer.GetComponentsInChildren<Text>().Single(t => t.name == "_timeText").text);
            Assert.IsNotNull(viewer.GetComponentsInChildren<Image>().Single(i => i.name == "_icon").sprite);
            Assert.AreEqual(0, _session.Player.Backpack.GetItemCount(ItemId.ObsidianSkinPotion));
        }

        [Test]
        public void CameraFollowsPlayerWalkingByJoystick()
        {
            float start = _session.Player.TrPosition.x;

            _session.Walk(1, 30);

            Assert.Greater(_session.Player.TrPosition.x, start + 1);
            Assert.AreEqual(_session.Player.TrPosition.x, GameSession.Find<CameraController>().transform.position.x, 0.01f);
        }

        [Test]
        public void DeathWindowRespawnButtonRespawnsBeforeTheWindowCloses()
        {
            var stats = _session.Player.PlayerStatsController;
            stats.ReceiveDamage(stats.MaxHealth * 10, null, DamageType.Falling);
            _session.Step();
            var death = GameSession.Find<DeathWindow>();
            Assert.IsTrue(death.IsOpen);

            _session.Tap(death, "_respawnButton");

            _session.StepUntil(() => stats.Health == stats.MaxHealth, "respawned");
            Assert.IsTrue(death.IsOpen);
            Assert.AreEqual(Main.Instance.World.WorldData.SpawnPositions[_session.Player.PlayerId].RespawnPosition, _session.Player.CurrentPosWorld);
            _session.StepUntil(() => !death.IsOpen, "death window closed");
            GameSession.WaitForWorkers();
            _session.Step(2);
        }

        [Test]
        public void RewardedVideoPaysCoinsOnlyWhenAdIsWatched()
        {
            int coins = _session.Player.Backpack.GetItemCount(ItemId.GoldenCoin);
            _session.Tap<PlayerHud>("_rewardedVideoButton");
            _session.Tap<RewardedVideoWindow>("_watchButton");
            Assert.AreEqual(coins, _session.Player.Backpack.GetItemCount(ItemId.GoldenCoin));

            AdvertisingController.Instance.SetRewardedVideoReady(true);
            _session.Tap<PlayerHud>("_rewardedVideoButton");
            _session.Tap<RewardedVideoWindow>("_watchButton");
            var reward = GameSession.Find<FinishingRewardedVideoWindow>();
            _session.Tap(reward, "_collectButton");

            Assert.AreEqual(coins + AdvertisingController.Instance.RewardCost, _session.Player.Backpack.GetItemCount(ItemId.GoldenCoin));
            _session.StepUntil(() => !reward.IsOpen, "reward window closed after the coins flew");
            Assert.IsEmpty(_session.Exceptions);
        }

        [Test]
        public void FpsButtonInSettingsShowsFpsOnHud()
        {
            var fps = GameSession.Find<FPSDisplay>().GetComponentsInChildren<Text>(true).Single();
            Assert.IsFalse(fps.gameObject.activeInHierarchy);
            _session.Tap<PlayerHud>("_optionsButton");
            _session.Tap<InGameMenu>("_settingsButton");

            _session.Tap<SettingsWindow>("_fpsButton");

            _session.Step(60);
            StringAssert.EndsWith(" FPS", fps.text);
            Assert.IsTrue(fps.gameObject.activeInHierarchy);
            _session.Escape();
            Assert.IsTrue(GameSession.Find<InGameMenu>().IsOpen);
            _session.Escape();
        }

        [Test]
        public void WorldMapTextureHasTileColoursAroundPlayer()
        {
            _session.Escape();
            _session.Tap<InGameMenu>("_worldMapButton");
            var window = GameSession.Find<WorldMapWindow>();
            RawImage left = window.GetComponentsInChildren<RawImage>().Single(i => i.name == "_rawImageLeft");
            RawImage right = window.GetComponentsInChildren<RawImage>().Single(i => i.name == "_rawImageRight");
            _session.StepUntil(() => left.texture is Texture2D && right.texture is Texture2D, "map drawn");

            Vector2i feet = _session.Player.CurrentPosWorld;
            for (int dx = -8; dx <= 8; dx++)
            {
                for (int dy = -8; dy <= 8; dy++)
                {
                    Vector2i pos = feet + new Vector2i(dx, dy);
                    var texture = (Texture2D)(pos.x < Main.Instance.World.Size.x / 2 ? left : right).texture;
                    Assert.AreEqual(ExpectedColour(pos), (Color32)texture.GetPixel(pos.x, pos.y), $"pixel of {pos}");
                }
            }
            _session.Escape();
            Assert.IsFalse(window.IsOpen);
        }

        [Test]
        public void DebugWeatherRainButtonStartsRain()
        {
            var panel = new GameObject("DebugWeather").AddComponent<DebugWeather>();
            _session.Step();

            _session.Tap(panel, "_rainButton");

            _session.Step(60);
            Assert.IsTrue(Main.Instance.WeatherController.WeatherActive);
            _session.Tap(panel, "_stopButton");
            Assert.IsFalse(Main.Instance.WeatherController.WeatherActive);
            Assert.IsEmpty(_session.Exceptions);
        }

        [Test]
        public void DebugTeleportMovesPlayer()
        {
            var panel = new GameObject("DebugTeleport").AddComponent<DebugTeleport>();
            panel.Init(_session.Player);
            _session.Step();
            Vector2i target = _session.Player.CurrentPosWorld + new Vector2i(40, 0);
            var fields = panel.GetComponentsInChildren<InputField>();
            fields.Single(f => f.name == "_xInputField").text = target.x.ToString();
            fields.Single(f => f.name == "_yInputField").text = target.y.ToString();

            _session.Tap(panel, "_teleportButton");

            _session.StepUntil(() => _session.Player.CurrentPosWorld.x == target.x, "player teleported");
            Assert.IsEmpty(_session.Exceptions);
        }

        private static Color32 ExpectedColour(Vector2i pos)
        {
            TileData tile = Main.Instance.World.GetTileData(pos);
            if (tile.TileId == ItemId.Air && !tile.ContainsLiquid && tile.WallId == ItemId.Air)
            {
                return new Color32(0, 150, 255, 255);
            }

            Color32 colour = tile.TileSettings(tile.TileId != ItemId.Air ? ChunkletLayer.Main : tile.ContainsLiquid ? ChunkletLayer.Liquid : ChunkletLayer.Wall).Color;
            byte light = Main.Instance.World.GetLightData(pos).GetLightIntensity().Actual(255 / 2);
            return new Color32((byte)(colour.r * light / 255), (byte)(colour.g * light / 255), (byte)(colour.b * light / 255), 255);
        }
    }
}
