/*
 * Play-mode integration tests for the campfire's CozyFire buff, four accessories (umbrella,
 * regeneration ring, double jump ring, invisible ring) and the wooden door. Each test calls
 * TestStarted, builds a fresh world with CreateWorld, and takes the first player. It gives that
 * player items through Backpack.AddItem, then acts through SelectSlot and PlayerController Build,
 * Destroy or movement, yielding waits so the game can react, and asserts on effects, HUD objects,
 * tile data, health or position. Each test then ends with ExitWorld. When no player is found,
 * every assertion is skipped and the test only waits and exits.
 */
using System.Collections;
using System.Linq;
using NUnit.Framework;
using Terraria;
using Terraria.Enums;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;
using WELDAZO.Utilities;
using UnityEngine;
using UnityEngine.TestTools;
using Utilities;
using Object = UnityEngine.Object;

namespace WELDAZO.Terraria.Tests {
    public partial class MainMenuTests : PlayTestBase {

        /// <summary>
        /// Checks that placing a campfire next to the player grants CozyFire, that the buff and its
        /// HUD icon survive leaving and re-entering the world, and that both disappear once the
        /// campfire is destroyed.
        /// </summary>
        [UnityTest]
        public IEnumerator BuffTest_Campfire() {
            TestStarted(BuffTest_Campfire);
            // Each test starts by yielding world creation, so the player list is only read after
            // the world has finished loading.
            yield return CreateWorld(false, true, false);
             var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
             if (player != null) {
                 const int count = 50;
                 // Destroy takes holdTime by ref, so it is kept in a variable starting at 240
                 // rather than passed as a literal.
                 var holdTime = 240f;
                 // With 50 campfires added, stock never runs out during the build calls below.
                 player.Backpack.AddItem(ItemSet.GetItem(ItemId.Campfire), count, OriginOfItem.Generated);
                 // Slot 4 is selected after the item is added; the tests treat slot 4 as holding
                 // the first item added and slot 5 as holding the second.
                 yield return SelectSlot(4);
                 // Offsets are relative to the player's current tile, so (-2, 0) places the
                 // campfire two tiles to the left at the player's height.
                 Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(-2, 0), MoveDirection.Left, true), "Build Failed");
                 // cozyFire is the name handed to GameObject.Find later, used here to require the
                 // buff icon to be present in the scene.
                 GameObjectIsActive(cozyFire);
                 Assert.IsTrue(player.EffectManager.Effects.FirstOrDefault().Properties.BuffId == BuffId.CozyFire, "no buff");
                 // After ReenterWorld the old player reference belongs to the unloaded world, so
                 // the player is looked up again before any further checks.
                 yield return ReenterWorld(2.0f);
                 player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
                 if (player != null) {
                     GameObjectIsActive(cozyFire);
                     var buff = player.EffectManager.Effects.FirstOrDefault();
                     // The null check turns an empty effect list into an explicit "buff is null"
                     // failure instead of an exception on Properties.
                     if (buff != null) {
                         Assert.IsTrue(buff.Properties.BuffId == BuffId.CozyFire, "no buff");
                     }
                     else {
                         Assert.Fail("buff is null");
                     }
                     // Destroy is aimed at (-3, 0) from the player's tile as it is after re-entry,
                     // not at a stored build position.
                     Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(-3, 0), ref holdTime, true), "Destroy Failed");
                     yield return new WaitForSeconds(1f);
                     var gameObject = GameObject.Find(cozyFire);
                     Assert.IsNull(gameObject, "CozyFire is active");
                     // An empty effect list makes FirstOrDefault return null, which is what this
                     // assertion requires once the campfire is gone.
                     Assert.IsNull(player.EffectManager.Effects.FirstOrDefault(), "buff");
                 }
             }
            // The one-second pause before ExitWorld lets pending game updates finish before the
            // world is torn down.
            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        /// <summary>
        /// Checks that moving far from a campfire removes the CozyFire icon and effect.
        /// </summary>
        [UnityTest]
        public IEnumerator BuffTest_CampfireGoAway() {
            TestStarted(BuffTest_CampfireGoAway);
            yield return CreateWorld(false, true, false);
            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null) {
                const int count = 50;
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Campfire), count, OriginOfItem.Generated);
                yield return SelectSlot(4);
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(-2, 0), MoveDirection.Left, true), "Build Failed");
                GameObjectIsActive(cozyFire);
                Assert.IsTrue(player.EffectManager.Effects.FirstOrDefault().Properties.BuffId == BuffId.CozyFire, "no buff");
                // Teleporting 100 tiles to the right moves the player out of the campfire's reach
                // without destroying it.
                player.Teleport(player.CurrentPosWorld + new Vector2i(100, 0));
                // Five seconds gives the effect system time to notice the player has left before
                // the icon and effect list are checked.
                yield return new WaitForSeconds(5f);
                var gameObject = GameObject.Find(cozyFire);
                Assert.IsNull(gameObject,"Oops");
                Assert.IsNull(player.EffectManager.Effects.FirstOrDefault(), "buff");
            }
            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        /// <summary>
        /// Compares how long health takes to regenerate fully, first without a campfire and then
        /// while standing near one, expecting the campfire case to be faster.
        /// </summary>
        [UnityTest]
        public IEnumerator BuffTest_CampfireRegeneration() {
            TestStarted(BuffTest_CampfireRegeneration);
            yield return CreateWorld(false, true, false);
            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null) {
                const int count = 50;
                // time1 and time2 count elapsed seconds in 0.5 steps, one step per polling wait.
                var time1 = 0f;
                var time2 = 0f;
                var holdTime = 240f;
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Campfire), count, OriginOfItem.Generated);
                // The same 10 damage is dealt in both phases so the two regeneration times are
                // comparable.
                player.ReceiveDamage(null, Vector2.zero, DamageType.None, 10f, 0f);
                // The loop has no upper bound; it finishes only once health equals MaxHealth
                // exactly.
                while (player.PlayerStatsController.Health != player.PlayerStatsController.MaxHealth) {
                    time1 += 0.5f;
                    Debug.Log(time1 + "HealthRegen: " + player.PlayerStatsController.RegenerationRate);
                    yield return new WaitForSeconds(0.5f);
                }
                // The nested loops clear six tiles below the player, (0..2, -5) and (0..2, -6),
                // making a pocket for the campfire.
                for (var i = 0; i < 3; i++) {
                    for (var j = 0; j < 2; j++) {
                        Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(i, -5-j), ref holdTime, true), "Destroy failed");
                        // holdTime is reset after each Destroy because the ref call may change it,
                        // and the next tile needs the full 240 again.
                        holdTime = 240f;
                    }
                }
                yield return SelectSlot(4);
                // The campfire goes into the cleared pocket at (0, -6), on the lower row of dug
                // tiles.
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(0, -6), MoveDirection.Right, true), "Build Failed");
                // HasEffect is checked before the second damage so the timed phase really runs
                // with CozyFire active.
                Assert.IsTrue(player.EffectManager.HasEffect(BuffId.CozyFire), "Effect Cozy Fire is missing");
                player.ReceiveDamage(null, Vector2.zero, DamageType.None, 10f, 0f);
                while (player.PlayerStatsController.Health != player.PlayerStatsController.MaxHealth) {
                    time2 += 0.5f;
                    Debug.Log(time2 + "HealthRegen: " + player.PlayerStatsController.RegenerationRate);
                    yield return new WaitForSeconds(0.5f);
                }
                // Assert.Greater is strict: for example time1 = 4.0 and time2 = 3.5 passes, but
                // equal counts fail.
                Assert.Greater(time1, time2, "Wrong time");
            }
            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        /// <summary>
        /// Builds a campfire, pours water three tiles above it, and expects the fire, its buff icon
        /// and the effect to be removed and the campfire tile to become Air.
        /// </summary>
        public IEnumerator BuffTest_CampfireDestroyWithWater() {
            yield return CreateWorld(false, true, false);
            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null) {
                const int count = 50;
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Campfire), count, OriginOfItem.Generated);
                // Adding the water bucket second puts it in slot 5, selected later for pouring.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WaterBucket), count, OriginOfItem.Generated);
                yield return SelectSlot(4);
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, 0), MoveDirection.Right, true), "Build Failed");
                // The icon is looked up by its full path under the player HUD's effects window.
                GameObjectIsActive("PlayerHUD(Clone)/AdvertisingContainer/EffectsWindow/CozyFire");
                Assert.IsTrue(player.EffectManager.Effects.FirstOrDefault().Properties.BuffId == BuffId.CozyFire, "no buff");
                yield return SelectSlot(5);
                // Build with the water bucket selected pours water at (5, 3), three tiles above
                // the campfire at (5, 0).
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, 3), MoveDirection.Right, true), "Build Failed");
                // Three seconds lets the water flow down onto the campfire before the checks.
                yield return new WaitForSeconds(3f);
                var gameObject = GameObject.Find("PlayerHUD(Clone)/AdvertisingContainer/EffectsWindow/CozyFire");
                Assert.IsNull(gameObject, "no null");
                Assert.IsNull(player.EffectManager.Effects.FirstOrDefault(), "buff");
                // The tile is read at the campfire's offset from the player's current tile, so the
                // player must not move between build and check.
                var tile = ServiceLocator.Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(5, 0));
                Assert.IsTrue(tile.TileId == ItemId.Air, "Campfire");
            }
            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        /// <summary>
        /// Checks that a campfire cannot be built on a tile that has been filled with water.
        /// </summary>
        [UnityTest]
        public IEnumerator BuffTest_CampfireBuildOnWater() {
            TestStarted(BuffTest_CampfireBuildOnWater);
            yield return CreateWorld(false, true, false);
            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null) {
                const int count = 50;
                var holdTime = 240f;
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Campfire), count, OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WaterBucket), count, OriginOfItem.Generated);
                // Clears the three tiles at (5, -1), (6, -1) and (7, -1) so the poured water has
                // space to sit.
                for (var i = 0; i < 3; i++) {
                    Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5 + i, -1), ref holdTime, true), "Destroy failed");
                    holdTime = 240f;
                }
                yield return SelectSlot(5);
                // Water is placed first at (5, -1) from slot 5, then given two seconds to settle.
                Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, -1), MoveDirection.Right, true), "Build failed");
                yield return new WaitForSeconds(2f);
                yield return SelectSlot(4);
                // IsFalse: the test passes only when Build refuses to place the campfire on the
                // watered tile.
                Assert.IsFalse(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, -1), MoveDirection.Right, true), "Build failed");
            }
            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }
        
        /// <summary>
        /// Drops the player from 36 tiles up and expects no health loss when slot 4, holding the
        /// umbrella, is selected, first for the whole fall and then when selected partway through
        /// it.
        /// </summary>
        [UnityTest]
        public IEnumerator AccessoriesTest_Umbrella() {
            TestStarted(AccessoriesTest_Umbrella);
            yield return CreateWorld(false, true, false);
            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null) {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Umbrella), 1, OriginOfItem.Generated);
                yield return SelectSlot(4);
                var spawnPosition = player.CurrentPosWorld;
                // The player is moved 36 tiles straight up and falls back toward the tile recorded
                // in spawnPosition.
                player.Teleport(player.CurrentPosWorld + new Vector2i(0, 36));
                yield return new WaitForSeconds(3f);
                // Waits without limit until the player is back exactly on the recorded tile.
                while (player.CurrentPosWorld != spawnPosition) {
                    yield return new WaitForSeconds(0.5f);
                }
                Assert.IsTrue(player.PlayerStatsController.Health == player.PlayerStatsController.MaxHealth, "Wrong HP");
                
                // Slot 3 is selected so the second fall starts without the umbrella in hand.
                yield return SelectSlot(3);
                spawnPosition = player.CurrentPosWorld;
                player.Teleport(player.CurrentPosWorld + new Vector2i(0, 36));
                // After half a second of falling, slot 4 is selected again to test switching to
                // the umbrella mid-air.
                yield return new WaitForSeconds(0.5f);
                yield return SelectSlot(4);
                while (player.CurrentPosWorld != spawnPosition) {
                    yield return new WaitForSeconds(0.5f);
                }
                Assert.IsTrue(player.PlayerStatsController.Health == player.PlayerStatsController.MaxHealth, "Wrong HP");
            }
            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        /// <summary>
        /// Times two 24-tile falls, the first before slot 4 is selected and the second with it, and
        /// expects the second fall to take longer.
        /// </summary>
        [UnityTest]
        public IEnumerator AccessoriesTest_UmbrellaSpeed() {
            TestStarted(AccessoriesTest_UmbrellaSpeed);
            yield return CreateWorld(false, true, false);
            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null) {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Umbrella), 1, OriginOfItem.Generated);
                var time1 = 0f;
                var time2 = 0f;
                var spawnPosition = player.CurrentPosWorld;
                player.Teleport(player.CurrentPosWorld + new Vector2i(0, 24));
                // The first second of each fall is waited out but not counted, which shifts both
                // times by the same amount.
                yield return new WaitForSeconds(1f);
                // Each loop pass adds 0.1 to the timer to match its 0.1-second wait.
                while (player.CurrentPosWorld != spawnPosition) {
                    time1 += 0.1f;
                    yield return new WaitForSeconds(0.1f);
                }
                yield return SelectSlot(4);
                spawnPosition = player.CurrentPosWorld;
                player.Teleport(player.CurrentPosWorld + new Vector2i(0, 24));
                yield return new WaitForSeconds(1f);
                while (player.CurrentPosWorld != spawnPosition) {
                    time2 += 0.1f;
                    yield return new WaitForSeconds(0.1f);
                }
                Debug.Log(time1 + "1: " + time2);
                // A strict less-than, so equal counts fail; for example time1 = 1.2 and time2 =
                // 2.5 passes.
                Assert.IsTrue(time1 < time2, "wrong time");
            }
            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        /// <summary>
        /// Checks that equipping the common regeneration ring through the inventory UI raises
        /// EffectManager.RegenerationValue.
        /// </summary>
        [UnityTest]
        public IEnumerator AccessoriesTest_RegenerationRing() {
            TestStarted(AccessoriesTest_RegenerationRing);
            yield return CreateWorld(false, true, false);
            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null) {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.RegenerationRingCommon), 1, OriginOfItem.Generated);
                // The value is read before equipping so the later assertion compares before and
                // after.
                var regenerationValue = player.EffectManager.RegenerationValue;
                // OpenInventory is yielded so the UI exists before the IntegrationTestsUtils calls
                // select and equip the item by its object name.
                yield return OpenInventory();
                IntegrationTestsUtils.SelectItemInInventory("ShopItem_RegenerationRingCommon");
                IntegrationTestsUtils.EquipItem();
                IntegrationTestsUtils.CloseInventory();
                Assert.IsTrue(player.EffectManager.RegenerationValue > regenerationValue, "Wrong RegenerationValue");
            }
            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        /// <summary>
        /// Measures the highest point of a jump before and after equipping the common double jump
        /// ring and expects a greater peak with the ring.
        /// </summary>
        [UnityTest]
        public IEnumerator AccessoriesTest_DoubleJumpRing() {
            TestStarted(AccessoriesTest_DoubleJumpRing);
            yield return CreateWorld(false, true, false);
            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null) {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.DoubleJumpRingCommon), 1, OriginOfItem.Generated);
                // height is the starting y and serves both as the landing condition and as the
                // baseline for the peak.
                var height = player.CurrentPosWorld.y;
                var max = height;
                Debug.Log("onmoved__________________________________________________________________________________1");
                // OnMoved with Vector2.up triggers the jump as movement input would.
                player.PlayerController.OnMoved(Vector2.up);
                // The 0.2-second wait lets the player leave the ground first; otherwise the loop
                // below would exit at once with y still equal to height.
                yield return new WaitForSeconds(0.2f);
                // Polls every 0.1 seconds, keeping the largest y seen, until the player is back at
                // the starting height.
                while (player.CurrentPosWorld.y != height) {
                    Debug.Log(player.CurrentPosWorld.y);
                    if (max < player.CurrentPosWorld.y) {
                        max = player.CurrentPosWorld.y;
                    }
                    yield return new WaitForSeconds(0.1f);
                }
                yield return new WaitForSeconds(1f);
                yield return OpenInventory();
                IntegrationTestsUtils.SelectItemInInventory("ShopItem_DoubleJumpRingCommon");
                IntegrationTestsUtils.EquipItem();
                IntegrationTestsUtils.CloseInventory();
                // The first peak is saved before max is reset so the second jump is measured from
                // the same baseline.
                var maxWithoutRing = max;
                max = height;
                Debug.Log("onmoved__________________________________________________________________2");
                player.PlayerController.OnMoved(Vector2.up);
                yield return new WaitForSeconds(0.2f);
                while (player.CurrentPosWorld.y != height) {
                    Debug.Log(player.CurrentPosWorld.y);
                    if (max < player.CurrentPosWorld.y) {
                        max = player.CurrentPosWorld.y;
                    }
                    yield return new WaitForSeconds(0.1f);
                }
                // Assert.Greater fails if the ringed jump only matches the earlier peak.
                Assert.Greater(max, maxWithoutRing, "Wrong jump height");
                yield return new WaitForSeconds(5f);
            }
            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }
        
        
        /// <summary>
        /// Checks that a forest slime damages the player normally, that with the legendary
        /// invisible ring equipped a slime 13 tiles away leaves health full, and that walking 7
        /// tiles toward the slime while wearing the ring leads to damage again.
        /// </summary>
        [UnityTest]
        public IEnumerator AccessoriesTest_InvisibleRing() {
            TestStarted(AccessoriesTest_InvisibleRing);
            yield return CreateWorld(false, true, false);
            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null) {
                // The slime is spawned 13 tiles to the right of the player.
                ServiceLocator.Main.Instance.SpawnManager.SpawnEntity(EntityId.SlimeForest, player.CurrentPosWorld + new Vector2i(13, 0));
                yield return new WaitForSeconds(4f);
                // Four seconds is the window in which the slime is expected to reach the player
                // and deal damage.
                Assert.IsTrue(player.PlayerStatsController.Health != player.PlayerStatsController.MaxHealth, "Wrong HP");
                // Re-entering the world after 10 seconds gives a new world state, so the player is
                // fetched again below.
                yield return ReenterWorld(10f);
                player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
                if (player != null) {
                    // UpdateHealth is called with 120 before the ring is equipped, and the
                    // resulting health is logged.
                    player.PlayerStatsController.UpdateHealth(120f);
                    Debug.Log(player.PlayerStatsController.Health);
                    player.Backpack.AddItem(ItemSet.GetItem(ItemId.InvisibleRingLegendary), 1, OriginOfItem.Generated);
                    yield return OpenInventory();
                    IntegrationTestsUtils.SelectItemInInventory("ShopItem_InvisibleRingLegendary");
                    IntegrationTestsUtils.EquipItem();
                    IntegrationTestsUtils.CloseInventory();
                    yield return new WaitForSeconds(1f);
                    // A second slime is spawned at the same offset, now with the ring equipped.
                    ServiceLocator.Main.Instance.SpawnManager.SpawnEntity(EntityId.SlimeForest, player.CurrentPosWorld + new Vector2i(13, 0));
                    yield return new WaitForSeconds(5f);
                    // After five seconds health must still equal MaxHealth for the ring check to
                    // pass.
                    Assert.IsTrue(player.PlayerStatsController.Health == player.PlayerStatsController.MaxHealth, "Wrong HP");
                    // PlayerMove walks the player right toward the target 7 tiles ahead of its
                    // current position.
                    yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, player.CurrentPosWorld+new Vector2i(7,0));
                    yield return new WaitForSeconds(3f);
                    // IsFalse on equality: passing requires health below MaxHealth after moving
                    // close to the slime.
                    Assert.IsFalse(player.PlayerStatsController.Health == player.PlayerStatsController.MaxHealth, "Not full HP");
                }
            }
            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }

        /// <summary>
        /// Digs a corridor, builds a wooden door, and checks that it opens when the player walks
        /// into it, closes behind them, can be destroyed and rebuilt, and holds back water until
        /// the player walks through it.
        /// </summary>
        [UnityTest]
        public IEnumerator MainMechanicTest_Door() {
            TestStarted(MainMechanicTest_Door);
            yield return CreateWorld(false, true, false);
            var player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
            if (player != null) {
                // holdTime is also reset after every Destroy in both digging loops below.
                var holdTime = 240f;
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WoodenDoorOpened), 1, OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WaterBucket), 100, OriginOfItem.Generated);
                // Clears ten tiles in the two columns at x = -3 and -2, from y = -1 down to -5,
                // giving a shaft to drop through.
                for (var i = 0; i < 2; i++) {
                    for (var j = 0; j < 5; j++) {
                        Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(i-3, -1 - j), ref holdTime, true), $"Destroy failed_1 {i},{j}");
                        holdTime = 240f;
                    }
                }
                // Clears fifteen tiles from x = -1 to 3 and y = -5 to -3, a corridor three tiles
                // high at the bottom of the shaft.
                for (var i = 0; i < 3; i++) {
                    for (var j = 0; j < 5; j++) {
                        Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(j-1, i-5), ref holdTime, true), $"Destroy failed_2 {i},{j}");
                        holdTime = 240f;
                    }
                }
                // doorPos is fixed here, unlike later offsets, which follow the player's position
                // at each call as the player moves.
                var doorPos = player.CurrentPosWorld + new Vector2i(2, -5);
                yield return SelectSlot(4);
                Assert.IsTrue(player.PlayerController.Build(doorPos, MoveDirection.Right, true), "Build Failed_1");
                // Moves the player toward (-3, -5) from its current tile, into the shaft and down
                // to the corridor floor.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left, player.CurrentPosWorld+new Vector2i(-3, -5));
                yield return new WaitForSeconds(1f);
                // Walks right to the tile just left of the door so the player pushes into it.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, doorPos+new Vector2i(-1, 0));
                yield return new WaitForSeconds(1f);
                // The opened door is checked at doorPos + (1, 1), one tile right and one up from
                // the closed door's position.
                var tile = ServiceLocator.Main.Instance.World.GetTileData(doorPos + new Vector2i(1, 1));
                Assert.IsTrue(tile.TileId == ItemId.WoodenDoorOpened, "No door_1");
                // Stepping back left for 0.3 lets the door close, after which the closed door is
                // expected at doorPos itself.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left, 0.3f);
                yield return new WaitForSeconds(1f);
                tile = ServiceLocator.Main.Instance.World.GetTileData(doorPos);
                Assert.IsTrue(tile.TileId == ItemId.WoodenDoorClosed, "No door_2");
                // Slot 0 is selected before destroying the door.
                yield return SelectSlot(0);
                holdTime = 240f;
                Assert.IsTrue(player.PlayerController.Destroy(doorPos, ref holdTime, true), "Destroy failed");
                tile = ServiceLocator.Main.Instance.World.GetTileData(doorPos);
                Assert.IsTrue(tile.TileId == ItemId.Air, "No Air");
                // Walking right across the empty spot must leave it Air; movement does not bring
                // the door back.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 0.3f);
                tile = ServiceLocator.Main.Instance.World.GetTileData(doorPos);
                Assert.IsTrue(tile.TileId == ItemId.Air, "No Air");
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left, 0.3f);
                yield return SelectSlot(4);
                Assert.IsTrue(player.PlayerController.Build(doorPos, MoveDirection.Right, true), "Build Failed_2");
                // Slot 5 holds the water bucket, the second item added.
                yield return SelectSlot(5);
                // Water is poured three times, half a second apart, at doorPos + (1, 2), on the
                // side of the door away from the player.
                for (var i = 0; i < 3; i++) {
                    yield return new WaitForSeconds(0.5f);
                    Assert.IsTrue(player.PlayerController.Build(doorPos + new Vector2i(1,2), MoveDirection.Right, true), $"Water build failed_{i}");
                    
                }
                // Before the player moves, the player's tile must be dry, showing the closed door
                // holds the water back.
                tile = ServiceLocator.Main.Instance.World.GetTileData(player.CurrentPosWorld);
                Assert.IsFalse(tile.ContainsLiquid, "Water");
                // Walking right into the door for 0.3 opens it, and two seconds later water is
                // expected on the player's tile.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 0.3f);
                yield return new WaitForSeconds(2f);
                tile = ServiceLocator.Main.Instance.World.GetTileData(player.CurrentPosWorld);
                Assert.IsTrue(tile.ContainsLiquid, "No water");
            }
            yield return new WaitForSeconds(1f);
            yield return ExitWorld(true);
        }
    }
}
