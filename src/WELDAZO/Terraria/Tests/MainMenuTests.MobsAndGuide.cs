/*
 * Play-mode integration tests that drive a live world through the service locator: they spawn
 * mobs, the guide NPC's windows and crafting, then check world state, player stats, backpack
 * contents and UI text. Every test follows the same order: it calls TestStarted, yields
 * CreateWorld, takes the first player, runs its steps inside a null check on that player, waits
 * one second and yields ExitWorld(true). Mob and NPC presence is always measured with
 * GetNearbyEntities on the player's OccupiedChunk, filtered by behavior, so an entity outside that
 * chunk's neighbourhood is not counted. When no player exists, a test ends without running any
 * assertion.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Entities.Players;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Utilities;
using UnityEngine;
using UnityEngine.TestTools;
using UnityEngine.UI;
using Main = WELDAZO.Terraria.ServiceLocator.Main;

namespace WELDAZO.Terraria.Tests
{
	public partial class MainMenuTests : PlayTestBase
	{
		[UnityTest]
		public IEnumerator MobTest_DespawnAfterReenter ()
		{
			// Registers the running test with the base class before any world exists, using the
			// method group itself as the identifier.
			TestStarted (MobTest_DespawnAfterReenter);
			yield return CreateWorld ();
			var player = Main.Instance.World.Players.FirstOrDefault ();
			if (player != null) {
				// The bug is placed at an offset of (-5, 5) from the player, so the nearby-entity
				// query over the player's chunk is expected to see it at once.
				Main.Instance.SpawnManager.SpawnEntity (global::Terraria.Enums.EntityId.FlyingBug_2, player.CurrentPosWorld + new global::Utilities.Vector2i (-5, 5));
				var mobs = Main.Instance.World.GetNearbyEntities (player.OccupiedChunk, new List<global::Terraria.Enums.EntityBehavior> {
					global::Terraria.Enums.EntityBehavior.Hostile,
					global::Terraria.Enums.EntityBehavior.Boss
				}).Count;
				Debug.Log ("mobs: " + mobs);
				Assert.IsTrue (mobs >= 1, "no mobs");
				yield return new WaitForSeconds (1f);


				// Leaving and re-entering the world replaces the player instance, so the player
				// and its chunk are fetched again below rather than reused.
				yield return ReenterWorld (1f);

				player = Main.Instance.World.Players.FirstOrDefault ();
				if (player != null) {
					mobs = Main.Instance.World.GetNearbyEntities (player.OccupiedChunk, new List<global::Terraria.Enums.EntityBehavior> {
						global::Terraria.Enums.EntityBehavior.Hostile,
						global::Terraria.Enums.EntityBehavior.Boss
					}).Count;
					Debug.Log ("mobs: " + mobs);
					// After re-entry the same Hostile/Boss query must return exactly zero, which
					// means the spawned mob was not restored with the world.
					Assert.IsTrue (mobs == 0, "there are some mobs");
				}
			}
			yield return new WaitForSeconds (1f);
			yield return ExitWorld (true);
		}

		[UnityTest]
		public IEnumerator MobTest_Peaceful ()
		{
			TestStarted (MobTest_Peaceful);
			yield return CreateWorld ();
			var player = Main.Instance.World.Players.FirstOrDefault ();
			if (player != null) {
				// Only the player's health is checked here, not the mob count: after one second
				// near the slime, health must still equal MaxHealth.
				Main.Instance.SpawnManager.SpawnEntity (global::Terraria.Enums.EntityId.SlimeSnow, player.CurrentPosWorld + new global::Utilities.Vector2i (0, 5));
				yield return new WaitForSeconds (1f);
				Assert.IsTrue (player.PlayerStatsController.Health == player.PlayerStatsController.MaxHealth, "Wrong HP");
			}
			yield return new WaitForSeconds (1f);
			yield return ExitWorld (true);
		}

		[UnityTest]
		public IEnumerator MobTest_KillHostile ()
		{
			TestStarted (MobTest_KillHostile);
			yield return CreateWorld ();
			var player = Main.Instance.World.Players.FirstOrDefault ();
			if (player != null) {
				// The sword and ring are added with origin Generated and slot -1; only the ring is
				// equipped through the inventory UI below.
				player.Backpack.AddItem (ItemSet.GetItem (global::ItemId.PlatinumBroadsword), 1, OriginOfItem.Generated, -1);
				player.Backpack.AddItem (ItemSet.GetItem (global::ItemId.AttackRingLegendary), 1, OriginOfItem.Generated, -1);
				yield return OpenInventory ();
				// The ring is located by its UI object name, so renaming that item's view breaks
				// this lookup.
				IntegrationTestsUtils.SelectItemInInventory ("ShopItem_AttackRingLegendary");
				IntegrationTestsUtils.EquipItem ();
				IntegrationTestsUtils.CloseInventory ();
				// Slot 4 is selected so that the following attack input is made with whatever the
				// hotbar holds there.
				yield return SelectSlot (4);

				Debug.Log ("Attack: " + player.PlayerStatsController.Attack);
				// The expected attack value of 22 is read after equipping and selecting the slot,
				// so it depends on both steps having taken effect.
				Assert.IsTrue (player.PlayerStatsController.Attack == 22, "Wrong Attack");

				yield return new WaitForSeconds (1f);

				// The forest slime is spawned one tile behind and five above the player, while the
				// attacks below aim two tiles to the right.
				Main.Instance.SpawnManager.SpawnEntity (global::Terraria.Enums.EntityId.SlimeForest, player.CurrentPosWorld + new global::Utilities.Vector2i (-1, 5));
				var mobs = Main.Instance.World.GetNearbyEntities (player.OccupiedChunk, new List<global::Terraria.Enums.EntityBehavior> {
					global::Terraria.Enums.EntityBehavior.Hostile,
					global::Terraria.Enums.EntityBehavior.Boss
				}).Count;
				Debug.Log ("mobs: " + mobs);
				Assert.IsTrue (mobs >= 1, "no mobs");

				var holdTime = 5f;
				// The hold is started with a duration of 5 before the attack loop, and OnRelease
				// ends it once the loop finishes.
				player.PlayerController.OnHold (new Vector2 (player.CurrentPosWorld.x + 2, player.CurrentPosWorld.y), holdTime);
				// The loop makes 100 attack calls with a 0.01 s wait between them, which gives at
				// least one second of attacking before the count is taken again.
				for (var i = 0; i < 100; i++) {
					player.PlayerController.ProcessAttack (Vector2.right, new Vector3 (player.CurrentPosWorld.x + 2, player.CurrentPosWorld.y));
					yield return new WaitForSeconds (0.01f);
				}
				player.PlayerController.OnRelease (player.CurrentPosWorld.ToV2 ());

				mobs = Main.Instance.World.GetNearbyEntities (player.OccupiedChunk, new List<global::Terraria.Enums.EntityBehavior> {
					global::Terraria.Enums.EntityBehavior.Hostile,
					global::Terraria.Enums.EntityBehavior.Boss
				}).Count;
				Debug.Log ("mobs: " + mobs);
				// The kill is judged only by the Hostile/Boss count reaching zero in the player's
				// area, not by the identity of the spawned slime.
				Assert.IsTrue (mobs == 0, "mobs");
			}
			yield return new WaitForSeconds (1f);
			yield return ExitWorld (true);
		}

		[UnityTest]
		public IEnumerator MobTest_Archer ()
		{
			TestStarted (MobTest_Archer);
			yield return CreateWorld ();
			var player = Main.Instance.World.Players.FirstOrDefault ();
			if (player != null) {
				// The archer is spawned ten tiles to the right, farther away than the mobs in the
				// other tests.
				Main.Instance.SpawnManager.SpawnEntity (global::Terraria.Enums.EntityId.SkeletonArcher, player.CurrentPosWorld + new global::Utilities.Vector2i (10, 5));
				var mobs = Main.Instance.World.GetNearbyEntities (player.OccupiedChunk, new List<global::Terraria.Enums.EntityBehavior> {
					global::Terraria.Enums.EntityBehavior.Hostile,
					global::Terraria.Enums.EntityBehavior.Boss
				}).Count;
				Debug.Log ("mobs: " + mobs);
				Assert.IsTrue (mobs >= 1, "no mobs");

				// Polls once a second and leaves only when health drops below 120, so the test
				// lasts until the archer has dealt enough damage.
				while (player.PlayerStatsController.Health >= 120) {
					yield return new WaitForSeconds (1f);
				}

				Assert.IsTrue (player.PlayerStatsController.Health < 120, "Wrong HP");
			}
			yield return new WaitForSeconds (1f);
			yield return ExitWorld (true);
		}

		[UnityTest]
		public IEnumerator MobTest_Flying ()
		{
			TestStarted (MobTest_Flying);
			yield return CreateWorld ();
			var player = Main.Instance.World.Players.FirstOrDefault ();
			if (player != null) {
				// The whelp is placed ten tiles straight above the player.
				Main.Instance.SpawnManager.SpawnEntity (global::Terraria.Enums.EntityId.AirWhelp, player.CurrentPosWorld + new global::Utilities.Vector2i (0, 10));
				var mobs = Main.Instance.World.GetNearbyEntities (player.OccupiedChunk, new List<global::Terraria.Enums.EntityBehavior> {
					global::Terraria.Enums.EntityBehavior.Hostile,
					global::Terraria.Enums.EntityBehavior.Boss
				}).Count;
				Debug.Log ("mobs: " + mobs);
				Assert.IsTrue (mobs >= 1, "no mobs");

				yield return new WaitForSeconds (1f);
				// One second after the spawn, full health is required.
				Assert.IsTrue (player.PlayerStatsController.Health == player.PlayerStatsController.MaxHealth, "Wrong HP");
			}
			yield return new WaitForSeconds (1f);
			yield return ExitWorld (true);
		}

		[UnityTest]
		public IEnumerator MobTest_Water ()
		{
			TestStarted (MobTest_Water);
			yield return CreateWorld ();
			var player = Main.Instance.World.Players.FirstOrDefault ();
			if (player != null) {
				var holdTime = 240f;
				// The two outer passes and three inner passes clear a 2×3 pit at x offsets -4 and
				// -3, y offsets -1 to -3; each Destroy call needs a fresh holdTime of 240 because
				// the value is passed by ref.
				for (var i = 0; i < 2; i++) {
					for (var j = 0; j < 3; j++) {
						Assert.IsTrue (player.PlayerController.Destroy (player.CurrentPosWorld + new global::Utilities.Vector2i (i - 4, -j - 1), ref holdTime, true), string.Format ("Failed to destroy_{0}_{1}", i, j));
						holdTime = 240f;
					}
				}

				// Ten water buckets are added, and eight of them are used below, all at the same
				// top tile of the pit.
				player.Backpack.AddItem (ItemSet.GetItem (global::ItemId.WaterBucket), 10, OriginOfItem.Generated, -1);

				yield return SelectSlot (4);
				for (var i = 0; i < 8; i++) {

					// Each placement is followed by a 0.5 s wait, which gives the poured water
					// time to settle between builds.
					Assert.IsTrue (player.PlayerController.Build (player.CurrentPosWorld + new global::Utilities.Vector2i (-4, -1), global::Terraria.Enums.MoveDirection.Left, true), "failed to build water_" + i);

					yield return new WaitForSeconds (0.5f);
				}

				// The piranha goes two tiles lower than the pour point, at (-4, -3), which is the
				// bottom row of the pit.
				Main.Instance.SpawnManager.SpawnEntity (global::Terraria.Enums.EntityId.Piranha, player.CurrentPosWorld + new global::Utilities.Vector2i (-4, -3));
				var mobs = Main.Instance.World.GetNearbyEntities (player.OccupiedChunk, new List<global::Terraria.Enums.EntityBehavior> {
					global::Terraria.Enums.EntityBehavior.Hostile
				}).Count;
				Debug.Log ("mobs: " + mobs);
				// This query filters on Hostile only and requires exactly one result, so any other
				// hostile mob near the player fails the test.
				Assert.IsTrue (mobs == 1, "no piranha");
				yield return new WaitForSeconds (3f);
				// While the player stays out of the water, three seconds must pass with no damage
				// taken.
				Assert.IsTrue (player.PlayerStatsController.Health == player.PlayerStatsController.MaxHealth, "Wrong HP");
				// Moving left for one second brings the player toward the pit, after which health
				// must fall below its maximum.
				yield return IntegrationTestsUtils.PlayerMove (player, Vector2.left, 1f);
				yield return new WaitForSeconds (1f);
				Assert.IsTrue (player.PlayerStatsController.Health < player.PlayerStatsController.MaxHealth, "Wrong HP");
			}
			yield return new WaitForSeconds (1f);
			yield return ExitWorld (true);
		}

		[UnityTest]
		public IEnumerator MobTest_MegaSlime ()
		{
			TestStarted (MobTest_MegaSlime);
			yield return CreateWorld ();
			// The cast to Player is needed to reach Immortality; if the first player is not a
			// Player, the whole body is skipped.
			var player = Main.Instance.World.Players.FirstOrDefault () as Player;
			if (player != null) {
				// Immortality keeps the player alive during the fight, so the check below depends
				// only on mob counts.
				player.Immortality = true;
				player.Backpack.AddItem (ItemSet.GetItem (global::ItemId.Shuriken), 100, OriginOfItem.Generated, -1);

				yield return SelectSlot (4);

				Main.Instance.SpawnManager.SpawnEntity (global::Terraria.Enums.EntityId.SlimeSnow, player.CurrentPosWorld + new global::Utilities.Vector2i (15, 0));

				var mobsCount = 0;
				// Fifteen throws 0.25 s apart give about 3.75 s of sampling; each throw must
				// succeed, and after it the Hostile/Boss count is read.
				for (var i = 0; i < 15; i++) {
					Assert.IsTrue (player.PlayerController.ThrowProjectile (new Vector2 (2, 2)), string.Format ("Didn't Shoot_{0}", i));
					yield return new WaitForSeconds (0.25f);
					var mobs = Main.Instance.World.GetNearbyEntities (player.OccupiedChunk, new List<global::Terraria.Enums.EntityBehavior> {
						global::Terraria.Enums.EntityBehavior.Hostile,
						global::Terraria.Enums.EntityBehavior.Boss
					}).Count;
					// A sample counts only when two or more hostile entities are nearby, that is
					// more than the single slime that was spawned.
					if (mobs >= 2) {
						mobsCount++;
					}
				}

				// Passing needs at least one of the fifteen samples to have seen two or more
				// hostile entities.
				Assert.IsTrue (mobsCount >= 1, "no mobs");
			}
			yield return new WaitForSeconds (1f);
			yield return ExitWorld (true);
		}

		[UnityTest]
		public IEnumerator GuideTest_SpawnOnWorldCreation ()
		{
			TestStarted (GuideTest_SpawnOnWorldCreation);
			yield return CreateWorld ();
			var player = Main.Instance.World.Players.FirstOrDefault ();
			if (player != null) {
				global::WELDAZO.Terraria.Entities.ILivingCreature guide = null;
				var entities = Main.Instance.World.GetNearbyEntities (player.OccupiedChunk, new List<global::Terraria.Enums.EntityBehavior> { global::Terraria.Enums.EntityBehavior.NPC });
				// When no NPC is found near the player the test passes without checking for the
				// guide; only a non-empty list must contain one.
				if (entities.Count != 0) {
					guide = entities.FirstOrDefault (e => e.EntityId == global::Terraria.Enums.EntityId.Guide);
					Assert.IsNotNull (guide, "guide = null");
				}
			}
			yield return new WaitForSeconds (1f);
			yield return ExitWorld (true);
		}

		[UnityTest]
		public IEnumerator GuideTest_GuideAfterReenter ()
		{
			TestStarted (GuideTest_GuideAfterReenter);
			// The world is created with the arguments (false, true, true), the same as in the
			// other tests that need the guide present.
			yield return CreateWorld (false, true, true);
			var player = Main.Instance.World.Players.FirstOrDefault ();
			if (player != null) {
				global::WELDAZO.Terraria.Entities.ILivingCreature guide = null;
				var entities = Main.Instance.World.GetNearbyEntities (player.OccupiedChunk, new List<global::Terraria.Enums.EntityBehavior> { global::Terraria.Enums.EntityBehavior.NPC });
				// Unlike the spawn-on-creation test, exactly one NPC is required here, both before
				// and after re-entry.
				if (entities.Count == 1) {
					guide = entities.FirstOrDefault (e => e.EntityId == global::Terraria.Enums.EntityId.Guide);
					Assert.IsNotNull (guide, "guide = null");
				} else {
					Assert.Fail ("entities.Count != 1");
				}

				// Re-entry here waits 5 s rather than the 1 s used in the despawn test before the
				// NPC query is repeated.
				yield return ReenterWorld (5f);
				player = Main.Instance.World.Players.FirstOrDefault ();
				if (player != null) {
					entities = Main.Instance.World.GetNearbyEntities (player.OccupiedChunk, new List<global::Terraria.Enums.EntityBehavior> { global::Terraria.Enums.EntityBehavior.NPC });
					if (entities.Count == 1) {
						guide = entities.FirstOrDefault (e => e.EntityId == global::Terraria.Enums.EntityId.Guide);
						Assert.IsNotNull (guide, "guide = null");
					} else {
						Assert.Fail ("entities.Count != 1 after reenter");
					}
				}
			}
			yield return new WaitForSeconds (1f);
			yield return ExitWorld (true);
		}

		[UnityTest]
		public IEnumerator GuideTest_Tips ()
		{
			TestStarted (GuideTest_Tips);
			yield return CreateWorld (false, true, true);
			var player = Main.Instance.World.Players.FirstOrDefault ();
			if (player != null) {
				global::WELDAZO.Terraria.Entities.ILivingCreature guide = null;
				var entities = Main.Instance.World.GetNearbyEntities (player.OccupiedChunk, new List<global::Terraria.Enums.EntityBehavior> { global::Terraria.Enums.EntityBehavior.NPC });
				if (entities.Count != 0) {
					guide = entities.FirstOrDefault (e => e.EntityId == global::Terraria.Enums.EntityId.Guide);
					Assert.IsNotNull (guide, "guide = null");
				}
				// The guide's stored position is used as the click target that opens its window.
				var position = entities.FirstOrDefault (e => e.EntityId == global::Terraria.Enums.EntityId.Guide).LivingCreatureData.Position;
				yield return SelectSlot (1);
				// Clicking the guide with slot 1 selected is expected to open GuideWindow within
				// five seconds.
				player.PlayerController.OnClicked (new Vector2 (position.x, position.y));
				yield return CheckWindow ("GuideWindow", 5f);
				var tip = GameObject.Find ("GuideWindow/BG/Image/Text").GetComponent<Text> ().text;
				Debug.Log ("text: " + tip);
				// The tip text is captured before and after HelpButton is pressed, and the two
				// strings must differ.
				IntegrationTestsUtils.Click<Button> ("GuideWindow/BG/HelpButton");
				yield return new WaitForSeconds (1);
				var tip2 = GameObject.Find ("GuideWindow/BG/Image/Text").GetComponent<Text> ().text;
				Debug.Log ("text: " + tip2);
				Assert.IsTrue (tip != tip2, "Wrong tip");
				IntegrationTestsUtils.Click<Button> ("GuideWindow/BG/CloseButton");
				// OnRelease at the same point closes the press that OnClicked started.
				player.PlayerController.OnRelease (new Vector2 (position.x, position.y));
			}
			yield return new WaitForSeconds (1f);
			yield return ExitWorld (true);
		}

		[UnityTest]
		public IEnumerator GuideTest_Shop ()
		{
			TestStarted (GuideTest_Shop);
			yield return CreateWorld (false, true, true);
			var player = Main.Instance.World.Players.FirstOrDefault ();
			if (player != null) {
				// The player receives exactly 100 golden coins, and the purchase below is expected
				// to spend all of them.
				player.Backpack.AddItem (ItemSet.GetItem (global::ItemId.GoldenCoin), 100, OriginOfItem.Generated, -1);
				global::WELDAZO.Terraria.Entities.ILivingCreature guide = null;
				var entities = Main.Instance.World.GetNearbyEntities (player.OccupiedChunk, new List<global::Terraria.Enums.EntityBehavior> { global::Terraria.Enums.EntityBehavior.NPC });
				if (entities.Count != 0) {
					guide = entities.FirstOrDefault (e => e.EntityId == global::Terraria.Enums.EntityId.Guide);
					Assert.IsNotNull (guide, "guide = null");
				}
				var position = entities.FirstOrDefault (e => e.EntityId == global::Terraria.Enums.EntityId.Guide).LivingCreatureData.Position;
				yield return SelectSlot (1);
				player.PlayerController.OnClicked (new Vector2 (position.x, position.y));
				yield return CheckWindow ("GuideWindow", 5f);
				// The guide's ShopButton opens the shop inside InventoryWindow, which must appear
				// within five seconds.
				IntegrationTestsUtils.Click<Button> ("GuideWindow/BG/ShopButton");

				yield return CheckWindow ("InventoryWindow", 5f);

				IntegrationTestsUtils.SelectItemInInventory ("ShopItem_Torch");
				IntegrationTestsUtils.Click<Button> ("InventoryWindow/ShopWindow/ADS container/BuyButton");

				// After one torch is bought the coin count must be 0 and the torch count 1, so the
				// expected torch price equals the 100 coins granted.
				Assert.IsTrue (player.Backpack.GetItemCount (global::ItemId.GoldenCoin) == 0, "Coins");
				Assert.IsTrue (player.Backpack.GetItemCount (global::ItemId.Torch) == 1, "No emeraldo");
				// Once the purchase is made, the buy button is expected to be inactive.
				GameObjectIsActive ("InventoryWindow/ShopWindow/ADS container/BuyButton", false);

				IntegrationTestsUtils.CloseInventory ();
				yield return new WaitForSeconds (1);
				player.PlayerController.OnRelease (new Vector2 (position.x, position.y));
			}
			yield return new WaitForSeconds (1f);
			yield return ExitWorld (true);
		}

		[UnityTest]
		public IEnumerator CraftTest_ByHand ()
		{
			TestStarted (CraftTest_ByHand);
			yield return CreateWorld ();
			var player = Main.Instance.World.Players.FirstOrDefault ();
			if (player != null) {
				const int count = 200;
				player.Backpack.AddItem (ItemSet.GetItem (global::ItemId.Snow), count, OriginOfItem.Generated, -1);
				yield return OpenInventory ();

				// The craft tab is opened and the Misc toggle chosen before the snowball recipe
				// can be selected by its UI name.
				IntegrationTestsUtils.CraftToggle ();
				IntegrationTestsUtils.ClickMyToggle ("InventoryWindow/CraftWindow/ADS container/CraftToggles/MiscToggle");
				IntegrationTestsUtils.SelectItemInInventory ("CraftItem_Snowball");
				yield return CheckWindow ("CraftingIngredientsWindow", 5f);
				IntegrationTestsUtils.CraftButton ();
				// One craft with 200 snow must yield 10 snowballs and leave count - 1 = 199 snow,
				// so the recipe is expected to turn one snow into ten snowballs.
				Assert.IsTrue (player.Backpack.GetItemCount (global::ItemId.Snowball) == 10, "Wrong number of Snowball");
				Assert.IsTrue (player.Backpack.GetItemCount (global::ItemId.Snow) == count - 1, "Wrong number of Snow");

				IntegrationTestsUtils.CloseInventory ();
				yield return new WaitForSeconds (1f);
			}
			yield return new WaitForSeconds (1f);
			yield return ExitWorld (true);
		}
	}
}
