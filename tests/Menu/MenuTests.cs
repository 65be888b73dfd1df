/*
 * Main-menu tests that drive the play, player and world windows by tapping named buttons and
 * entering names. They relaunch the game between steps to check what was written to disk. Creating
 * a world loads the game scene, build index 2, so the helpers wait for it. Saved players and
 * worlds are then read back through WorldHelper and by counting save folders. The first test takes
 * the first-play path; the others clear the first-time flag before Play.
 */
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
    public class MenuTests : MenuFixture
    {
        [Test]
        public void FirstPlayMakesRandomCharacterAndTutorialWorld()
        {
            // On a first launch, one tap on Play reaches the game scene: one player with a
            // non-empty name and one tutorial world are saved, and the first-time flag is cleared.
            Session.Tap<PlayWindow>("_playButton");
            Session.StepUntil(() => SceneManager.GetActiveScene().buildIndex == 2, "game scene");

            Assert.IsFalse(Main.Instance.PrefsManager.FirstTimeComponent.Get());
            Assert.IsNotEmpty(WorldHelper.GetSavedPlayers(Main.Instance).Single().Name);
            Assert.IsTrue(WorldHelper.GetSavedWorlds(Main.Instance).Single().IsTutorial);
        }

        [Test]
        public void CreatedPlayersAndWorldsAreSavedAndListed()
        {
            Play();
            CreatePlayer("Ann");
            Session.Tap<WorldWindow>("_backButton");
            // An empty name is accepted; the final assertions show every saved player and world
            // ends up with a non-empty name.
            CreatePlayer("");
            CreateWorld("Home");
            Session.Relaunch();
            Session.Tap<PlayWindow>("_playButton");
            // Picks Ann's banner so the second world is made for an existing player instead of a
            // new one.
            Session.Tap(GameSession.Banner<PlayerBannerView>("_playerName", "Ann"), "_button");
            CreateWorld("");
            Session.Relaunch();

            var players = WorldHelper.GetSavedPlayers(Main.Instance);
            Assert.AreEqual(2, players.Count);
            Assert.That(players.Select(p => p.Name), Has.Member("Ann").And.None.Empty);
            var worlds = WorldHelper.GetSavedWorlds(Main.Instance);
            Assert.AreEqual(2, worlds.Count);
            Assert.That(worlds.Select(w => w.WorldName), Has.Member("Home").And.None.Empty);
            // Both worlds get the same spawn position, and one folder per player and per world
            // exists under the save directory.
            Assert.That(worlds.Select(w => w.WorldSpawnPosition), Has.All.EqualTo(new Vector2i(2110, 958)));
            string saves = Path.Combine(Session.DataPath, "save", "adventaria");
            Assert.AreEqual(2, Directory.GetDirectories(Path.Combine(saves, "PlayerData")).Length);
            Assert.AreEqual(2, Directory.GetDirectories(Path.Combine(saves, "WorldData")).Length);
        }

        [Test]
        public void DeletingPlayerOrWorldRemovesItsFolder()
        {
            Play();
            CreatePlayer("Ann");
            CreateWorld("Home");
            Session.Relaunch();
            Session.Tap<PlayWindow>("_playButton");
            CreatePlayer("Bob");
            // Home is the only saved world here, so Single reads its id before deletion.
            int worldId = WorldHelper.GetSavedWorlds(Main.Instance).Single().WorldId;

            Session.Tap(GameSession.Banner<WorldBanerView>("_worldName", "Home"), "_deleteWorld");
            Session.Tap<DeleteWindow>("_deleteButton");
            // After confirming, no world banner remains and the world's folder must not exist.
            Assert.IsEmpty(GameSession.Find<WorldWindow>().GetComponentsInChildren<WorldBanerView>());
            Assert.IsFalse(Directory.Exists($"{PathHelper.WorldDataSavePath()}/${worldId}"));

            Session.Tap<WorldWindow>("_backButton");
            string bobId = WorldHelper.GetSavedPlayers(Main.Instance).Single(p => p.Name == "Bob").Id;
            // The player banner's delete button is also named _deleteWorld; deleting Bob leaves
            // only Ann's banner and save.
            Session.Tap(GameSession.Banner<PlayerBannerView>("_playerName", "Bob"), "_deleteWorld");
            Session.Tap<DeleteWindow>("_deleteButton");
            Assert.AreEqual(1, GameSession.Find<PlayerWindow>().GetComponentsInChildren<PlayerBannerView>().Length);
            Assert.IsFalse(Directory.Exists($"{PathHelper.PlayerDataSavePath()}/${bobId}"));
            Assert.AreEqual("Ann", WorldHelper.GetSavedPlayers(Main.Instance).Single().Name);
        }

        private void CreatePlayer(string name)
        {
            Session.Tap<PlayerWindow>("_createPlayerButton");
            // After this the callers tap buttons on WorldWindow, so creating a player leads on to
            // world selection.
            Session.Enter(name);
        }

        private void CreateWorld(string name)
        {
            Session.Tap<WorldWindow>("_createWorldButton");
            Session.Enter(name);
            Session.StepUntil(() => SceneManager.GetActiveScene().buildIndex == 2, "game scene after the world is made");
        }

        private void Play()
        {
            // Clears the first-time flag so Play leads to the player window, as the following taps
            // on PlayerWindow and banners need.
            Main.Instance.PrefsManager.FirstTimeComponent.Set(false);
            Session.Tap<PlayWindow>("_playButton");
        }
    }
}
