/*
 * Drives the game through Unity play-mode tests, using both the menu UI and direct calls into the
 * running world. The menu tests click buttons by hierarchy path, wait for each window with
 * CheckWindow, and compare the saved players and worlds on disk before and after. The gameplay
 * tests enter a world through CreateWorld and act on its first player through its controller,
 * backpack and stats. They then poll health, tiles or position, and leave through ExitWorld. Each
 * test calls TestStarted first, and ClearingForTest or ExitWorld(true) last, so the next test
 * begins from a fresh state.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NUnit.Framework;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Tiles;
using Terraria.Entities;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.TestTools;
using UnityEngine.UI;

using WELDAZO.Terraria.WorldDatas;
using WELDAZO.Utilities;
using Utilities;


namespace WELDAZO.Terraria.Tests
{
    using Main = WELDAZO.Terraria.ServiceLocator.Main;

    [Timeout(120000)]
    public partial class MainMenuTests : PlayTestBase
    {
        /// <summary>
        /// These names and slash-separated paths must match the scene hierarchy exactly, because
        /// IntegrationTestsUtils.Click and CheckWindow find objects by these strings.
        /// </summary>
        private const string SelectPlayerWindowName = "SelectPlayerWindow";
        private const string PlayWindowName = "PlayWindow";
        private const string EnterWindow = "EnterWindow";
        private const string SelectWorldWindow = "SelectWorldWindow";
        private const string ConfirmDeleteWindow = "ConfirmDeleteWindow";
        private const string PlayerHUDClone = "PlayerHUD(Clone)";
        private const string CreateCharacterButton = "CreateCharacterButton";
        private const string PlayButton = "PlayButton";
        private const string SelectPlayerWindowBackButton = "SelectPlayerWindow/Lower/BackButton";
        private const string EnterWindowRandomButton = "EnterWindow/Background/RandomButton";
        private const string EnterWindowEnterButton = "EnterWindow/Background/EnterButton";
        private const string ConfirmDeleteWindowDeleteButton = "ConfirmDeleteWindow/Background/DeleteButton";
        private const string SelectWorldWindowBackButton = "SelectWorldWindow/Lower/BackButton";
        /// <summary>
        /// The {0} in these four templates is filled with a player Id or a world WorldId through
        /// string.Format, so each saved entry is reached through its own grid cell.
        /// </summary>
        private const string SelectPlayerPlayerButtonInventory = "SelectPlayerWindow/UpperBackground/Players/Grid/{0}/PlayerButton";
        private const string SelectPlayerPlayerDeleteButton = "SelectPlayerWindow/UpperBackground/Players/Grid/{0}/DeleteButton";
        private const string SelectWorldWindowWorldButton = "SelectWorldWindow/UpperBackground/Wordls/Grid/{0}/WorldButton";
        private const string SelectWorldWindowEditButton = "SelectWorldWindow/UpperBackground/Wordls/Grid/{0}/EditButton";
        private const string InventoryWindowBackpackWindowSwapToggle = "InventoryWindow/BackpackWindow/ADS container/SwapToggle";
        private const string ItemShopButtonStone = "ShopItem_Stone";
        private const string ItemShopButtonFat = "ShopItem_Fat";

        /// <summary>
        /// These are paths under the cloned player HUD's effects window, one per status effect, and
        /// they depend on the HUD having been instantiated under that name.
        /// </summary>
        private string cozyFire = "PlayerHUD(Clone)/AdvertisingContainer/TopRightSafeZone/EffectsWindow/CozyFire";
        private string obsidianSkin = "PlayerHUD(Clone)/AdvertisingContainer/TopRightSafeZone/EffectsWindow/ObsidianSkin";
        private string onFire = "PlayerHUD(Clone)/AdvertisingContainer/TopRightSafeZone/EffectsWindow/OnFire";
        private string potionSickness = "PlayerHUD(Clone)/AdvertisingContainer/TopRightSafeZone/EffectsWindow/PotionSickness";

        [UnityTest]
        public IEnumerator MainMenuTest_PlayPanel()
        {
            // Checks only navigation: Play opens the player selection window, and its Back button
            // returns to the play window.
            TestStarted(MainMenuTest_PlayPanel);
            yield return ClearingForTest();
            yield return LoadMenuScene(false);
            yield return CheckWindow(PlayWindowName, 5f, true);
            IntegrationTestsUtils.Click<Button>(PlayButton);
            yield return CheckWindow(SelectPlayerWindowName, 5f, true);
            IntegrationTestsUtils.Click<Button>(SelectPlayerWindowBackButton);
            yield return CheckWindow(PlayWindowName, 5f, true);

            yield return ClearingForTest();
        }

        [UnityTest]
        public IEnumerator MainMenuTest_PlayerCreation()
        {
            TestStarted(MainMenuTest_PlayerCreation);
            yield return ClearingForTest();
            yield return LoadMenuScene(false);
            yield return CheckWindow(PlayWindowName, 5f, true);
            IntegrationTestsUtils.Click<Button>(PlayButton);
            yield return CheckWindow(SelectPlayerWindowName, 5f, true);
            // Removes every saved player directory straight from disk, so the later count of
            // exactly one can only come from the character created through the UI.
            var players = WorldHelper.GetSavedPlayers(Main.Instance);
            foreach (var player in players)
            {
                Directory.Delete(PathHelper.PlayerDataPath(player.Id), true);
            }
            players = WorldHelper.GetSavedPlayers(Main.Instance);
            Assert.IsTrue(players.Count == 0, "Плееры не удалились");
            IntegrationTestsUtils.Click<Button>(CreateCharacterButton);
            yield return CheckWindow(EnterWindow, 5f, true);
            // The random button fills in the character's details, and Enter saves it. The count is
            // read right after the click with no yield, so the save has to finish inside the click
            // handler.
            IntegrationTestsUtils.Click<Button>(EnterWindowRandomButton);
            IntegrationTestsUtils.Click<Button>(EnterWindowEnterButton);
            players = WorldHelper.GetSavedPlayers(Main.Instance);
            Assert.IsTrue(players.Count == 1, "Плеер не создался");

            yield return ClearingForTest();
        }

        [UnityTest]
        public IEnumerator MainMenuTest_WorldCreation()
        {
            TestStarted(MainMenuTest_WorldCreation);
            // CreateWorld is expected to leave exactly one saved world and one saved player. This
            // holds only if no earlier saves survive, which the clearing steps at the end of the
            // tests work toward.
            yield return CreateWorld(true, true, false);
            var worlds = WorldHelper.GetSavedWorlds(Main.Instance);
            Assert.IsTrue(worlds.Count == 1, "Мир не создался");
            var players = WorldHelper.GetSavedPlayers(Main.Instance);
            Assert.IsTrue(players.Count == 1, "Плеер не создался");

            yield return ClearingForTest();
        }


        [UnityTest]
        public IEnumerator MainMenuTest_PlayerDeleting()
        {
            TestStarted(MainMenuTest_PlayerDeleting);
            yield return ClearingForTest();
            yield return LoadMenuScene(false);
            yield return CheckWindow(PlayWindowName, 5f, true);
            IntegrationTestsUtils.Click<Button>(PlayButton);
            yield return CheckWindow(SelectPlayerWindowName, 5f, true);
            // This repeats the player-creation steps, so that the delete button below has exactly
            // one player to act on.
            var players = WorldHelper.GetSavedPlayers(Main.Instance);
            foreach (var player in players)
            {
                Directory.Delete(PathHelper.PlayerDataPath(player.Id), true);
            }
            players = WorldHelper.GetSavedPlayers(Main.Instance);
            Assert.IsTrue(players.Count == 0, "Плееры не удалились");
            IntegrationTestsUtils.Click<Button>(CreateCharacterButton);
            yield return CheckWindow(EnterWindow, 5f, true);
            IntegrationTestsUtils.Click<Button>(EnterWindowRandomButton);
            IntegrationTestsUtils.Click<Button>(EnterWindowEnterButton);
            players = WorldHelper.GetSavedPlayers(Main.Instance);
            Assert.IsTrue(players.Count == 1, "Плеер не создался");

            // After a character is created the UI moves on to world selection, so Back is needed
            // to reach the player grid, where the delete button lives.
            yield return CheckWindow(SelectWorldWindow, 5f, true);
            IntegrationTestsUtils.Click<Button>(SelectWorldWindowBackButton);
            yield return CheckWindow(SelectPlayerWindowName, 5f, true);
            
            PlayerData p = WorldHelper.GetSavedPlayers(Main.Instance).First();
            // The delete button is looked up by the Id of the first saved player, and the deletion
            // only takes effect after the confirm dialog's Delete button is clicked.
            IntegrationTestsUtils.Click<Button>(string.Format(SelectPlayerPlayerDeleteButton, p.Id));
            yield return CheckWindow(ConfirmDeleteWindow, 5f, true);
            IntegrationTestsUtils.Click<Button>(ConfirmDeleteWindowDeleteButton);
            players = WorldHelper.GetSavedPlayers(Main.Instance);
            Assert.IsTrue(players.Count == 0, "Плеер не удалился");

            yield return ClearingForTest();
        }

        [UnityTest]
        public IEnumerator MainMenuTest_WorldDeleting()
        {
            TestStarted(MainMenuTest_WorldDeleting);
            yield return CreateWorld(true, true, false);
            // After CreateWorld the menu is expected to be showing the play window again, and only
            // a 1-second wait is allowed for it.
            yield return CheckWindow(PlayWindowName, 1f, true);
            IntegrationTestsUtils.Click<Button>(PlayButton);
            yield return CheckWindow(SelectPlayerWindowName, 5f, true);
            var players = WorldHelper.GetSavedPlayers(Main.Instance);
            IntegrationTestsUtils.Click<Button>(
                string.Format(SelectPlayerPlayerButtonInventory, players.First().Id));
            yield return CheckWindow(SelectWorldWindow, 5f, true);

            var worlds = WorldHelper.GetSavedWorlds(Main.Instance);
            // Deleting a world goes through the cell's EditButton and then the same confirm dialog
            // used for players, and the result is read from disk right away.
            IntegrationTestsUtils.Click<Button>(
                string.Format(SelectWorldWindowEditButton, worlds.First().WorldId));
            yield return CheckWindow(ConfirmDeleteWindow, 5f, true);
            IntegrationTestsUtils.Click<Button>(ConfirmDeleteWindowDeleteButton);
            worlds = WorldHelper.GetSavedWorlds(Main.Instance);
            Assert.IsTrue(worlds.Count == 0, "Мир не удалился");
            
            yield return ClearingForTest();
        }

        [UnityTest]
        public IEnumerator MainMenuTest_2PlayersTest()
        {
            TestStarted(MainMenuTest_2PlayersTest);
            yield return CreateWorld(false, true, false);
            // FirstOrDefault returns null if no player exists, and then the whole scenario is
            // skipped and the test goes straight to ExitWorld.
            var player = Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                // Moves the first player right for 1 second, then waits 1.5 seconds before taking
                // the position, so the recorded value is where the player ended up.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 1f);
                yield return new WaitForSeconds(1.5f);
                var p1Position = player.CurrentPosWorld;
                // ExitWorld(false) leaves the world but keeps the saves, so a second character can
                // be created and sent into the same first saved world.
                yield return ExitWorld(false);
                yield return CheckWindow(PlayWindowName, 1f, true);
                IntegrationTestsUtils.Click<Button>(PlayButton);
                yield return CheckWindow(SelectPlayerWindowName, 5f, true);
                IntegrationTestsUtils.Click<Button>(CreateCharacterButton);
                yield return CheckWindow(EnterWindow, 5f, true);
                IntegrationTestsUtils.Click<Button>(EnterWindowRandomButton);
                IntegrationTestsUtils.Click<Button>(EnterWindowEnterButton);
                yield return CheckWindow(SelectWorldWindow, 5f, true);

                var worlds = WorldHelper.GetSavedWorlds(Main.Instance);
                IntegrationTestsUtils.Click<Button>(
                    string.Format(SelectWorldWindowWorldButton, worlds.First().WorldId));
                // The fixed 5-second wait comes before the HUD check, giving the world time to
                // load. The first player found afterwards is then compared with the recorded
                // position.
                yield return new WaitForSeconds(5f);
                yield return CheckWindow(PlayerHUDClone, 5f, true);

                player = Main.Instance.World.Players.FirstOrDefault();
                if (player != null) Assert.IsTrue(p1Position != player.CurrentPosWorld, "Wrong position");
            }
            yield return ExitWorld(true);
        }


        [UnityTest]
        public IEnumerator BuildTest_PlayerDestroyBlock()
        {
            TestStarted(BuildTest_PlayerDestroyBlock);
            yield return CreateWorld(false, true, false);
            var player = Main.Instance.World.Players.FirstOrDefault();
            // Destroy takes the hold time by ref, so it must be a variable and not a literal. 240
            // is the value used for every Destroy and Scoop call in this class.
            var holdTime = 240f;
            if (player != null)
                if (Main.Instance.World.GetTileData(new Vector2i(2109, 958)).TileId != 0)
                    Assert.IsTrue(player.PlayerController.Destroy(new Vector2i(2109, 958), ref holdTime, true),
                        "Destroy failed");
            TileData tile = Main.Instance.World.GetTileData(new Vector2i(2109, 958));
            Assert.IsTrue(tile.TileId == ItemId.Air, "Failed to destroy tile");

            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        [UnityTest]
        public IEnumerator BuildTest_PlayerStoneBuild()
        {
            TestStarted(BuildTest_PlayerStoneBuild);
            yield return CreateWorld(false, true, false);
            var player = Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                // Adds 100 stone to the backpack. The Build call then uses what slot 4 holds once
                // it is selected.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Stone), 100, OriginOfItem.Generated, -1);
                yield return SelectSlot(4);
                Assert.IsTrue(
                    player.PlayerController.Build(new Vector2i(player.CurrentPosWorld.x + 5, player.CurrentPosWorld.y),
                        MoveDirection.Right, true), "Build Failed");
            }

            // The target tile is worked out again from the player's position at the time of the
            // read, here 5 tiles right on the same row.
            TileData tile = Main.Instance.World.GetTileData(new Vector2i(player.CurrentPosWorld.x + 5,
                player.CurrentPosWorld.y));
            Assert.IsTrue(tile.TileId == ItemId.Stone, "No Stone");

            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        [UnityTest]
        public IEnumerator InventoryTest_SwapItemsInInventory()
        {
            TestStarted(InventoryTest_SwapItemsInInventory);
            yield return CreateWorld(false, true, false);
            var player = Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                // AddItem returns the backpack id given to each stack. Wood is added between stone
                // and fat, so the two stacks being swapped do not sit next to each other.
                int id1 = player.Backpack.AddItem(ItemSet.GetItem(ItemId.Stone), 100,
                    OriginOfItem.Generated, -1);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Wood), 100, OriginOfItem.Generated, -1);
                int id2 =
                    player.Backpack.AddItem(ItemSet.GetItem(ItemId.Fat), 100, OriginOfItem.Generated, -1);
                yield return OpenInventory();
                // The swap sequence is: select the stone entry, turn on the swap toggle, then
                // select the fat entry. After it, each stack should carry the other's original
                // backpack id.
                IntegrationTestsUtils.SelectItemInInventory(ItemShopButtonStone);
                yield return new WaitForSeconds(1f);
                IntegrationTestsUtils.Click<Toggle>(InventoryWindowBackpackWindowSwapToggle);
                yield return new WaitForSeconds(1f);
                IntegrationTestsUtils.SelectItemInInventory(ItemShopButtonFat);
                Assert.IsTrue(player.Backpack.ContainsItem(ItemId.Stone).BackpackId == id2, "wrong backpack id");
                Assert.IsTrue(player.Backpack.ContainsItem(ItemId.Fat).BackpackId == id1, "wrong backpack id");
                IntegrationTestsUtils.CloseInventory();
            }

            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        [UnityTest]
        public IEnumerator MainMechanicTest_PlayerRegeneration()
        {
            TestStarted(MainMechanicTest_PlayerRegeneration);
            yield return CreateWorld(false, true, false);
            var player = Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                // The argument is 1 minus MaxHealth, for example -99 for a maximum of 100, which
                // is meant to bring health down to 1 before regeneration is watched.
                player.PlayerStatsController.UpdateHealth(1.0f - player.PlayerStatsController.MaxHealth);
                var time = 0;
                // The loop polls once a second and logs the health and elapsed seconds. It exits
                // only when health goes above 10, so the assertion after it cannot fail once
                // reached, and a player who never regenerates runs into the class timeout.
                while (player.PlayerStatsController.Health <= 10.0f)
                {
                    yield return new WaitForSeconds(1f);
                    time++;
                    Debug.Log(player.PlayerStatsController.Health+ "  seconds: " + time);
                }
                Assert.IsTrue(player.PlayerStatsController.Health >= 10.0f, "Not full hp");
            }

            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        [UnityTest]
        public IEnumerator MainMechanicTest_HitByMob()
        {
            TestStarted(MainMechanicTest_HitByMob);
            yield return CreateWorld(false, true, false);
            var player = Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                // Spawns a FlyingBug_1 at an offset of (5, 5) from the player, then waits with no
                // counter until health drops below the maximum.
                Main.Instance.SpawnManager.SpawnEntity(EntityId.FlyingBug_1, player.CurrentPosWorld + new Vector2i(5, 5), false);
                while (player.PlayerStatsController.Health == player.PlayerStatsController.MaxHealth)
                    yield return new WaitForSeconds(1f);
            }

            Assert.IsTrue(player.PlayerStatsController.Health < player.PlayerStatsController.MaxHealth, "Full hp");
            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        [UnityTest]
        public IEnumerator MainMechanicTest_HitByFallDamage()
        {
            TestStarted(MainMechanicTest_HitByFallDamage);
            yield return CreateWorld(false, true, false);
            var player = Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                // Teleports the player 27 tiles along +y, so that the fall that follows causes
                // damage.
                player.Teleport(player.CurrentPosWorld + new Vector2i(0, 27), null);
                var time = 0;
                while (player.PlayerStatsController.Health == player.PlayerStatsController.MaxHealth)
                {
                    time++;
                    yield return new WaitForSeconds(1f);
                    // time counts the seconds waited, so the test fails on the eighth second if
                    // health is still full.
                    if (time > 7)
                    {
                        Assert.Fail("Time exceeded");
                    }
                }
                Assert.IsTrue(player.PlayerStatsController.Health < player.PlayerStatsController.MaxHealth, "Full hp");
            }

            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        [UnityTest]
        public IEnumerator MainMechanicTest_HitByLavaDamage()
        {
            TestStarted(MainMechanicTest_HitByLavaDamage);
            yield return CreateWorld(false, true, false);
            var holdTime = 240f;
            var player = Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                var spawnPosition = player.CurrentPosWorld;
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.LavaBucket), 10, OriginOfItem.Generated, -1);
                yield return SelectSlot(4);
                // Places lava from slot 4 at an offset of (10, 1), then walks the player right for
                // 1 second toward it.
                Assert.IsTrue(
                    player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(10, 1), MoveDirection.Right,
                        true), "Build failed");
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 1f);
                yield return new WaitForSeconds(10f);
                // After a 10-second wait the test passes only if the player is back at exactly the
                // recorded spawn tile.
                Assert.IsTrue(player.CurrentPosWorld == spawnPosition, "Fail");
            }

            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        [UnityTest]
        public IEnumerator MainMechanicTest_HitByAirSuffocationDamage()
        {
            TestStarted(MainMechanicTest_HitByAirSuffocationDamage);
            yield return CreateWorld(false, true, false);
            var holdTime = 240f;
            var player = Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                // Digs a pit 2 tiles wide and 5 deep: i gives x offsets -3 and -2, and j gives y
                // offsets -1 to -5 from the player.
                for (int i = 0; i < 2; i++)
                for (int j = 0; j < 5; j++)
                {
                    Assert.IsTrue(
                        player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(i - 3, -1 - j),
                            ref holdTime, true), string.Format("Destroy failed_1 {0},{1}", i, j));
                    // holdTime is passed by ref and may be changed by Destroy, so it is reset to
                    // 240 before every dig.
                    holdTime = 240f;
                }

                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WaterBucket), 20, OriginOfItem.Generated, -1);
                yield return SelectSlot(4);
                // Pours 11 water buckets into the same top cell of the pit, half a second apart,
                // filling it.
                for (int i = 0; i < 11; i++)
                {
                    Assert.IsTrue(
                        player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(-3, -1),
                            MoveDirection.Right, true), "failed to build water_" + i);
                    yield return new WaitForSeconds(0.5f);
                }

                // Moves the player left until it reaches the target (-3, -3) from its position at
                // this call, which puts it inside the water-filled pit.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left,
                    player.CurrentPosWorld + new Vector2i(-3, -3));
                yield return new WaitForSeconds(1f);
                int time = 0;
                while (player.PlayerStatsController.Health == player.PlayerStatsController.MaxHealth)
                {
                    yield return new WaitForSeconds(1f);
                    time++;
                    // The assertion inside the loop runs only while health is still full, so after
                    // more than 25 seconds at full health it fails the test.
                    if (time > 25)
                        Assert.IsTrue(player.PlayerStatsController.Health < player.PlayerStatsController.MaxHealth,
                            "Full HP");
                }
            }

            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        [UnityTest]
        public IEnumerator MainMechanicTest_BucketScoop()
        {
            TestStarted(MainMechanicTest_BucketScoop);
            yield return CreateWorld(false, true, false);
            var player = Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                int count = 10;
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WaterBucket), count, OriginOfItem.Generated, -1);
                var holdTime = 240f;
                // Clears the tile at (5, -1) first, so the cell is free for the water placed there
                // from slot 4.
                Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5, -1), ref holdTime, true), "Destroy failed");
                yield return SelectSlot(4);
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, -1), MoveDirection.Right, true), "Build failed");
                yield return new WaitForSeconds(1f);
                TileData waterTile = Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(5, -1));
                Assert.IsTrue(waterTile.ContainsLiquid, "no liquid");
                // Slot 5 is selected before Scoop is called on the same cell, and the tile is then
                // read again to check that the liquid is gone.
                yield return SelectSlot(5);
                holdTime = 240f;
                player.PlayerController.Scoop(player.CurrentPosWorld + new Vector2i(5, -1), ref holdTime, true);
                waterTile = Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(5, -1));
                Assert.IsFalse(waterTile.ContainsLiquid, "liquid");
            }

            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }
    }
}
