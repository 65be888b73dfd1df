/*
 * Play-mode integration tests, each a coroutine, that check core player mechanics in a freshly
 * created world: building platforms, walls and beds, mob contact damage and knockback, armour, bow
 * ammo use, respawn points, re-entering a world, melee against flowers, pickaxe and hammer
 * removal, and chest transfers. Every test follows the same order: TestStarted, then
 * CreateWorld(false, true, false), then it takes the first player from
 * ServiceLocator.Main.Instance.World.Players. It drives that player through PlayerController, the
 * backpack and UI helpers, waiting with WaitForSeconds so the game can update. Finally it waits
 * one second and yields ExitWorld so the next test starts clean. If the world has no player, the
 * whole body including its assertions is skipped.
 */
using NUnit.Framework;
using System.Collections;
using System.Linq;
using Terraria.Enums;
using Terraria.Tiles;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using Inventory = WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Utilities;
using UnityEngine;
using UnityEngine.TestTools;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Tests
{
    public partial class MainMenuTests : PlayTestBase
    {

        [UnityTest]
        public IEnumerator MainMechanicTest_PlatformMovement()
        {
            TestStarted(MainMechanicTest_PlatformMovement);

            yield return CreateWorld(false, true, false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                // The order of these AddItem calls sets which hotbar slot each item lands in: the
                // platform added first is used via slot 4, and the stone wall added second via
                // slot 5.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WoodenPlatform), 10, Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.StoneWall), 10, Inventory.OriginOfItem.Generated);

                yield return SelectSlot(4);
                // The platform goes seven cells to the right and one cell below the player's
                // current row; later the player walks onto the cell above it.
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(7, -1), MoveDirection.Right), "Failed to build platform");

                yield return SelectSlot(5);
                // Builds stone walls at x+7 for rows -1 to 4, six cells in all, using slot 5. When
                // i is 4, slot 4 is selected again and a second platform is placed at (7,4), so
                // the column ends up with platforms at rows -1 and 4.
                for (int i = -1; i < 5; i++)
                {
                    Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(7, i), MoveDirection.Right), $"Failed to build_{i}");


                    if(i == 4)
                    {
                        yield return SelectSlot(4);
                        Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(7, i), MoveDirection.Right), $"Failed to build_{i}");
                    }

                }

                // A one-second pause before the assertions below give the player's position time
                // to settle.
                yield return new WaitForSeconds(1);

                // The start position is captured before the move because CurrentPosWorld changes
                // as the player walks, and every later expectation is an offset from this point.
                var startPosition = player.CurrentPosWorld;
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, player.CurrentPosWorld + new Vector2i(7, 0));
                var savePosition = player.CurrentPosWorld;
                var tile = ServiceLocator.Main.Instance.World.GetTileData(startPosition + new Vector2i(7, -1));
                // The wall was also built at (7,-1), so this asserts that placing a wall there
                // leaves the platform as the cell's TileId.
                Assert.IsTrue(tile.TileId == ItemId.WoodenPlatform, "No platform");
                Assert.IsTrue(startPosition + new Vector2i(7, 0) == savePosition, "Wrong player position");


                // A 0.1-second upward input followed by a two-second wait. The test expects the
                // player to end at (7,5), one row above the platform built at (7,4), meaning the
                // jump carried the player up through the platform.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.up, 0.1f);
                yield return  new WaitForSeconds(2);
                Assert.IsTrue(startPosition + new Vector2i(7, 5) == player.CurrentPosWorld, "Wrong player position after jump");
            }

    
            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator MainMechanicTest_HitByMobKnockback()
        {
            TestStarted(MainMechanicTest_HitByMobKnockback);

            yield return CreateWorld(false, true, false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
       
                var startPosition = player.CurrentPosWorld;
                // The mob is spawned five cells left of the player and five rows above, relative
                // to the captured start position.
                ServiceLocator.Main.Instance.SpawnManager.SpawnEntity(EntityId.FlyingInsect_1, player.CurrentPosWorld + new Vector2i(-5, 5));

                // Polls once per second while health is still full. The loop has no upper bound,
                // so the test waits as long as the mob needs to deal damage.
                while(player.PlayerStatsController.Health == player.PlayerStatsController.MaxHealth)
                {
                    yield return new WaitForSeconds(1);
                }

                // Knockback is checked only as "no longer at the start cell"; no direction or
                // distance is asserted.
                Assert.IsTrue(player.CurrentPosWorld != startPosition, "Wrong player position");
                Assert.IsTrue(player.PlayerStatsController.Health < player.PlayerStatsController.MaxHealth, "Full hp");
            }


            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator MainMechanicTest_ArmorProtection()
        {
            TestStarted(MainMechanicTest_ArmorProtection);

            yield return CreateWorld(false, true, false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                // The three armour pieces are added to the backpack, then each is equipped through
                // the inventory UI by the object name the UI gives it ("ShopItem_" plus the item
                // id).
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.PlatinumHelmet), 1, Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.PlatinumChestplate), 1, Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.PlatinumBoots), 1, Inventory.OriginOfItem.Generated);

                yield return OpenInventory();
                IntegrationTestsUtils.SelectItemInInventory("ShopItem_PlatinumHelmet");
                IntegrationTestsUtils.EquipItem();
                IntegrationTestsUtils.SelectItemInInventory("ShopItem_PlatinumChestplate");
                IntegrationTestsUtils.EquipItem();
                IntegrationTestsUtils.SelectItemInInventory("ShopItem_PlatinumBoots");
                IntegrationTestsUtils.EquipItem();
                IntegrationTestsUtils.CloseInventory();
                // Defence must be positive once all three pieces are equipped; its value is also
                // logged for inspection.
                Assert.IsTrue(player.PlayerStatsController.Defence > 0, "Wrong Armor");
                Debug.Log("Armor: " + player.PlayerStatsController.Defence);
                yield return new WaitForSeconds(1);
                // Lowers health by 5 before the mob is spawned. This makes MaxHealth - 5 the
                // baseline the wait loop compares against, which assumes the player had full
                // health at this point.
                player.PlayerStatsController.UpdateHealth(-5);

                ServiceLocator.Main.Instance.SpawnManager.SpawnEntity(EntityId.ZombieForest, player.CurrentPosWorld + new Vector2i(0, 5));

                // Waits, checking once per second, until health changes from the MaxHealth - 5
                // baseline, meaning the zombie spawned five rows above has hit the player.
                while (player.PlayerStatsController.Health == player.PlayerStatsController.MaxHealth - 5)
                {
                    yield return new WaitForSeconds(1);
                }

                Debug.Log("Health: " + player.PlayerStatsController.Health);

                // The hit must have cost strictly between 0 and 5 health. For example, with
                // MaxHealth 100 the health must be 91 to 94; a hit of 5 or more fails the armour
                // check.
                Assert.IsTrue(player.PlayerStatsController.Health > player.PlayerStatsController.MaxHealth - 10 &&
                    player.PlayerStatsController.Health < player.PlayerStatsController.MaxHealth - 5, "Wrong HP");
            }


            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator MainMechanicTest_BowArrow()
        {
            TestStarted(MainMechanicTest_BowArrow);

            yield return CreateWorld(false, true, false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                // A single arrow is added, so one shot should use up all the ammo. Slot 3 is then
                // selected to shoot with.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WoodenArrow), 1, Inventory.OriginOfItem.Generated);
                yield return SelectSlot(3);
                Assert.IsTrue(player.PlayerController.Shoot(Vector2.right), "didn't Shoot");
                // A two-second wait before checking the backpack.
                yield return new WaitForSeconds(2);
                // ContainsItem is expected to return null once the only arrow has been fired.
                var arrow = player.Backpack.ContainsItem(ItemId.WoodenArrow);
                Assert.IsNull(arrow, "Arrow in backpack");
                // With no arrows left, Shoot must return false.
                Assert.IsFalse(player.PlayerController.Shoot(Vector2.right), "Shoot");
            }


            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator MainMechanicTest_Respawn()
        {
            TestStarted(MainMechanicTest_Respawn);

            yield return CreateWorld(false, true, false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                // The spawn cell is recorded before moving so it can be compared after respawning.
                var spawnPosition = player.CurrentPosWorld;
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 2);
                // Resurect is followed by a seven-second wait before the position check, and the
                // same pairing is used in the bed tests below. The player must reappear at the
                // recorded spawn cell.
                player.Resurect();
                yield return new WaitForSeconds(7);
                Assert.IsTrue(spawnPosition == player.CurrentPosWorld, "Wrong position");
            }


            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }


        [UnityTest]
        public IEnumerator MainMechanicTest_UseBed()
        {
            TestStarted(MainMechanicTest_UseBed);

            yield return CreateWorld(false, true, false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                var spawnPosition = player.CurrentPosWorld;
                // The bed is the only added item and is used via slot 4. It is placed at (7,-1)
                // relative to the player, the same offset the platform test uses.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Bed), 1, Inventory.OriginOfItem.Generated);
                yield return SelectSlot(4);
                var buildPosition = player.CurrentPosWorld + new Vector2i(7, -1);
                Assert.IsTrue(player.PlayerController.Build(buildPosition, MoveDirection.Right), "Failed to build");
                // Slot 1 is selected before interacting with the bed. A press, a 0.2-second hold,
                // then a release on the bed cell is the click sequence used here.
                yield return SelectSlot(1);

                player.PlayerController.OnClicked(new Vector2(buildPosition.x, buildPosition.y));
                yield return new WaitForSeconds(0.2f);
                player.PlayerController.OnRelease(new Vector2(buildPosition.x, buildPosition.y));

                // Interacting with the bed is expected to make the "AlertTextBack" UI object
                // appear; CheckWindow is given 5 and true for this check.
                yield return CheckWindow("AlertTextBack", 5, true);
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 2);
                player.Resurect();
                yield return new WaitForSeconds(7);
                // After dying and respawning, the player must not be back at the original spawn
                // cell, because the bed's position is now expected to serve as the respawn point.
                Assert.IsFalse(spawnPosition == player.CurrentPosWorld, "Wrong position");
            }


            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }


        [UnityTest]
        public IEnumerator MainMechanicTest_DestroyBed()
        {
            TestStarted(MainMechanicTest_DestroyBed);

            yield return CreateWorld(false, true, false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                var spawnPosition = player.CurrentPosWorld;
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Bed), 1, Inventory.OriginOfItem.Generated);
                yield return SelectSlot(4);
                // Walks twelve cells right and waits two seconds before building; the bed then
                // goes at an absolute world cell rather than at an offset from the player.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, player.CurrentPosWorld + new Vector2i(12, 0));
                yield return new WaitForSeconds(2);

                var buildPosition = new Vector2i(2122, 957);
                Assert.IsTrue(player.PlayerController.Build(buildPosition, MoveDirection.Right), "Failed to build");
                yield return SelectSlot(1);

                player.PlayerController.OnClicked(new Vector2(buildPosition.x, buildPosition.y));
                yield return new WaitForSeconds(0.2f);
                player.PlayerController.OnRelease(new Vector2(buildPosition.x, buildPosition.y));
                // The player walks away from the bed and is resurrected so the bed becomes the
                // active respawn point before it is destroyed.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 2);


                player.Resurect();
                yield return new WaitForSeconds(7);
                yield return SelectSlot(0);
                // holdTime is passed to Destroy by ref, so it is set just before the call; the
                // value 240 is used for every Destroy call in these tests.
                float holdTime = 240;

                // The bed is destroyed using the item in slot 0. After the next respawn, the
                // player must be back at the original spawn cell, showing that removing the bed
                // resets the respawn point.
                Assert.IsTrue(player.PlayerController.Destroy(buildPosition, ref holdTime), "Destroy failed");
                yield return new WaitForSeconds(1);

                player.Resurect();
                yield return new WaitForSeconds(7);
                Assert.IsTrue(spawnPosition == player.CurrentPosWorld, "Wrong Position");
            }


            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator MainMechanicTest_Reenter()
        {
            TestStarted(MainMechanicTest_Reenter);

            yield return CreateWorld(false, true, false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 2);
                // Waits 2.1 seconds after moving, before the position is captured and the world is
                // re-entered.
                yield return new WaitForSeconds(2.1f);
                var currentPos = player.CurrentPosWorld;
                yield return ReenterWorld();
                // The player is looked up again from World.Players after ReenterWorld instead of
                // reusing the earlier reference, so the check reads the player that exists after
                // re-entry. If none is found, the position assertion is skipped.
                player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
                if (player != null)
                {
                    Assert.IsTrue(player.CurrentPosWorld == currentPos, "Wrong position");
                }

            }

            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator MainMechanicTest_DestroyFlowerWithSword()
        {
            TestStarted(MainMechanicTest_DestroyFlowerWithSword);

            yield return CreateWorld(false, true, false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                float holdTime = 240f;
                // Ten fireblossoms are added. Before one is placed, the target cell five to the
                // right is cleared with whatever slot is selected at that moment.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Fireblossom), 10, Inventory.OriginOfItem.Generated);
       
                Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5, 0), ref holdTime));
                yield return new WaitForSeconds(1);

                yield return SelectSlot(4);
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, 0), global::Terraria.Enums.MoveDirection.Right), "didn't build");
                // The flower cell is captured right after building, because the player moves next
                // and later offsets would point elsewhere.
                var flowerPosition = player.CurrentPosWorld + new Vector2i(5, 0);

                // Moves to three cells right of the current position. The attack is then aimed at
                // x+3 from the new position, i.e. about five cells right of the original spot,
                // where the flower was placed.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, player.CurrentPosWorld + new Vector2i(3, 0));
                yield return new WaitForSeconds(1);

                player.PlayerController.ProcessAttack(Vector2.right, new Vector3(player.CurrentPosWorld.x + 3, player.CurrentPosWorld.y, 0));
                yield return new WaitForSeconds(1);

                var tile = ServiceLocator.Main.Instance.World.GetTileData(flowerPosition);
                // The attack passes if the flower cell no longer holds a fireblossom; the cell's
                // new contents are not checked.
                Assert.IsFalse(tile.TileId == ItemId.Fireblossom, "Fireblossom");

            }


            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator MainMechanicTest_GoThroughWall()
        {
            TestStarted(MainMechanicTest_GoThroughWall);

            yield return CreateWorld(false, true, false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                float holdTime = 240f;
                var spawnPosition = player.CurrentPosWorld;

                player.Backpack.AddItem(ItemSet.GetItem(ItemId.StoneWall), 10, Inventory.OriginOfItem.Generated);

                yield return SelectSlot(4);
                // A stone wall is placed five cells to the right. The player then walks to (8,-1)
                // from spawn, which crosses that cell.
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, 0), global::Terraria.Enums.MoveDirection.Right), "didn't build");

                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, spawnPosition + new Vector2i(8, -1));
                yield return new WaitForSeconds(1.5f);
                // Reaching the exact target cell shows the stone wall did not block movement.
                Assert.IsTrue(player.CurrentPosWorld == spawnPosition + new Vector2i(8, -1));

            }


            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }


        [UnityTest]
        public IEnumerator MainMechanicTest_Pickaxe()
        {
            TestStarted(MainMechanicTest_Pickaxe);

            yield return CreateWorld(false, true, false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                float holdTime = 240f;
                // Destroy is called before any slot is selected, so it uses the default selection.
                // It must clear the cell's tile and its wall to Air.
                Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5, 0), ref holdTime), "didn't Destroy");
                yield return new WaitForSeconds(1);

                var tile = ServiceLocator.Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(5, 0));
                Assert.IsTrue(tile.TileId == ItemId.Air, "No Air1");
                Assert.IsTrue(tile.WallId == ItemId.Air, "No Air2");

                // After slot 0 is selected, a second Destroy on the now empty cell is expected to
                // return false.
                yield return SelectSlot(0);
                holdTime = 240;
                Assert.IsFalse(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5, 0), ref holdTime), "Destroyed");
            }


            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }


        [UnityTest]
        public IEnumerator MainMechanicTest_Hammer()
        {
            TestStarted(MainMechanicTest_Hammer);

            yield return CreateWorld(false, true, false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                float holdTime = 240f;
                int count = 10;
                // Starts with 10 stone walls and 10 stone. The same count is reused in the final
                // backpack check.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.StoneWall), count, Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Stone), count, Inventory.OriginOfItem.Generated);

                // Clears the cell five to the right with the default selection first, so the
                // builds below start from an empty cell.
                Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5, 0), ref holdTime), "didn't Destroy1");
                yield return new WaitForSeconds(1);

                var tile = ServiceLocator.Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(5, 0));
                Assert.IsTrue(tile.TileId == ItemId.Air, "No Air1");
                Assert.IsTrue(tile.WallId == ItemId.Air, "No Air2");

                yield return SelectSlot(4);
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, 0), global::Terraria.Enums.MoveDirection.Right), "didn't Build_1");
                yield return new WaitForSeconds(1);

                // Slot 2 must remove the wall just built there, leaving both TileId and WallId as
                // Air. The tile is read back immediately, with no wait.
                yield return SelectSlot(2);
                holdTime = 240;
                Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5, 0), ref holdTime), "didn't Destroy2");
                tile = ServiceLocator.Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(5, 0));
                Assert.IsTrue(tile.TileId == ItemId.Air, "No Air1");
                Assert.IsTrue(tile.WallId == ItemId.Air, "No Air2");

                yield return SelectSlot(4);
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, 0), global::Terraria.Enums.MoveDirection.Right), "didn't Build_3");
                yield return new WaitForSeconds(1);

                // A wall (slot 4) and then stone (slot 5) are placed in the same cell, so it now
                // holds a wall behind a stone tile.
                yield return SelectSlot(5);
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, 0), global::Terraria.Enums.MoveDirection.Right), "didn't Build_2");
                yield return new WaitForSeconds(1);

                yield return SelectSlot(2);
                holdTime = 240;
                // While the stone tile is in place, slot 2's Destroy must fail. Slot 0 must then
                // remove the stone, after which slot 2 can remove the wall.
                Assert.IsFalse(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5, 0), ref holdTime), "didn't Destroy3");

                yield return SelectSlot(0);
                holdTime = 240;
                Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5, 0), ref holdTime), "didn't Destroy4");
                yield return SelectSlot(2);
                holdTime = 240;
                Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5, 0), ref holdTime), "didn't Destroy5");
                // A one-step move runs before the count check. The check expects both removed
                // walls back in the backpack: 10 added, 2 placed, 2 returned = 10.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 1);

                Assert.IsTrue(player.Backpack.GetItemCount(ItemId.StoneWall) == count, "wrong amount of stonewalls");

            }


            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator MainMechanicTest_MoveItemToChest()
        {
            TestStarted(MainMechanicTest_MoveItemToChest);

            yield return CreateWorld(false, true, false);

            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                // Two chests, two wood and two fat are added. The chest is placed via slot 4 two
                // cells to the left, facing left.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Chest_forest_1), 2, Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Wood), 2, Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Fat), 2, Inventory.OriginOfItem.Generated);

                yield return SelectSlot(4);
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(-2, 0), global::Terraria.Enums.MoveDirection.Left), "didn't Build");

                yield return SelectSlot(1);
                // Clicks on the chest with slot 1 selected; the release is sent only after the
                // inventory has been closed, at the end.
                player.PlayerController.OnClicked(player.CurrentPosWorld.ToV2() + new Vector2(-2, 0));

                // The chest interaction must open "InventoryWindow". PutAllButton is then pressed,
                // which is expected to move the backpack items into the chest.
                yield return CheckWindow("InventoryWindow", 5, true);
                IntegrationTestsUtils.Click<Button>("InventoryWindow/ChestWindow/ADS container/ChestButtons/PutAllButton");
                // Chest entries are looked up with the "ChestItem_" prefix, unlike the "ShopItem_"
                // names used for backpack entries. Selecting the fat there must activate
                // TakeButton, which shows the fat arrived in the chest.
                IntegrationTestsUtils.SelectItemInInventory("ChestItem_Fat");
                GameObjectIsActive("InventoryWindow/ChestWindow/ADS container/ChestButtons/TakeButton", true);
                IntegrationTestsUtils.CloseInventory();
                yield return new WaitForSeconds(1);
                player.PlayerController.OnRelease(player.CurrentPosWorld.ToV2() + new Vector2(-2, 0));

            }


            yield return new WaitForSeconds(1);
            yield return ExitWorld();
        }



    }
}
