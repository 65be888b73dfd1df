/*
 * Play-mode integration tests that drive the game through its menus and in-world controllers, each
 * written as a Unity coroutine that yields to the engine while windows open and frames pass. Six
 * of the seven tests begin with CreateWorld, which wipes saved players and worlds through
 * ClearingForTest, brings up the menu with LoadMenuScene, creates a random character and world by
 * clicking UI buttons, and waits for the player HUD. Those tests end with ExitWorld, which returns
 * to the menu and by default wipes saved data again. CheckWindow is the shared gate between steps:
 * it waits for a named UI object and fails the test if that object is not active. Game state is
 * reached through the Main.Instance singleton, which holds the world, pool manager, spawn manager
 * and prefs.
 */
using NUnit.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using Terraria.Enums;
using Terraria.Entities;
using WELDAZO.Terraria.Entities.Players;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Structs;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using WELDAZO.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utilities;
using Utilities.Pool;

namespace WELDAZO.Terraria.Tests
{
    public partial class MainMenuTests : PlayTestBase
    {
        #region Testst

        /// <summary>
        /// Проверка багов
        /// Проверка работы партиклов
        /// </summary>
        [UnityEngine.TestTools.UnityTest]
        public IEnumerator DoneBugsTest_Particles()
        {
            TestStarted(DoneBugsTest_Particles);

            // Перейти
            yield return CreateWorld();
            
            // The cast to Player is needed because Fly, IgnoreCollisions and PlayerController are
            // used on it. If the first player is not a Player, the result is null and the whole
            // first block is skipped.
            Player player = Main.Instance.World.Players.FirstOrDefault() as Player;
            // Declared without a value; each block assigns it before reading it.
            bool ignoreCollisions;
            if (player != null)
            {
                // The chained assignment sets Fly and the local to true, and the next line copies
                // the local into IgnoreCollisions, so both flags end up true and the long scripted
                // moves below can cross terrain.
                player.Fly = ignoreCollisions = true;                                   //включить полет в игре
                player.IgnoreCollisions = ignoreCollisions;
                // The test relies on the torches and campfires landing in hotbar slots 4 and 5,
                // which SelectSlot picks before each Build call.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Torch), 10, OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Campfire), 10, OriginOfItem.Generated);
                // Both targets are relative to the player's current tile: the torch goes four
                // tiles to the right and the campfire one tile to the left.
                Vector2i pos1 = player.CurrentPosWorld + new Vector2i(4, 0);
                Vector2i pos2 = player.CurrentPosWorld + new Vector2i(-1, 0);
                yield return SelectSlot(4);//слот для билда факела                      //нажали на соответствующий слот инвентаря
                // Build returns false when placement is rejected, and the assertion turns that
                // into a test failure. The direction passed matches the side of the target tile.
                Assert.IsTrue(player.PlayerController.Build(pos1, MoveDirection.Right), "Build failed 1");
                yield return SelectSlot(5);//слот для билда костра
                Assert.IsTrue(player.PlayerController.Build(pos2, MoveDirection.Left), "Build failed 2");
                // One second gives the placed light sources time to start their particle effects
                // before the pools are counted.
                yield return new WaitForSeconds(1);
                // ParticlesGOs is enumerated as key/value pairs whose Value has UsedObjects.
                // Summing that over every pool gives the number of particle objects currently in
                // use, and the expected 2 is one per placed source.
                var particlesGO = Main.Instance.PoolManager.ParticlesGOs;
                int count = 0;
                foreach (var val in particlesGO)                                        //прочекали кол-во партиклов до перемещения
                {
                    count += val.Value.UsedObjects;
                }
                Assert.IsTrue(count == 2, "Wrong number of particles");
                
                // 107 tiles to the left puts both sources outside the particle draw range, so
                // every pool should report zero used objects afterwards.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left, player.CurrentPosWorld + new Vector2i(-107, 0));
                                                                                        //проходим по срезу расстояния, по которому рисуются партиклы
                                                                                        //например, из 10 блоков (-5 до +5 блоков), одного красного и одного зеленого - ближний красный выйдет за пределы среза и партиклов будет 1

                count = 0;
                foreach (var val in particlesGO)                                        //прочекали кол-во партиклов после
                {
                    count += val.Value.UsedObjects;
                }
                Assert.IsTrue(count == 0, "Wrong number of particles");
                             
                yield return ReenterWorld();
            }
            // The player is looked up again after the reentry rather than reusing the earlier
            // reference.
            player = Main.Instance.World.Players.FirstOrDefault() as Player;
            if (player != null)
            {
                player.Fly = ignoreCollisions = true;
                player.IgnoreCollisions = ignoreCollisions;

                // Zero is expected straight after reentry, which means the player is still 107
                // tiles from both sources and no effects should be restored for them.
                var particlesGO = Main.Instance.PoolManager.ParticlesGOs;
                int count = 0;
                foreach (var val in particlesGO)
                {
                    count += val.Value.UsedObjects;
                }
                Assert.IsTrue(count == 0, "Wrong number of particles");

                // Moving 107 tiles back to the right returns the player near the sources, so both
                // effects must come back and the count must be 2 again.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, player.CurrentPosWorld + new Vector2i(107, 0));
                                                                                        //проходим по срезу расстояния, по которому рисуются партиклы
                                                                                        //например, из 10 блоков (-5 до +5 блоков), одного красного и одного зеленого - ближний красный выйдет за пределы среза и партиклов будет 1

                count = 0;
                foreach (var val in particlesGO)                                        //прочекали кол-во партиклов после
                {
                    count += val.Value.UsedObjects;
                }
                Assert.IsTrue(count == 2, "Wrong number of particles");

                // Moving 107 tiles up leaves the draw range vertically, so the count should drop
                // to 0 once more.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.up, player.CurrentPosWorld + new Vector2i(0, 107));
                
                count = 0;
                foreach (var val in particlesGO)                                        
                {
                    count += val.Value.UsedObjects;
                }
                Assert.IsTrue(count == 0, "Wrong number of particles");
                yield return ReenterWorld();
            }
            //проверяем загрузку класса партиклов при входе в игру
            yield return new WaitForSeconds(5);
            var particlesGOReenter = Main.Instance.PoolManager.ParticlesGOs;
            int countReenter = 0;
            foreach (var val in particlesGOReenter)
            {
                countReenter += val.Value.UsedObjects;
            }
            Assert.IsTrue(countReenter == 2, "Wrong number of particles");
            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }

