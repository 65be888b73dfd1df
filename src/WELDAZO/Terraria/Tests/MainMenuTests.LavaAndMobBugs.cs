/*
 * Play-mode regression tests for the partial MainMenuTests class that drive a running game through
 * ServiceLocator.Main.Instance and assert on world tiles, drops, effects, entities and player
 * health. Most tests share one shape: TestStarted, CreateWorld(false), take the first player, add
 * items to the backpack, pick a slot with SelectSlot, then call PlayerController.Build, Destroy,
 * Shoot or click methods directly. Each of these tests ends with ExitWorld, and the save-file test
 * ends with ClearingForTest, so the next test does not inherit a loaded world. Waits between steps
 * give the game frames to simulate liquids, mobs and drops before the checks run. Inside every
 * world-based test, the checks only run when a player exists.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NUnit.Framework;
using WELDAZO.Utilities;
using UnityEngine;
using UnityEngine.TestTools;
using UnityEngine.UI;
using Utilities;
using Terraria.Enums;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;

namespace WELDAZO.Terraria.Tests
{
    public partial class MainMenuTests : PlayTestBase
    {
        /// <summary>
        /// Checks that placed tiles resting on blocks are removed when the blocks under them are
        /// destroyed.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_DestroyBlockUnderTiles()
        {
            // TestStarted receives the test method itself as a method group, so that it can
            // identify the running test.
            TestStarted(DoneBugsTest_DestroyBlockUnderTiles);

            yield return CreateWorld(false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();

            // When the world has no player, every check is skipped, and the test only waits and
            // exits.
            if (player != null)
            {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Daybloom), 10, Entities.Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Workbench), 10, Entities.Inventory.OriginOfItem.Generated);

                // Destroy takes holdTime by ref and may change it, so the value is set to 240
                // again before every later Destroy call.
                var holdTime = 240f;
                // Clears the cell five tiles to the right, so that the Daybloom can be placed
                // there on the ground below it.
                Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5, 0), ref holdTime), "Destroy failed");
                // The Build that follows is expected to place the Daybloom added above, so this
                // slot has to hold it.
                yield return SelectSlot(4);

                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, 0), MoveDirection.Right),
                    "Build failed 1");

                yield return SelectSlot(5);
                // The workbench is placed left of the player, with the Left direction.
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(-1, 0), MoveDirection.Left),
                    "Build failed 2");

                // Slot 0 is selected before destroying the supporting blocks under the two placed
                // tiles.
                yield return SelectSlot(0);
                holdTime = 240f;
                Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5, -1), ref holdTime), "Destroy failed");
                holdTime = 240f;
                Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(-1, -1), ref holdTime), "Destroy failed");

                // After the support at (5,-1) and (-1,-1) is gone, the cells above must be air.
                Assert.IsTrue(ServiceLocator.Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(5, 0)).TileId == ItemId.Air, "Daybloom");
                Assert.IsTrue(ServiceLocator.Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(-1, 0)).TileId == ItemId.Air, "Workbench 1");
                // The workbench check covers both (-1,0) and (-2,0), so the test treats the
                // workbench placed leftward as two cells wide.
                Assert.IsTrue(ServiceLocator.Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(-2, 0)).TileId == ItemId.Air, "Workbench 2");
            }

            yield return new WaitForSeconds(1.0f);
            yield return ExitWorld();
        }

        /// <summary>
        /// Checks that a first launch with the tutorial not yet finished opens a tutorial world
        /// that contains the Guide NPC.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_FirstEnter()
        {
            TestStarted(DoneBugsTest_FirstEnter);

            // Saved data is cleared and the menu reloaded before the prefs are set, so the Play
            // button sees a first-time state.
            yield return ClearingForTest();
            yield return LoadMenuScene(true);

            ServiceLocator.Main.Instance.PrefsManager.FirstTimeComponent.Set(true);
            ServiceLocator.Main.Instance.PrefsManager.TutorialComponent.Set(false);

            yield return CheckWindow("PlayWindow", 5f);

            IntegrationTestsUtils.Click<Button>("PlayButton");

            // A fixed ten seconds is allowed for the world to load; the tutorial assertion fails
            // if loading takes longer.
            yield return new WaitForSeconds(10f);
            
            Assert.IsTrue(ServiceLocator.Main.Instance.World.WorldData.IsTutorial, "Not tutorial");

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            
            yield return new WaitForSeconds(1f);

            if (player != null)
            {
                ILivingCreature guide = null;

                // Only NPCs in the chunks near the player's chunk are searched, so the Guide has
                // to spawn close to the player.
                var entities = ServiceLocator.Main.Instance.World.GetNearbyEntities(player.OccupiedChunk, new List<EntityBehavior>()
                {
                    EntityBehavior.NPC
                });

                if (entities.Count != 0)
                {
                    guide = entities.FirstOrDefault(e => e.EntityId == EntityId.Guide);
                    Assert.IsNotNull(guide, "guide == null");
                }
                else
                {
                    // An empty NPC list fails the test here, instead of reaching a null check on
                    // the Guide.
                    Assert.Fail($"entities count {entities.Count}, expected != 0");
                }

                // Skipping the tutorial through its HUD button before exiting keeps the tutorial
                // state from carrying into later tests.
                IntegrationTestsUtils.Click<Button>("PlayerHUD(Clone)/AdvertisingContainer/TopRightSafeZone/SkipTutorialButton");
                
                yield return new WaitForSeconds(1f);
            }
            
            yield return ExitWorld();
        }
        
        /// <summary>
        /// Checks that creating a player and a world with the same names twice gives two separate
        /// saves each, instead of one save overwriting the other.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_2Player2WorldsSameName()
        {
            TestStarted(DoneBugsTest_2Player2WorldsSameName);

            yield return ClearingForTest();
            yield return LoadMenuScene(false);
        
            yield return CheckWindow("PlayWindow", 5f);

            // Every saved player and world folder is deleted recursively, so the final counts
            // start from zero.
            var players = WorldHelper.GetSavedPlayers(ServiceLocator.Main.Instance);
            foreach (var p in players)
            {
                Directory.Delete(PathHelper.PlayerDataPath(p.Id), true);
            }

            var worlds = WorldHelper.GetSavedWorlds(ServiceLocator.Main.Instance);
            foreach (var w in worlds)
            {
                Directory.Delete(PathHelper.WorldDataPath(w.WorldId), true);
            }
            // The list is read again after deletion to confirm that the folders are really gone
            // before the UI flow starts.
            worlds = WorldHelper.GetSavedWorlds(ServiceLocator.Main.Instance);
            Assert.IsTrue(worlds.Count == 0, "Миры не удалились");
            
            yield return CheckWindow("PlayWindow", 5f);
            
            IntegrationTestsUtils.Click<Button>("PlayButton");
        
            yield return CheckWindow("SelectPlayerWindow", 5f);
            
            IntegrationTestsUtils.Click<Button>("CreateCharacterButton");

            yield return CheckWindow("EnterWindow", 5f);
            
            // The player name field and the world name field are the same
            // EnterWindow/Background/InputField object path, so it is looked up again each time
            // the window opens.
            var inputPlayer =  GameObject.Find("EnterWindow/Background/InputField").GetComponent<InputField>();
            inputPlayer.text = "TestPlayer";
            
            IntegrationTestsUtils.Click<Button>("EnterWindow/Background/EnterButton");
        
            yield return CheckWindow("SelectWorldWindow", 5f);
            
            IntegrationTestsUtils.Click<Button>("CreateWorldButton");
        
            yield return CheckWindow("EnterWindow", 5f);
            
            var inputWorld = GameObject.Find("EnterWindow/Background/InputField").GetComponent<InputField>();
            inputWorld.text = "TestWorld";
            
            IntegrationTestsUtils.Click<Button>("EnterWindow/Background/EnterButton");
            
            yield return new WaitForSeconds(2f);

            // ExitWorld(false) returns to the menu, which is then expected to show PlayWindow
            // again for the second round.
            yield return ExitWorld(false);
            yield return CheckWindow("PlayWindow", 5f);
        
            IntegrationTestsUtils.Click<Button>("PlayButton");
        
            yield return CheckWindow("SelectPlayerWindow", 5f);
            
            IntegrationTestsUtils.Click<Button>("CreateCharacterButton");

            yield return CheckWindow("EnterWindow", 5f);
            
            // The second round repeats the same UI steps with the identical names "TestPlayer" and
            // "TestWorld".
            inputPlayer =  GameObject.Find("EnterWindow/Background/InputField").GetComponent<InputField>();
            inputPlayer.text = "TestPlayer";
            
            IntegrationTestsUtils.Click<Button>("EnterWindow/Background/EnterButton");
        
            yield return CheckWindow("SelectWorldWindow", 5f);
            
            IntegrationTestsUtils.Click<Button>("CreateWorldButton");
        
            yield return CheckWindow("EnterWindow", 5f);
            
            inputWorld = GameObject.Find("EnterWindow/Background/InputField").GetComponent<InputField>();
            inputWorld.text = "TestWorld";
            
            IntegrationTestsUtils.Click<Button>("EnterWindow/Background/EnterButton");
            
            yield return new WaitForSeconds(2f);

            yield return ExitWorld(false);

            players = WorldHelper.GetSavedPlayers(ServiceLocator.Main.Instance);
            worlds = WorldHelper.GetSavedWorlds(ServiceLocator.Main.Instance);
            // Two rounds with the same names must give exactly 2 players and 2 worlds.
            Assert.IsTrue(players.Count == 2, "Wrong amount of worlds");
            Assert.IsTrue(worlds.Count == 2, "Wrong amount of worlds");
            
            // The created saves are cleared again, so that later tests start without them.
            yield return ClearingForTest();
        }
        
        /// <summary>
        /// Checks that water cannot be poured twice into one cell, and that only one bucket is
        /// used.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_BuildWaterIn1Block()
        {
            TestStarted(DoneBugsTest_BuildWaterIn1Block);

            yield return CreateWorld(false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                const int count = 10;
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WaterBucket), count, Entities.Inventory.OriginOfItem.Generated);

                var holdTime = 240f;
                // The cell at (5,-1) is dug out first, so there is an empty cell to pour water
                // into.
                Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5, -1), ref holdTime), "Destroy failed");
                yield return SelectSlot(4);

                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, -1), MoveDirection.Right),
                    "Build failed");

                // One second gives the liquid time to settle before ContainsLiquid is read.
                yield return new WaitForSeconds(1f);

                var waterTile = ServiceLocator.Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(5, -1));
                Assert.IsTrue(waterTile.ContainsLiquid, "no liquid");
                
                // A second pour into the same filled cell must be refused, so this Build is
                // expected to return false.
                Assert.IsFalse(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, -1), MoveDirection.Right),
                    "Build failed");
                
                // With count = 10, only the first pour may use a bucket, which leaves 10 - 1 = 9.
                Assert.IsTrue(player.Backpack.GetItemCount(ItemId.WaterBucket) == count - 1, "Wrong amount of water buckets");
            }

            yield return new WaitForSeconds(1.0f);
            yield return ExitWorld();
        }
        
        /// <summary>
        /// Checks that items dropped near poured lava are removed.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_LavaDestroyDrop()
        {
            TestStarted(DoneBugsTest_LavaDestroyDrop);

            yield return CreateWorld(false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var holdTime = 240f;

                player.Backpack.AddItem(ItemSet.GetItem(ItemId.LavaBucket), 2, Entities.Inventory.OriginOfItem.Generated);
                yield return SelectSlot(4);
                // Lava is poured ten tiles right of the player; the next check requires that
                // pouring itself drops nothing.
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(10, 0), MoveDirection.Right), "Build Failed");
                
                Assert.IsTrue(ServiceLocator.Main.Instance.DropManager.Items.Count == 0, "Drop");
                
                yield return SelectSlot(0);
                // Digging (5,-1) has to drop at least one Dirt item, which is counted after a
                // one-second wait.
                Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5, -1), ref holdTime), "Destroy failed_1");

                yield return new WaitForSeconds(1f);

                var drops = ServiceLocator.Main.Instance.DropManager.Items;
                var count = 0;
                foreach (var drop in drops)
                {
                    if (drop.Item.ItemId == ItemId.Dirt)
                    {
                        count++;
                    }
                }
                
                Assert.IsTrue(count > 0, "i > 0");

                holdTime = 240f;
                // A second cell, next to the first, is dug; after two seconds DropManager must be
                // empty, so the earlier dirt drop and any new one must both be gone.
                Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(6, -1), ref holdTime), "Destroy failed_2");
                
                yield return new WaitForSeconds(2f);
                
                Assert.IsTrue(ServiceLocator.Main.Instance.DropManager.Items.Count == 0, "Drop");
            }

            yield return new WaitForSeconds(1.0f);
            yield return ExitWorld();
        }
        
        /// <summary>
        /// Lowers the player's health by 20, then clicks and releases five tiles right and up while
        /// slot 4 is selected, and checks that health is still below the maximum afterwards.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_MushroomHeal()
        {
            TestStarted(DoneBugsTest_MushroomHeal);

            yield return CreateWorld(false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                const int count = 10;
                // Ten copper pickaxes are added, and slot 4 is selected before the click.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.CopperPickaxe), count, Entities.Inventory.OriginOfItem.Generated);
                
                yield return SelectSlot(4);

                player.PlayerStatsController.UpdateHealth(-20);

                // OnClicked and OnRelease are given the same world point, which stands for a press
                // and release in one place.
                player.PlayerController.OnClicked(player.CurrentPosWorld.ToV2() + new Vector2(5, 5));
                player.PlayerController.OnRelease(player.CurrentPosWorld.ToV2() + new Vector2(5, 5));

                Assert.IsTrue(player.PlayerStatsController.Health < player.PlayerStatsController.MaxHealth, "Wrong HP");
            }

            yield return new WaitForSeconds(1.0f);
            yield return ExitWorld();
        }
        
        /// <summary>
        /// Teleports the player, spawns four SlimeSnow mobs near them and checks that after ten
        /// seconds the player has taken no damage.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_FlyingMonstersUnderWater()
        {
            TestStarted(DoneBugsTest_FlyingMonstersUnderWater);

            yield return CreateWorld(false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                player.Teleport(new Vector2i(222, 1000));
                // Three seconds are allowed after the teleport before anything spawns at the new
                // position.
                yield return new WaitForSeconds(3f);
                
                // All four slimes spawn on the same cell, 15 tiles right of and 15 above the
                // player.
                ServiceLocator.Main.Instance.SpawnManager.SpawnEntity(EntityId.SlimeSnow, player.CurrentPosWorld + new Vector2i(15, 15), false);
                ServiceLocator.Main.Instance.SpawnManager.SpawnEntity(EntityId.SlimeSnow, player.CurrentPosWorld + new Vector2i(15, 15), false);
                ServiceLocator.Main.Instance.SpawnManager.SpawnEntity(EntityId.SlimeSnow, player.CurrentPosWorld + new Vector2i(15, 15), false);
                ServiceLocator.Main.Instance.SpawnManager.SpawnEntity(EntityId.SlimeSnow, player.CurrentPosWorld + new Vector2i(15, 15), false);
                
                yield return new WaitForSeconds(10f);
                
                // Exact equality with MaxHealth means any hit during the ten seconds fails the
                // test.
                Assert.IsTrue(player.PlayerStatsController.Health == player.PlayerStatsController.MaxHealth, "Wrong HP");
            }

            yield return new WaitForSeconds(1.0f);
            yield return ExitWorld();
        }
        
        /// <summary>
        /// Checks that hostile mobs cannot hurt the player while the options menu is open.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_MenuWindowPausesMobs()
        {
            TestStarted(DoneBugsTest_MenuWindowPausesMobs);

            yield return CreateWorld(false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            
            if (player != null)
            {
                // One zombie spawns to the right and one whelp to the left, both five tiles above
                // the player.
                ServiceLocator.Main.Instance.SpawnManager.SpawnEntity(EntityId.ZombieForest, player.CurrentPosWorld + new Vector2i(5, 5), false);
                ServiceLocator.Main.Instance.SpawnManager.SpawnEntity(EntityId.AirWhelp, player.CurrentPosWorld + new Vector2i(-5, 5), false);

                IntegrationTestsUtils.Click<Button>("AdvertisingContainer/TopRightSafeZone/OptionsButton");
                // The five-second health wait starts only once MenuWindow is active, so time spent
                // opening the menu does not count.
                yield return IntegrationTestsUtils.WaitForActive("MenuWindow", 5.0f);
                
                yield return new WaitForSeconds(5.0f);
                
                Assert.IsTrue(player.PlayerStatsController.Health == player.PlayerStatsController.MaxHealth, "Wrong HP");
                
                // The game is resumed before exiting, so that the menu is closed when ExitWorld
                // runs.
                IntegrationTestsUtils.Click<Button>("Background/ResumePanel/ResumeButton");
            }
            
            yield return new WaitForSeconds(1.0f);
            yield return ExitWorld();
        }
        
        /// <summary>
        /// Checks that a cow spawned near poured lava is gone within a few seconds.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_LavaKillsMobs()
        {
            TestStarted(DoneBugsTest_LavaKillsMobs);

            yield return CreateWorld(false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.LavaBucket), 1, Entities.Inventory.OriginOfItem.Generated);
                yield return SelectSlot(4);
                
                // The Build result is not asserted here; the later check on the cow depends on the
                // lava being placed.
                player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(10, 0), MoveDirection.Right);
                
                // Three seconds let the lava flow before the cow spawns at (8,5), near where the
                // lava was poured.
                yield return new WaitForSeconds(3.0f);
                
                ServiceLocator.Main.Instance.SpawnManager.SpawnEntity(EntityId.Cow, player.CurrentPosWorld + new Vector2i(8, 5), false);
                
                ILivingCreature cow = null;
            
                var entities = ServiceLocator.Main.Instance.World.GetNearbyEntities(player.OccupiedChunk, new List<EntityBehavior>()
                {
                    EntityBehavior.Peaceful
                });

                // If no peaceful entity is near, there is no first check, and the test goes
                // straight to the wait and the final check.
                if (entities.Count != 0)
                {
                    cow = entities.FirstOrDefault(e => e.EntityId == EntityId.Cow);
                    Assert.IsNotNull(cow, "cow = null");
                }
                
                yield return new WaitForSeconds(2f);
                
                // The nearby list is queried again, because the first list was taken before the
                // two-second wait.
                entities = ServiceLocator.Main.Instance.World.GetNearbyEntities(player.OccupiedChunk, new List<EntityBehavior>()
                {
                    EntityBehavior.Peaceful
                });
                
                cow = entities.FirstOrDefault(e => e.EntityId == EntityId.Cow);
                
                // The cow counts as killed when no Cow entity is left among the nearby peaceful
                // entities.
                Assert.IsNull(cow, "cow != null");
            }
            
            yield return new WaitForSeconds(1.0f);
            yield return ExitWorld();
        }
        
        /// <summary>
        /// Pours lava 16 tiles to the right and then moves the player left through
        /// IntegrationTestsUtils.PlayerMove.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_GoAwayFromLava()
        {
            TestStarted(DoneBugsTest_GoAwayFromLava);

            yield return CreateWorld(false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.LavaBucket), 1, Entities.Inventory.OriginOfItem.Generated);
                yield return SelectSlot(4);
                
                player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(16, 0), MoveDirection.Right);
                   
                // There is no assertion in this test; it passes as long as the build, the movement
                // coroutine and the exit finish without an exception.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left, 15f);
            }
            
            yield return new WaitForSeconds(1.0f);
            yield return ExitWorld();
        }
        
        /// <summary>
        /// Fires eight snowballs and checks that any drop left afterwards is a snowball.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_Snowball()
        {
            TestStarted(DoneBugsTest_Snowball);

            yield return CreateWorld(false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                // The cannon and 100 snowballs are added, and slot 4 is selected before firing.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.SnowballCannon), 1, Entities.Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Snowball), 100, Entities.Inventory.OriginOfItem.Generated);
                yield return SelectSlot(4);
                
                // Four shots go up and to the right, then four up and to the left, each 0.3
                // seconds apart.
                player.PlayerController.Shoot(new Vector2(1f, 1f));
                yield return new WaitForSeconds(0.3f);
                
                player.PlayerController.Shoot(new Vector2(1f, 1f));
                yield return new WaitForSeconds(0.3f);
                
                player.PlayerController.Shoot(new Vector2(1f, 1f));
                yield return new WaitForSeconds(0.3f);
                
                player.PlayerController.Shoot(new Vector2(1f, 1f));
                yield return new WaitForSeconds(0.3f);
                
                player.PlayerController.Shoot(new Vector2(-1f, 1f));
                yield return new WaitForSeconds(0.3f);
                
                player.PlayerController.Shoot(new Vector2(-1f, 1f));
                yield return new WaitForSeconds(0.3f);
                
                player.PlayerController.Shoot(new Vector2(-1f, 1f));
                yield return new WaitForSeconds(0.3f);
                
                player.PlayerController.Shoot(new Vector2(-1f, 1f));
                yield return new WaitForSeconds(0.3f);

                // Five seconds let the projectiles land before DropManager is read.
                yield return new WaitForSeconds(5f);

                // No drop at all also passes; only the first drop, when there is one, is checked.
                if (ServiceLocator.Main.Instance.DropManager.Items.FirstOrDefault() != null)
                {
                    Assert.IsTrue(ServiceLocator.Main.Instance.DropManager.Items.FirstOrDefault().Item.ItemId == ItemId.Snowball, "Snowball");
                }
            }
            
            yield return new WaitForSeconds(1.0f);
            yield return ExitWorld();
        }
        
        /// <summary>
        /// Checks that two campfires next to each other give the player only one effect.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_CampfireDoubleEffect()
        {
            TestStarted(DoneBugsTest_CampfireDoubleEffect);

            yield return CreateWorld(false);

            // holdTime is declared outside the player check, but it is reset after each Destroy
            // inside the loop.
            float holdTime = 240; 
            
            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Campfire), 10, Entities.Inventory.OriginOfItem.Generated);
                
                // The loops clear a 6 by 2 area under the player: i = 0, j = 0 gives (-3,-3), and
                // i = 1, j = 5 gives (2,-2).
                for (var i = 0; i < 2; i++)
                {
                    for (var j = 0; j < 6; j++)
                    {
                        Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(j - 3, i - 3), ref holdTime), $"Destroy failed {i}, {j}");
                        holdTime = 240f;
                    }
                }
                
                yield return SelectSlot(4);
                
                // The two campfires are built side by side at (-1,-3) and (0,-3), inside the
                // cleared area.
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(-1, -3), MoveDirection.Left), "build failed 1");

                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i( 0, -3), MoveDirection.Right), "build failed 2");
                
                yield return new WaitForSeconds(1f);
                
                var effectsCount = player.EffectManager.Effects.Count;

                // Two campfires in range must still give exactly one effect, so a count of 2 fails
                // the test.
                Assert.IsTrue(effectsCount == 1, "wrong count of effects");
            }
            
            yield return new WaitForSeconds(1f);
            yield return ExitWorld();
            
        }
    }
}
