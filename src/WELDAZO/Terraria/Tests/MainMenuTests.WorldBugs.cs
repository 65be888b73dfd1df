/*
 * Unity play-mode regression tests that each drive one gameplay scenario in a freshly created
 * world and check the result through the world's tile data, entity queries and player stats. Every
 * test follows the same order: it calls TestStarted with its own method, yields CreateWorld, takes
 * the first player from Main.Instance.World, acts and asserts only when that player is present,
 * and then always yields a short wait and ExitWorld. The world, spawn manager and players are all
 * reached through the shared Main.Instance singleton. Tests that call ReenterWorld fetch the
 * player again afterwards instead of reusing the earlier reference.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Entities.Players;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Utilities;
using UnityEngine;
using UnityEngine.TestTools;
using Utilities;

namespace WELDAZO.Terraria.Tests
{
    public partial class MainMenuTests : PlayTestBase
    {
        /// <summary>
        /// Checks that a fall costs health: the player is moved 27 tiles along y and must have lost
        /// some HP after landing.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_FallDamage()
        {
            TestStarted(DoneBugsTest_FallDamage);
            yield return CreateWorld();

            // FirstOrDefault returns null when the world has no players, and then the whole
            // scenario is skipped but the world is still exited.
            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var yPos = 27;
                // The offset is added to the current position, so the fall height is always 27
                // tiles, wherever the player spawned.
                player.Teleport(player.CurrentPosWorld + new Vector2i(0, yPos));

                // Three seconds gives the fall and the landing time to play out before health is
                // read.
                yield return new WaitForSeconds(3f);

                // A strict less-than comparison, so any amount of damage passes and only an
                // untouched health bar fails.
                Assert.IsTrue(player.PlayerStatsController.Health < player.PlayerStatsController.MaxHealth,
                    $"wrong HP AR {player.PlayerStatsController.Health}, ER <{player.PlayerStatsController.MaxHealth}");
            }

            yield return new WaitForSeconds(1f);
            yield return ExitWorld();
        }

        /// <summary>
        /// Moves the player to two fixed coordinates and reenters the world after each; it has no
        /// assertions, so it fails only if a step throws or a coroutine does not complete.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_ReenterOnTheSidesOfWorld()
        {
            TestStarted(DoneBugsTest_ReenterOnTheSidesOfWorld);
            yield return CreateWorld();

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                // The first stop is at (10, 10); the 5 second wait lets the world settle at the
                // new spot before ReenterWorld runs.
                player.Teleport(new Vector2i(10, 10));
                yield return new WaitForSeconds(5f);

                yield return ReenterWorld();
            }

            // The player is looked up again after reentry so that the second teleport acts on the
            // player of the reloaded world.
            player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                player.Teleport(new Vector2i(4175, 1000));
                yield return new WaitForSeconds(5f);

                yield return ReenterWorld();
            }

            yield return new WaitForSeconds(2f);

            yield return ExitWorld();
        }

        /// <summary>
        /// Places lava next to a tree and checks that the tree block is still there two seconds
        /// later.
        /// </summary>
        [UnityTest]
        public IEnumerator MainMechanicTest_TreeDestroyByLava()
        {
            TestStarted(MainMechanicTest_TreeDestroyByLava);
            yield return CreateWorld();

            var holdTime = 240f;
            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.LavaBucket), 10, OriginOfItem.Generated, -1);
                yield return SelectSlot(4);

                // Precondition: the tile 17 to the left of the player must already be a tree
                // trunk, otherwise the test stops here with "No tree1".
                var tree = Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(-17, 0)).TileId;
                Assert.IsTrue(tree == ItemId.WoodTreeBlock, "No tree1");

                // Lava is built one tile past the tree, at x offset -18, so it sits right beside
                // the trunk at -17.
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(-18, 0),
                        MoveDirection.Left), "Build failed");

                yield return new WaitForSeconds(2f);

                // The tile is read again after the wait, so this asserts the state after the lava
                // has had time to act.
                Assert.IsTrue(Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(-17, 0)).TileId == ItemId.WoodTreeBlock, "No tree2");

                yield return new WaitForSeconds(1f);
            }

            yield return new WaitForSeconds(1f);
            yield return ExitWorld();
        }

        /// <summary>
        /// Kills five forest slimes in a row with an equipped legendary attack ring and then checks
        /// that any boss found near the player is a MegaSlime.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_SummonBosses()
        {
            TestStarted(DoneBugsTest_SummonBosses);
            yield return CreateWorld();

            // The cast yields null when the first player is not a Player, and in that case the
            // scenario is skipped.
            var player = Main.Instance.World.Players.FirstOrDefault() as Player;

            if (player != null)
            {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.PlatinumBroadsword), 1, OriginOfItem.Generated, -1);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.AttackRingLegendary), 1, OriginOfItem.Generated, -1);

                // Immortality keeps the player alive through five fights, so deaths cannot change
                // the outcome.
                player.Immortality = true;

                yield return OpenInventory();
                // The ring is selected in the inventory UI by the object name
                // "ShopItem_AttackRingLegendary", then equipped, and the inventory is closed
                // before combat.
                IntegrationTestsUtils.SelectItemInInventory("ShopItem_AttackRingLegendary");
                IntegrationTestsUtils.EquipItem();
                IntegrationTestsUtils.CloseInventory();

                yield return SelectSlot(4);

                Debug.Log("Attack: " + player.PlayerStatsController.Attack);
                // The expected attack is 10 + 12 × 1 = 22, and the float equality is exact, so any
                // other total fails.
                Assert.IsTrue(player.PlayerStatsController.Attack == (10 + 12 * 1f),
                    $"Wrong Attack");

                yield return new WaitForSeconds(1f);

                for (int i = 0; i < 5; i++)
                {
                    // Each round spawns one slime at offset (1, 5) from the player's current
                    // position.
                    Main.Instance.SpawnManager.SpawnEntity(EntityId.SlimeForest, player.CurrentPosWorld + new Vector2i(1, 5));
                    
                    // The pre-fight count includes both hostile and boss entities in the player's
                    // chunk, so at least one of either kind must be present.
                    var mobs = Main.Instance.World.GetNearbyEntities(player.OccupiedChunk, new List<EntityBehavior>()
                        {
                            EntityBehavior.Hostile, EntityBehavior.Boss
                        })
                        .Count;

                    Debug.Log("mobs: " + mobs);
                    Assert.IsTrue(mobs >= 1, "no mobs");

                    var holdTime = 5f;
                    // OnHold is aimed two tiles along x from the player and is paired with the
                    // OnRelease below.
                    player.PlayerController.OnHold(new Vector2(player.CurrentPosWorld.x + 2, player.CurrentPosWorld.y),
                        holdTime);

                    // 100 attack calls separated by 0.01 second waits give the player about one
                    // second or more of continuous attacks.
                    for (int j = 0; j < 100; j++)
                    {
                        player.PlayerController.ProcessAttack(Vector2.right, new Vector3(player.CurrentPosWorld.x + 2,
                            player.CurrentPosWorld.y));
                        yield return new WaitForSeconds(0.01f);
                    }

                    player.PlayerController.OnRelease(player.CurrentPosWorld.ToV2());

                    // The post-fight count includes only Hostile behaviour, so a boss in the chunk
                    // does not make this assertion fail.
                    mobs = Main.Instance.World.GetNearbyEntities(player.OccupiedChunk, new List<EntityBehavior>()
                        {
                            EntityBehavior.Hostile
                        })
                        .Count;

                    Debug.Log("mobs: " + mobs);
                    Assert.IsTrue(mobs == 0, "mobs");
                }

                // Only the first boss-behaviour entity is taken, and the result is null when no
                // boss is nearby.
                var bossCount = Main.Instance.World.GetNearbyEntities(player.OccupiedChunk,
                    new List<EntityBehavior> {
                        EntityBehavior.Boss
                    }).FirstOrDefault();

                // When no boss appeared the test still passes, and the MegaSlime check runs only
                // when a boss exists.
                if (bossCount != null)
                {
                    Assert.IsTrue(bossCount.EntityId == EntityId.MegaSlime, "No MegaSlime");
                }
            }

            yield return new WaitForSeconds(2f);
            yield return ExitWorld();
        }

        /// <summary>
        /// Checks that leaves cannot be dug directly and that felling the trunk also removes the
        /// leaves above it.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_DestroyTreeLeaves()
        {
            TestStarted(DoneBugsTest_DestroyTreeLeaves);
            yield return CreateWorld();

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var holdTime = 100f;
                // The player walks left to the fixed tile (2100, 961) so that the leaves and trunk
                // coordinates below are within reach.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left,
                    new Vector2i(2100, 961));

                var leavesXY = new Vector2i(2098, 967);
                var treeXY = new Vector2i(2097, 966);

                var leaves = Main.Instance.World.GetTileData(leavesXY);
                var tree = Main.Instance.World.GetTileData(treeXY);

                Assert.IsTrue(leaves.TileId == ItemId.Leaves, $"leaves.TileId != ItemId.Leaves");

                // Destroy takes holdTime by ref, and here it must return false for the leaf tile.
                Assert.IsFalse(player.PlayerController.Destroy(leavesXY, ref holdTime), "Destroy true");
                Assert.IsTrue(tree.TileId == ItemId.WoodTreeBlock, $"tree.TileId != ItemId.Wood");

                // holdTime is reset so that the trunk attempt starts from the same 100 as the leaf
                // attempt.
                holdTime = 100f;
                Assert.IsTrue(player.PlayerController.Destroy(treeXY, ref holdTime), "Destroy false");

                // Both tiles are read again so that the assertions see the world after the trunk
                // was destroyed.
                leaves = Main.Instance.World.GetTileData(leavesXY);
                tree = Main.Instance.World.GetTileData(treeXY);

                // Leaves at (2098, 967) must have turned to air together with the trunk at (2097,
                // 966).
                Assert.IsTrue(leaves.TileId == ItemId.Air, $"leaves.TileId != ItemId.Air");
                Assert.IsTrue(tree.TileId == ItemId.Air, $"tree.TileId != ItemId.Air");
            }

            yield return new WaitForSeconds(2f);
            yield return ExitWorld();
        }

        /// <summary>
        /// Checks that the player's light intensity rises while the test items are in use in water
        /// and drops back to the starting value after the player moves away.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_TorchLightInWater()
        {
            TestStarted(DoneBugsTest_TorchLightInWater);
            yield return CreateWorld();

            // GetLightIntensity is called on PlayerClient, so the scenario runs only when the
            // first player has that type.
            var player = Main.Instance.World.Players.FirstOrDefault() as PlayerClient;

            if (player != null)
            {
                var holdTime = 240f;
                // The baseline intensity is recorded before any item is added or any block is
                // changed.
                var lightIntensity = player.GetLightIntensity();
                
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Torch), 1, OriginOfItem.Generated, -1);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WaterBucket), 100, OriginOfItem.Generated, -1);
                
                // Clears a 2 × 4 area at x offsets 5 to 6 and y offsets -1 to -4, eight Destroy
                // calls in all, each with a fresh 240 hold time.
                for (var a = 0; a < 2; a++)
                {
                    for (var b = 0; b < 4; b++)
                    {
                        holdTime = 240f;
                        
                        Assert.IsTrue(
                            player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5 + a, -1 - b),
                                ref holdTime), $"Destroy Failed: {a}_{b}");
                    }
                }

                yield return SelectSlot(5);
                // Sixteen builds at offset (6, -1) with 0.1 second gaps; each one must succeed,
                // and the failure message carries its index.
                for (var i = 0; i < 16; i++)
                {
                    Assert.IsTrue(
                        player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(6, -1),
                            MoveDirection.Right), $"Build Failed: {i}");
                    yield return new WaitForSeconds(0.1f);
                }

                yield return SelectSlot(4);

                Debug.Log($"i1 {lightIntensity}, i2 {player.GetLightIntensity()}");
                // After slot 4 is selected, the intensity must be strictly above the baseline.
                Assert.IsTrue(lightIntensity < player.GetLightIntensity(), $"wrong light");

                // Moving 0.55 along x and waiting 2 seconds must bring the intensity back to
                // exactly the baseline value.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 0.55f);
                yield return new WaitForSeconds(2f);

                Assert.IsTrue(player.GetLightIntensity() == lightIntensity, $"player.GetLightRadius() != lightRadius");
            }

            yield return new WaitForSeconds(2f);
            yield return ExitWorld();
        }

        /// <summary>
        /// Checks that at one distance a dig fails while lava and water can still be placed 20
        /// tiles away on both axes.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_BuildWaterOutOfDigRange()
        {
            TestStarted(DoneBugsTest_BuildWaterOutOfDigRange);
            yield return CreateWorld();

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var holdTime = 240f;

                player.Backpack.AddItem(ItemSet.GetItem(ItemId.LavaBucket), 10, OriginOfItem.Generated, -1);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WaterBucket), 10, OriginOfItem.Generated, -1);

                // The Destroy at y offset -20 from the player must return false.
                Assert.IsFalse(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(0, -20),
                    ref holdTime));
                yield return SelectSlot(4);
                // Builds with slot 4 and then slot 5 at the same offset (20, 20) must both return
                // true.
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(20, 20),
                    MoveDirection.Right));
                yield return SelectSlot(5);
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(20, 20),
                    MoveDirection.Right));
            }

            yield return new WaitForSeconds(2f);
            yield return ExitWorld();
        }

        /// <summary>
        /// Opens a channel, pours water at one end, and checks after a world reentry that the water
        /// is gone from that tile and present at (3, -3).
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_WaterAfterReenter()
        {
            TestStarted(DoneBugsTest_WaterAfterReenter);
            yield return CreateWorld();

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var holdTime = 240f;

                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WaterBucket), 10, OriginOfItem.Generated, -1);

                // Iterations 0 and 2 to 5 destroy the tiles at x offsets -2, 0, 1, 2 and 3 on row
                // -2; skipping a == 1 leaves the tile at -1 standing.
                for (var a = 0; a < 6; a++)
                {
                    if (a == 1)
                        continue;

                    holdTime = 240f;
                    Assert.IsTrue(
                        player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(-2 + a, -2),
                            ref holdTime), $"destroy failed_{a}");

                    // On the last iteration, with x offset 3, the tile one row lower at (3, -3) is
                    // dug out as well.
                    if (a == 5)
                    {
                        holdTime = 240f;
                        Assert.IsTrue(
                            player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(-2 + a, -3),
                                ref holdTime), $"destroy failed_{a}");
                    }
                }

                yield return SelectSlot(4);
                Assert.IsTrue(
                    player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(-2, -2), MoveDirection.Left),
                    "Water Build failed");

                // Water placed at (-2, -2) must show as liquid right away.
                var water = Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(-2, -2));
                Assert.IsTrue(water.ContainsLiquid, $"no water");

                holdTime = 240f;
                yield return SelectSlot(0);
                // Slot 0 is selected, then the tile at (-1, -2) that was kept between the water
                // and the channel is destroyed.
                Assert.IsTrue(
                    player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(-1, -2), ref holdTime),
                    "block destroy failed");

                Assert.IsTrue(water.ContainsLiquid, $"no water_1");

                yield return ReenterWorld();
            }

            // After reentry the offsets are taken from the reloaded player's position.
            player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                yield return new WaitForSeconds(2f);

                var water = Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(-2, -2));

                // The pour tile must now be dry, while (3, -3) must hold liquid.
                Assert.IsFalse(water.ContainsLiquid, $"water_1");

                water = Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(3, -3));
                Assert.IsTrue(water.ContainsLiquid, $"no water_3");
            }

            yield return new WaitForSeconds(2f);
            yield return ExitWorld();
        }

        /// <summary>
        /// Checks that blocks built on the spawn tiles are cleared when the player is resurrected.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_BlocksOnRespawnPoint()
        {
            TestStarted(DoneBugsTest_BlocksOnRespawnPoint);
            yield return CreateWorld();

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                // The spawn position is saved before moving, so the builds and checks use fixed
                // world tiles, not tiles relative to the player.
                var spawnPosition = player.CurrentPosWorld;

                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Wood), 10, OriginOfItem.Generated, -1);
                yield return SelectSlot(4);
                // Stepping one unit along x first moves the player off the spawn tiles before
                // building on them.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 1f);

                // Wood is placed at spawn offsets -1, 0 and 1, and each build must succeed.
                for (var a = 0; a < 3; a++)
                {
                    Assert.IsTrue(player.PlayerController.Build(spawnPosition + new Vector2i(-1 + a, 0),
                            MoveDirection.Left), $"Build failed_{a}");
                }

                player.Resurect();

                var tile = Main.Instance.World.GetTileData(spawnPosition + new Vector2i(-1, 0));

                // Only offsets 0 and 1 are asserted to be air after Resurect.
                tile = Main.Instance.World.GetTileData(spawnPosition + new Vector2i(0, 0));
                Assert.IsTrue(tile.TileId == ItemId.Air, "No Air_2");

                tile = Main.Instance.World.GetTileData(spawnPosition + new Vector2i(1, 0));
                Assert.IsTrue(tile.TileId == ItemId.Air, "No Air_3");
            }

            yield return new WaitForSeconds(2f);
            yield return ExitWorld();
        }

        /// <summary>
        /// Checks that a chest holding items cannot be destroyed and that the block beneath it is
        /// protected as well.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_DestroyChestWithItems()
        {
            TestStarted(DoneBugsTest_DestroyChestWithItems);
            yield return CreateWorld();

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var holdTime = 240f;
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Chest_forest_1), 2, OriginOfItem.Generated, -1);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Wood), 2, OriginOfItem.Generated, -1);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Fat), 2, OriginOfItem.Generated, -1);

                yield return SelectSlot(4);

                // The chest is placed two tiles to the left with slot 4.
                Assert.IsTrue(
                    player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(-2, 0), MoveDirection.Left),
                    "didn't Build");

                yield return SelectSlot(1);
                player.PlayerController.OnClicked(player.CurrentPosWorld.ToV2() + new Vector2(-2, 0));
                // Clicking the chest must open "InventoryWindow" within 5 seconds.
                yield return CheckWindow("InventoryWindow", 5f, true);
                // PutAllButton moves the backpack contents into the chest, and selecting the fat
                // inside it must activate the TakeButton, which proves the chest is not empty.
                IntegrationTestsUtils.Click<UnityEngine.UI.Button>(
                    "InventoryWindow/ChestWindow/ADS container/ChestButtons/PutAllButton");
                IntegrationTestsUtils.SelectItemInInventory("ChestItem_Fat");
                GameObjectIsActive("InventoryWindow/ChestWindow/ADS container/ChestButtons/TakeButton", true);
                IntegrationTestsUtils.CloseInventory();

                yield return new WaitForSeconds(1f);
                player.PlayerController.OnRelease(player.CurrentPosWorld.ToV2() + new Vector2(-2, 0));
                
                yield return SelectSlot(0);
                // With slot 0, destroying the filled chest must fail.
                Assert.IsFalse(
                    player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(-2, 0), ref holdTime),
                    "Chest has been Destroyed");

                // holdTime is reset so that the second attempt, on the tile directly below the
                // chest, starts from the same 240.
                holdTime = 240f;
                Assert.IsFalse(
                    player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(-2, -1), ref holdTime),
                    "Block under Chest has been Destroyed");
            }

            yield return new WaitForSeconds(1f);
            yield return ExitWorld();
        }

        /// <summary>
        /// Checks that chairs placed in opposite directions end up with different face directions.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_ChairRotation()
        {
            TestStarted(DoneBugsTest_ChairRotation);
            yield return CreateWorld();

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var holdTime = 240f;
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WoodenChair), 2, OriginOfItem.Generated, -1);

                // The player first walks two tiles to the left so that both chair spots are free
                // to build on.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left,
                    player.CurrentPosWorld + new Vector2i(-2, 0));
                yield return new WaitForSeconds(2f);
                yield return SelectSlot(4);

                Debug.Log(player.CurrentPosWorld + new Vector2i(-1, 0));
                // The first chair goes at offset -1 facing Left and the second at offset 3 facing
                // Right.
                Assert.IsTrue(
                    player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(-1, 0), MoveDirection.Left),
                    "Build Failed_1");

                Debug.Log(player.CurrentPosWorld + new Vector2i(2, 0));
                Assert.IsTrue(
                    player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(3, 0), MoveDirection.Right),
                    "Build Failed_2");

                var chair1 = Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(-1, 0))
                    .FaceDirection;
                var chair2 = Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(3, 0))
                    .FaceDirection;

                // Only inequality is asserted, so any two different FaceDirection values pass.
                Assert.IsTrue(chair1 != chair2, "Wrong Face Direction");
            }

            yield return new WaitForSeconds(1f);
            yield return ExitWorld();
        }

        /// <summary>
        /// Checks that lava placed near an idle boss leaves its health at maximum after five
        /// seconds.
        /// </summary>
        [UnityTest]
        public IEnumerator DoneBugsTest_BossLavaDamage()
        {
            TestStarted(DoneBugsTest_BossLavaDamage);
            yield return CreateWorld();

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var position = player.CurrentPosWorld;
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.LavaBucket), 2, OriginOfItem.Generated, -1);

                // The slime is spawned at offset (10, 10) with the extra true argument, and the
                // loop below looks for boss-behaviour entities, not for this specific spawn.
                Main.Instance.SpawnManager.SpawnEntity(EntityId.SlimeForest, player.CurrentPosWorld + new Vector2i(10, 10), true);

                // All chunks are scanned, and if no entity has boss behaviour, nothing is
                // asserted.
                foreach (var chunk in Main.Instance.World.Chunks)
                {
                    foreach (var entity in chunk.Entities)
                    {
                        if (entity.Behaviour.Behavior != EntityBehavior.Boss)
                            continue;

                        (entity as HostileEntity).MakeIdle(true);
                        // Lava is placed at offset (3, 5) from each boss, and its HP must equal
                        // MaxHealth after the 5 second wait.
                        position = entity.CurrentPosWorld;
                        yield return SelectSlot(4);

                        Assert.IsTrue(
                            player.PlayerController.Build(position + new Vector2i(3, 5), MoveDirection.Right),
                            "Build Failed");

                        yield return new WaitForSeconds(5f);

                        Assert.IsTrue(entity.StatsController.Health == entity.StatsController.MaxHealth,
                            "Wrong Slime HP");
                    }
                }
            }

            yield return new WaitForSeconds(1f);
            yield return ExitWorld();
        }
    }
}