        /// <summary>
        /// Проверка багов
        /// Окно не закрываеися при продаже
        /// </summary>
        [UnityEngine.TestTools.UnityTest]
        public IEnumerator DoneBugsTest_SellItem()
        {
            TestStarted(DoneBugsTest_SellItem);

            yield return CreateWorld();

            IPlayer player = Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                // The sale works on the starting Copper Pickaxe, so the freshly created character
                // must already own exactly one.
                yield return OpenInventory();
                // The inventory entry is found by a UI object name built from the ItemId enum
                // value.
                IntegrationTestsUtils.SelectItemInInventory($"ShopItem_{ItemId.CopperPickaxe}");
                IntegrationTestsUtils.Click<Button>($"InventoryWindow/BackpackWindow/ADS container/BackpackButtons/SellButton");
                // The confirm window is opened and then cancelled first. Pressing Sell a second
                // time must open it again, which checks that cancelling leaves the window working.
                yield return CheckWindow("ConfirmSellWindow");
                IntegrationTestsUtils.Click<Button>($"InventoryWindow/BackpackWindow/ADS container/ConfirmSellWindow/Background/CancelButton");
                IntegrationTestsUtils.Click<Button>($"InventoryWindow/BackpackWindow/ADS container/BackpackButtons/SellButton");
                yield return CheckWindow("ConfirmSellWindow");
                // Confirming with Yes performs the sale that the next assertions check.
                IntegrationTestsUtils.Click<Button>($"InventoryWindow/BackpackWindow/ADS container/ConfirmSellWindow/Background/YesButton");
                Assert.IsTrue(player.Backpack.GetItemCount(ItemId.CopperPickaxe) == 0, "Pickaxe in inventory after sell");
                // The coin count must equal exactly one pickaxe's SellPrice. This only holds if
                // the character starts with no golden coins and sold one pickaxe.
                Assert.IsTrue(player.Backpack.GetItemCount(ItemId.GoldenCoin) == ItemSet.GetItem(ItemId.CopperPickaxe).SellPrice, "Wrong amount of coins");
                // After the only selected item is sold, the Sell button is checked against an
                // expected active state of false.
                GameObjectIsActive($"InventoryWindow/BackpackWindow/ADS container/BackpackButtons/SellButton", false);
                IntegrationTestsUtils.CloseInventory();
            }
            
