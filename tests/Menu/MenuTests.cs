using System.IO;
using System.Linq;
using NUnit.Framework;
using Terraria.Client.GUI;
using UnityEngine.SceneManagement;
using Utilities;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;

namespace Terraria.Tests.Menu
{
    public class MenuTests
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
        public void FirstPlayMakesRandomCharacterAndTutorialWorld()
        {
            _session.Tap<PlayWindow>("_playButton");
            _session.StepUntil(() => SceneManager.GetActiveScene().buildIndex == 2, "game scene");

            Assert.IsFalse(Main.Instance.PrefsManager.FirstTimeComponent.Get());
            Assert.IsNotEmpty(WorldHelper.GetSavedPlayers(Main.Instance).Single().Name);
            Assert.IsTrue(WorldHelper.GetSavedWorlds(Main.Instance).Single().IsTutorial);
        }

        [Test]
        public void CreatedPlayersAndWorldsAreSavedAndListed()
        {
            Play();
            CreatePlayer("Ann");
            _session.Tap<WorldWindow>("_backButton");
            CreatePlayer("");
            CreateWorld("Home");
            _session.Relaunch();
            _session.Tap<PlayWindow>("_playButton");
            _session.Tap(GameSession.Banner<PlayerBannerView>("_playerName", "Ann"), "_button");
            CreateWorld("");
            _session.Relaunch();

            var players = WorldHelper.GetSavedPlayers(Main.Instance);
            Assert.AreEqual(2, players.Count);
            Assert.That(players.Select(p => p.Name), Has.Member("Ann").And.None.Empty);
            var worlds = WorldHelper.GetSavedWorlds(Main.Instance);
            Assert.AreEqual(2, worlds.Count);
            Assert.That(worlds.Select(w => w.WorldName), Has.Member("Home").And.None.Empty);
            Assert.That(worlds.Select(w => w.WorldSpawnPosition), Has.All.EqualTo(new Vector2i(2110, 958)));
            string saves = Path.Combine(_session.DataPath, "save", "adventaria");
            Assert.AreEqual(2, Directory.GetDirectories(Path.Combine(saves, "PlayerData")).Length);
            Assert.AreEqual(2, Directory.GetDirectories(Path.Combine(saves, "WorldData")).Length);
        }

        [Test]
        public void DeletingPlayerOrWorldRemovesItsFolder()
        {
            Play();
            CreatePlayer("Ann");
            CreateWorld("Home");
            _session.Relaunch();
            _session.Tap<PlayWindow>("_playButton");
            CreatePlayer("Bob");
            int worldId = WorldHelper.GetSavedWorlds(Main.Instance).Single().WorldId;

            _session.Tap(GameSession.Banner<WorldBanerView>("_worldName", "Home"), "_deleteWorld");
            _session.Tap<DeleteWindow>("_deleteButton");
            Assert.IsEmpty(GameSession.Find<WorldWindow>().GetComponentsInChildren<WorldBanerView>());
            Assert.IsFalse(Directory.Exists($"{PathHelper.WorldDataSavePath()}/${worldId}"));

            _session.Tap<WorldWindow>("_backButton");
            string bobId = WorldHelper.GetSavedPlayers(Main.Instance).Single(p => p.Name == "Bob").Id;
            _session.Tap(GameSession.Banner<PlayerBannerView>("_playerName", "Bob"), "_deleteWorld");
            _session.Tap<DeleteWindow>("_deleteButton");
            Assert.AreEqual(1, GameSession.Find<PlayerWindow>().GetComponentsInChildren<PlayerBannerView>().Length);
            Assert.IsFalse(Directory.Exists($"{PathHelper.PlayerDataSavePath()}/${bobId}"));
            Assert.AreEqual("Ann", WorldHelper.GetSavedPlayers(Main.Instance).Single().Name);
        }

        private void CreatePlayer(string name)
        {
            _session.Tap<PlayerWindow>("_createPlayerButton");
            _session.Enter(name);
        }

        private void CreateWorld(string name)
        {
            _session.Tap<WorldWindow>("_createWorldButton");
            _session.Enter(name);
            _session.StepUntil(() => SceneManager.GetActiveScene().buildIndex == 2, "game scene after the world is made");
        }

        private void Play()
        {
            Main.Instance.PrefsManager.FirstTimeComponent.Set(false);
            _session.Tap<PlayWindow>("_playButton");
        }
    }
}