            yield return new WaitForSeconds(1);
            yield return ExitWorld();

        }

        /// <summary>
        /// Проверка багов
        /// На рандом сохраняется первая галочка после падения с кольцом реген
        /// </summary>
        [UnityEngine.TestTools.UnityTest]
        public IEnumerator DoneBugsTest_FallWithRingOfRegen()
        {
            TestStarted(DoneBugsTest_FallWithRingOfRegen);

            yield return CreateWorld();

            IPlayer player = Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                // Ten rings are added, but only the selected one is equipped.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.RegenerationRingLegendary), 10, OriginOfItem.Generated);

                yield return OpenInventory();
                IntegrationTestsUtils.SelectItemInInventory($"ShopItem_{ItemId.RegenerationRingLegendary}");
                IntegrationTestsUtils.EquipItem();
                IntegrationTestsUtils.CloseInventory();
                // Teleporting 30 tiles above the current tile makes the player fall back down and
                // take fall damage.
                player.Teleport(player.CurrentPosWorld + new Vector2i(0, 30));
                yield return new WaitForSeconds(5);
                // Five seconds after the fall, health must still be below maximum, so the
                // regeneration ring must not hide the fall damage within that time.
                Assert.IsTrue(player.StatsController.Health < player.StatsController.MaxHealth, "Wrong HP");
            }
            yield return new WaitForSeconds(1);
            yield return ExitWorld();

        }

        /// <summary>
        /// Проверка багов
        /// Смерть от урона огня
        /// </summary>
        [UnityEngine.TestTools.UnityTest]
        public IEnumerator DoneBugsTest_DieFromFireDamage()
        {
            TestStarted(DoneBugsTest_DieFromFireDamage);

            yield return CreateWorld();

            IPlayer player = Main.Instance.World.Players.FirstOrDefault();
            // Destroy takes holdTime by ref and may change it, so it is set back to 240 after
            // every call to keep each dig equal.
            float holdTime = 240;                   //условное время ЛКМ по блоку

            if (player != null)
            {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.LavaBucket), 10, OriginOfItem.Generated);

                // Digs a shaft five tiles deep directly under the player, at offsets (0,-1)
                // through (0,-5).
                for (int i = 0; i < 5; i++)
                {
                    Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(0, -i - 1), ref holdTime), $"Destroy failed {i}");
                    holdTime = 240;
                }
                // 75 damage lowers health first so the lava can finish the player within the
                // one-second wait.
                player.StatsController.ReceiveDamage(75);
                // Slot 4 is expected to hold the lava bucket. Building on the player's own tile
                // pours lava onto the player, who is standing above the shaft.
                yield return SelectSlot(4);
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld, MoveDirection.Right), "Build failed");
                yield return new WaitForSeconds(1);
                // Within one second the fire damage must bring health to 10 or lower, and the
                // death menu must then appear.
                Assert.IsTrue(player.StatsController.Health <= 10, "Wrong HP");
                yield return CheckWindow("DeathMenu");
                yield return new WaitForSeconds(5);
                // After the five-second wait the player is expected to have respawned with full
                // health.
                Assert.IsTrue(player.StatsController.Health == player.StatsController.MaxHealth, "Wrong HP after death");
            }
            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }

        /// <summary>
        /// Проверка багов
        /// Выйти из тутриала
        /// </summary>
        [UnityEngine.TestTools.UnityTest]
        public IEnumerator DoneBugsTest_ExitTutorial()
        {
            // Unlike the other tests, this one does not use CreateWorld. It cleans up and loads
            // the menu itself, so that the tutorial starts from a state with no saved data.
            TestStarted(DoneBugsTest_ExitTutorial);
            yield return ClearingForTest();     //подчищаем миры
            yield return LoadMenuScene();       //игра грузит сцену меню
            yield return CheckWindow("PlayWindow");

            // Saved players and worlds are deleted and counted again, so the tutorial starts with
            // zero of each.
            List<PlayerData> players = WorldHelper.GetSavedPlayers(Main.Instance);
            foreach (PlayerData player in players)  //после загрузки главного меню нет плееров
            {
                Directory.Delete(PathHelper.PlayerDataPath(player.Id), true);
            }
            players = WorldHelper.GetSavedPlayers(Main.Instance);
            Assert.IsTrue(players.Count == 0, "Плееры не удалились");

            List<WorldData> worlds = WorldHelper.GetSavedWorlds(Main.Instance);
            foreach (WorldData world in worlds)  //после загрузки главного меню нет миров
            {
                Directory.Delete(PathHelper.WorldDataPath(world.WorldId), true);
            }
            worlds = WorldHelper.GetSavedWorlds(Main.Instance);
            Assert.IsTrue(worlds.Count == 0, "Миры не удалились");

            IntegrationTestsUtils.Click<Button>("TutorialButton");
            // Seven seconds lets the tutorial world load before its HUD Skip button is clicked.
            yield return new WaitForSeconds(7);
            IntegrationTestsUtils.Click<Button>("PlayerHUD(Clone)/AdvertisingContainer/TopRightSafeZone/SkipTutorialButton");
            // ExitWorld(false) keeps the saved files, because the counts below depend on them.
            yield return ExitWorld(false);
            yield return CheckWindow("PlayWindow");

            IntegrationTestsUtils.Click<Button>("PlayButton");
            yield return CheckWindow("SelectPlayerWindow");
                        
            IntegrationTestsUtils.Click<Button>("CreateCharacterButton");       //нажали в меню создать плеера
            yield return CheckWindow("EnterWindow");
            IntegrationTestsUtils.Click<Button>("EnterWindow/Background/RandomButton");

            IntegrationTestsUtils.Click<Button>("EnterWindow/Background/EnterButton");
            yield return CheckWindow("SelectWorldWindow");

            // The character is created, but no world is chosen; Back returns to the menu.
            IntegrationTestsUtils.Click<Button>($"SelectWorldWindow/Lower/BackButton");  //нажали крестик для виходу в меню
            worlds = WorldHelper.GetSavedWorlds(Main.Instance);
            players = WorldHelper.GetSavedPlayers(Main.Instance);
            // Starting from zero, character creation adds one player. The second player and the
            // single world must therefore be the ones saved when the tutorial was skipped.
            Assert.IsTrue(players.Count == 2, "Не верное количеество игроков");
            Assert.IsTrue(worlds.Count == 1, "Не верное количеество миров");


            // Deletes the files checked above so the next test starts clean.
            yield return ClearingForTest();     //подчищаем миры
        }

        /// <summary>
        /// Проверка багов
        /// Дверь разрушает цветочек
        /// </summary> 
        [UnityEngine.TestTools.UnityTest]
        public IEnumerator DoneBugsTest_DoorDestroysFlower()
        {
            TestStarted(DoneBugsTest_DoorDestroysFlower);

            yield return CreateWorld();

            IPlayer player = Main.Instance.World.Players.FirstOrDefault();
            float holdTime = 240;                   //условное время ЛКМ по блоку

            if (player != null)
            {
                // One door and 100 Daybloom are added. The test expects them in hotbar slots 4 and
                // 5.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WoodenDoorOpened), 1, OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Daybloom), 100, OriginOfItem.Generated);
                // Clears a two-column shaft at x offsets -3 and -2, from y -1 down to y -5. The
                // player later moves into this shaft.
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(i - 3, -1 - j), ref holdTime), $"Destroy failed_1 {i},{j}");
                        holdTime = 240;
                    }
                }
                // Clears a pit three rows tall and five columns wide. For example, i = 0 covers y
                // -5 with x from -1 to 3, and i = 2 covers y -3.
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(j - 1, i - 5), ref holdTime), $"Destroy failed_2 {i},{j}");
                        holdTime = 240;
                    }
                }
                // doorPos is fixed from the starting position at (2,-5), the floor row of the pit.
                // The flower goes one tile to its right.
                Vector2i doorPos = player.CurrentPosWorld + new Vector2i(2, -5);
                yield return SelectSlot(4);
                Assert.IsTrue(player.PlayerController.Build(doorPos, MoveDirection.Right), "Build Failed_1");
                yield return SelectSlot(5);
                Assert.IsTrue(player.PlayerController.Build(doorPos + new Vector2i(1, 0), MoveDirection.Right), "Build Failed_2");
                // Moves the player down the shaft to (-3,-5), on the far side of the door.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left, player.CurrentPosWorld + new Vector2i(-3, -5));
                
                yield return new WaitForSeconds(1);
                // While the door is closed, the flower must still be on the tile beside it.
                TileData tile = Main.Instance.World.GetTileData(doorPos + new Vector2i(1, 0));
                Assert.IsTrue(tile.TileId == ItemId.Daybloom, "No Daybloom after build");
                // Walking to the tile left of the door opens it. After that, the tile that held
                // the flower must hold the opened door.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, doorPos + new Vector2i(-1, 0));               
                
                yield return new WaitForSeconds(1);
                 tile = Main.Instance.World.GetTileData(doorPos + new Vector2i(1, 0));
                Assert.IsTrue(tile.TileId == ItemId.WoodenDoorOpened, "No Air after opening the door");
            }
            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }

        [UnityEngine.TestTools.UnityTest]
        public IEnumerator DoneBugsTest_SpawnAllMobs()
        {
            TestStarted(DoneBugsTest_SpawnAllMobs);

            yield return CreateWorld();

            var player = Main.Instance.World.Players.FirstOrDefault() as Player;

            if (player != null)
            {
                // Immortality stops the spawned mobs from killing the player, which would end the
                // run early.
                player.Immortality = true;
                // A FaceDirection of zero counts as right. All entities are spawned at the same
                // tile, ten tiles out on the side the player faces.
                int offset = player.PlayerController.FaceDirection >= 0 ? 10 : -10;
                Vector2i spawnPos = new Vector2i(player.CurrentPosWorld.x + offset, player.CurrentPosWorld.y);
                
                // Sorting by name fixes the spawn order alphabetically, whatever the enum's
                // numeric values are.
                var entities = Enum.GetValues(typeof(EntityId)).OfType<EntityId>().OrderBy(x => x.ToString());
                foreach (EntityId entityId in entities)
                {
                    // These ids are not mobs, so they are skipped.
                    if (entityId == EntityId.Item || entityId == EntityId.None || entityId == EntityId.Player || entityId == EntityId.Projectile)
                    {
                        continue;
                    }
                    Debug.Log($"EntityId{entityId}");

                    // The entity is taken from the pool first so its bounds can size the clearing
                    // and the fit check.
                    var entity = Main.Instance.PoolManager.GetEntity(entityId);
                    // Clears a box two tiles wider than the entity on each side. For example, a
                    // 3x2 entity clears x -2..4 and y -2..3 around spawnPos, which is 7 by 6
                    // tiles.
                    for (int width = -2; width < entity.BoundsSizeInt.x + 2; width++)
                    {
                        for (int height = -2; height < entity.BoundsSizeInt.y + 2; height++)
                        {
                            Vector2i tempPlayerPos = spawnPos + new Vector2i(width, height);
                            TileData tileData = Main.Instance.World.GetTileData(tempPlayerPos);
                            if (tileData.TileSettings().IsCollider)
                            {
                                // A tree block standing on the collider tile is destroyed before
                                // the collider under it.
                                if (Main.Instance.World.GetTileData(tempPlayerPos + Vector2i.Up).TileId
                                    == ItemId.WoodTreeBlock)
                                {
                                    Main.Instance.BuildManager.Destroy(null, true, tempPlayerPos + Vector2i.Up);
                                }
                                Main.Instance.BuildManager.Destroy(null, true, tempPlayerPos);
                            }
                        }
                    }

                    // The last argument is the negation of IsSwimming, so swimming entities are
                    // checked with it set to false.
                    if (Main.Instance.World.CanFit(spawnPos, entity.BoundsSizeInt, false, !entity.MovementBaseData.IsSwimming))
                    {
                        // The third argument is true only for entities whose Behavior is Boss.
                        Main.Instance.SpawnManager.SpawnEntity(entity, spawnPos,
                            entity.Behavior == EntityBehavior.Boss);
                    }
                    else
                    {
                        // An entity that does not fit is disposed instead of spawned.
                        entity.Dispose();
                    }
                }
                // Ten seconds lets all spawned mobs run before the world is left.
                yield return new WaitForSeconds(10);
            }
            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }
        #endregion

        /// <summary>
        /// Polls every frame until Main.Instance exists and the menu reports it is initialized.
        /// There is no timeout, so the test hangs if this never happens.
        /// </summary>
        private IEnumerator LoadMenuScene(bool guideSpawn = false)
        {
            IntegrationTestsUtils.Start();
            while (Main.Instance == null || Main.Instance.MenuInitialized == false)
            {
                yield return null;
            }

            // These settings are applied only after Main.Instance exists. GuideSpawn is set before
            // any world is created, so it affects the next world.
            Main.Instance.TestMode = true;
            Main.Instance.PrefsManager.FirstTimeComponent.Set(false);
            Main.Instance.GuideSpawn = guideSpawn;
            yield return CheckRateUs();
        }

        /// <summary>
        /// Skipped when a rating vote is already stored. Otherwise it waits up to timeout for the
        /// window, passing false as the required flag, and clicks Later only if the window is
        /// actually shown.
        /// </summary>
        private IEnumerator CheckRateUs(float timeout = 5)
        {
            if (Main.Instance.PrefsManager.RateUsVoted.Get() == false)    //проверка что игрок нажал на стар в окне рейтинга
            {
                yield return IntegrationTestsUtils.WaitForActive("RateUsWindow", timeout, false);
                if (IntegrationTestsUtils.IsActive("RateUsWindow"))
                {
                    IntegrationTestsUtils.Click<Button>("RateUsWindow/Background/LaterButton");
                }
            }
        }

        /// <summary>
        /// Ожидает окно на экране, иначе ошибка
        /// </summary>
        private IEnumerator CheckWindow(string windowName, float timeout = 5, bool obligatorily = true)
        {
            // Whatever obligatorily is, the Assert below fails when the window is inactive.
            // Passing false therefore only changes how WaitForActive itself reacts.
            yield return IntegrationTestsUtils.WaitForActive(windowName, timeout, obligatorily);
            Assert.True(IntegrationTestsUtils.IsActive(windowName));
        }

        /// <summary>
        /// Удаляет плееров и миры
        /// </summary>
        private IEnumerator ClearingForTest()
        {
            // Before the game has started, Main.Instance is null. Deletion is skipped, but the
            // scene load below still runs.
            if (Main.Instance != null)
            {
                List<WorldData> worldsList = WorldHelper.GetSavedWorlds(Main.Instance);
                List<PlayerData> playerList = WorldHelper.GetSavedPlayers(Main.Instance);
                foreach (PlayerData player in playerList)
                {
                    if (player != null)
                    {
                        Directory.Delete(PathHelper.PlayerDataPath(player.Id), true);
                        // The player pass deletes map files by player id with world id 0. The
                        // world pass uses an empty player id with the world's id.
                        Helper.DeleteMapFile(player.Id, 0);
                    }
                }

                foreach (var world in worldsList)
                {
                    if(world != null)
                    {
                        Directory.Delete(PathHelper.WorldDataPath(world.WorldId), true);
                        Helper.DeleteMapFile(string.Empty, world.WorldId);
                    }
                }
            }
            // Loads the scene at build index 3, then waits two seconds for it to start.
            SceneManager.LoadScene(3);
            yield return new WaitForSeconds(2);
        }

        /// <summary>
        /// Создает новый мир
        /// </summary>
        /// <param name="exitWorld">передать true для выхода из игры в главное меню</param>
        private IEnumerator CreateWorld(bool exitWorld = false, bool tickSpawn = true, bool guideSpawn = false)
        {
            yield return ClearingForTest();     //подчищаем миры
            yield return LoadMenuScene(guideSpawn);       //игра грузит сцену меню
            yield return CheckWindow("PlayWindow");


            IntegrationTestsUtils.Click<Button>("PlayButton");
            yield return CheckWindow("SelectPlayerWindow");

            // Any players shown in the select window are deleted from disk, and zero must remain
            // before a new character is created.
            List<PlayerData> players = WorldHelper.GetSavedPlayers(Main.Instance);
            foreach (PlayerData player in players)  //после загрузки главного меню нет плееров
            {
                Directory.Delete(PathHelper.PlayerDataPath(player.Id), true);
            }
            players = WorldHelper.GetSavedPlayers(Main.Instance);
            Assert.IsTrue(players.Count == 0, "Плееры не удалились");


            IntegrationTestsUtils.Click<Button>("CreateCharacterButton");       //нажали в меню создать плеера
            yield return CheckWindow("EnterWindow");
            IntegrationTestsUtils.Click<Button>("EnterWindow/Background/RandomButton");

            IntegrationTestsUtils.Click<Button>("EnterWindow/Background/EnterButton");
            // Pressing Enter must save exactly one player before the world list opens.
            players = WorldHelper.GetSavedPlayers(Main.Instance);
            Assert.IsTrue(players.Count == 1, "Плеер не создался");
            yield return CheckWindow("SelectWorldWindow");

            List<WorldData> worlds = WorldHelper.GetSavedWorlds(Main.Instance);
            foreach (WorldData world in worlds)  //после загрузки главного меню нет миров
            {
                Directory.Delete(PathHelper.WorldDataPath(world.WorldId), true);
            }
            worlds = WorldHelper.GetSavedWorlds(Main.Instance);
            Assert.IsTrue(worlds.Count == 0, "Миры не удалились");

            IntegrationTestsUtils.Click<Button>("CreateWorldButton");
            yield return CheckWindow("EnterWindow");
            IntegrationTestsUtils.Click<Button>("EnterWindow/Background/RandomButton");

            IntegrationTestsUtils.Click<Button>("EnterWindow/Background/EnterButton");
            // When tickSpawn is true, polls every frame until the world's SpawnManager exists,
            // then sets DisableTickSpawn on it.
            if (tickSpawn)
            {
                while (Main.Instance.SpawnManager == null)
                {
                    yield return null;
                }
                Main.Instance.SpawnManager.DisableTickSpawn = true;
            }
            // Five seconds lets the world load before the HUD is required.
            yield return new WaitForSeconds(5);
            yield return CheckWindow("PlayerHUD(Clone)");       // зашли в мир. проверка на окно игрока.
            // Passing true leaves the world again but keeps its saved files.
            if (exitWorld)
            {
                yield return ExitWorld(false);
            }
        }

        /// <summary>
        /// Выходит из мира в меню
        /// </summary>
        /// <param name="clearTest">true для удаления тестовых файлов</param>
        private IEnumerator ExitWorld(bool clearTest = true)
        {
            // Exits through the in-game options menu. A rating prompt can appear on the way out,
            // so it is dismissed before PlayWindow is required.
            yield return CheckWindow("PlayerHUD(Clone)");       //проверка на окно игрока.
            IntegrationTestsUtils.Click<Button>("PlayerHUD(Clone)/AdvertisingContainer/TopRightSafeZone/OptionsButton"); //нажали на настройки игрока
            yield return CheckWindow("MenuWindow");
            IntegrationTestsUtils.Click<Button>("MenuWindow/Background/ExitPanel/ExitButton");  //нажали крестик для виходу в меню
            yield return CheckRateUs();
            yield return CheckWindow("PlayWindow");
            yield return new WaitForSeconds(1);
            // With clearTest false, the saved players and worlds stay on disk for later checks.
            if (clearTest)
            {
                yield return ClearingForTest();     //подчищаем миры
            }
        }

        /// <summary>
        /// Выбирает слот на хотбаре
        /// </summary>
        /// <param name="slot">Слод на хотбаре(цифра)</param>
        private IEnumerator SelectSlot(int slot)
        {
            yield return CheckWindow("PlayerHUD(Clone)");
            // The slot number maps directly onto the HotbarItem_{slot} object name.
            IntegrationTestsUtils.ClickMyToggle($"PlayerHUD(Clone)/AdvertisingContainer/HotbarViewer/HotbarItem_{slot}/Toggle");
            // The half-second wait lets the selection take effect before a following Build uses
            // the held item.
            yield return new WaitForSeconds(0.5f);
        }
    }
}
