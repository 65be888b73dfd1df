/*
 * Play-mode Unity tests for tile and item mechanics: doors, pots, chests, auto-jump over block
 * columns, cobwebs, arrows, water, and build-placement rules. Every test runs the same sequence.
 * It reports its start with TestStarted, yields CreateWorld and takes the first player in the
 * world. It then reshapes nearby tiles and the backpack, drives the player through
 * PlayerController or IntegrationTestsUtils, and asserts on tile ids, backpack counts, stats or
 * position. Finally it waits one second and yields ExitWorld. Positions are offsets from
 * player.CurrentPosWorld, so results depend on where the player stands after world creation.
 */
using System.Collections;
using NUnit.Framework;
using System.Linq;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.TestTools;
using UnityEngine.UI;
using Utilities;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Utilities;
using Vector2 = UnityEngine.Vector2;


namespace WELDAZO.Terraria.Tests {
	public partial class MainMenuTests : PlayTestBase{
		
		[UnityTest]
		public IEnumerator MainMechanicTest_DoorBlocked() {
			TestStarted(MainMechanicTest_DoorBlocked);

			yield return CreateWorld();
			IPlayer player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
			// With no player the whole body is skipped and the test reaches ExitWorld without any
			// assertion. The same guard appears in every test below.
			if (player != null) {
				// holdTime is passed by ref to Destroy, so it is reset to 240 after each call to
				// give every destroy the same starting value.
				float holdTime = 240;
				player.Backpack.AddItem(ItemSet.GetItem(ItemId.WoodenDoorOpened));
				player.Backpack.AddItem(ItemSet.GetItem(ItemId.Stone), 100);
				// Clears two columns at x offsets -3 and -2, five cells deep (y offsets -1 to -5).
				for (int i = 0; i < 2; i++) {
					for (int j = 0; j < 5; j++) {
						Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(i - 3, -1 - j), ref holdTime),
							$"Destroy failed_1 {i},{j}");
						holdTime = 240;
					}
				}
				// Clears a strip for x offsets -1 to 3 and y offsets -5 to -3, joining the columns
				// above. The door is built inside this strip.
				for (int i = 0; i < 3; i++) {
					for (int j = 0; j < 5; j++) {
						Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(j - 1, i - 5), ref holdTime),
							$"Destroy failed_2 {i},{j}");
						holdTime = 240;
					}
				}

				Vector2i doorPos = player.CurrentPosWorld + new Vector2i(2, -5);
				// Selects hotbar slot 4 and asserts that the build at doorPos succeeds, facing
				// right.
				yield return SelectSlot(4);
				Assert.IsTrue(player.PlayerController.Build(doorPos, MoveDirection.Right));
				// The player walks to the far side of the cleared area, then back to the cell left
				// of doorPos. The one-second waits give movement and door state time to settle
				// before the tiles are read.
				yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left, player.CurrentPosWorld + new Vector2i(-3, -5));
				yield return new WaitForSeconds(1);
				yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, doorPos + new Vector2i(-1, 0));
				yield return new WaitForSeconds(1);
				// After the approach from the left, the cell one right and one up from doorPos
				// must hold the opened door.
				TileData tile = ServiceLocator.Main.Instance.World.GetTileData(doorPos + new Vector2i(1, 1));
				Assert.IsTrue(tile.TileId == ItemId.WoodenDoorOpened, "No door_1");
				// A short move left away from the door must leave a closed door at doorPos itself.
				yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left, 0.3f);
				yield return new WaitForSeconds(1);
				tile = ServiceLocator.Main.Instance.World.GetTileData(doorPos);
				Assert.IsTrue(tile.TileId == ItemId.WoodenDoorClosed, "No door_2");
				yield return SelectSlot(5);
				// Slot 5 builds a block in the cell the door opened into. Walking right again must
				// then put the opened door at doorPos + (-1, 1), on the other side of the frame.
				Assert.IsTrue(player.PlayerController.Build(doorPos + new Vector2i(1, 1), MoveDirection.Right));
				yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 0.3f);
				tile = ServiceLocator.Main.Instance.World.GetTileData(doorPos + new Vector2i(-1, 1));
				Assert.IsTrue(tile.TileId == ItemId.WoodenDoorOpened, "No door");
			}

			yield return new WaitForSeconds(1);
			yield return ExitWorld();
		}

		[UnityTest]
		public IEnumerator MainMechanicTest_Pot() {
			TestStarted(MainMechanicTest_Pot);

			yield return CreateWorld();
			IPlayer player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
			if (player != null) {
				// For each of x offsets -3 and -2, the ground cell at y 0 is destroyed. Pot tiles
				// are then written at y 0 and 1 straight into the world with UpdateBlock, which
				// bypasses the backpack. That places four pot cells in total.
				for (int i = 0; i < 2; i++) {
					float holdTime = 240;
					Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(-3 + i, 0), ref holdTime),
						$"Destroy failed_{i}");

					for (int j = 0; j < 2; j++) {
						Assert.IsTrue(ServiceLocator.Main.Instance.World.UpdateBlock(player.CurrentPosWorld + new Vector2i(-3 + i, j),
							TileSet.GetTile(ItemId.Pot_forest_2)),
							$"Build failed_{i}");
					}
				}
				
				// The attack is aimed at x - 2, the right-hand pot column. The player then moves
				// left over the area so that drops can be picked up, and the backpack must end
				// with at least six entries.
				player.PlayerController.ProcessAttack(Vector2.left, new Vector3(player.CurrentPosWorld.x - 2, player.CurrentPosWorld.y));
				yield return new WaitForSeconds(1);
				yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left, 1);
				yield return new WaitForSeconds(1);
				int backpackCount = player.Backpack.Items.Count;
				Assert.IsTrue(backpackCount >= 6,
					$"wrong amount of items in backpack");
			}

			yield return new WaitForSeconds(1);
			yield return ExitWorld();
		}
		
		[UnityTest]
		public IEnumerator MainMechanicTest_Chest() {
			TestStarted(MainMechanicTest_Chest);

			yield return CreateWorld();
			IPlayer player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
			if (player != null) {
				// The teleport target and the click point are absolute world coordinates, four
				// tiles apart on the same row. The five-second wait gives the area time to load
				// before the click.
				player.Teleport(new Vector2i(2354, 965));
				yield return new WaitForSeconds(5);
				yield return SelectSlot(2);
				player.PlayerController.OnClicked(new Vector2(2358, 965));
				
				yield return CheckWindow("ChestWindow", 5f);
				IntegrationTestsUtils.Click<Button>("ChestWindow/ADS container/ChestButtons/TakeAllButton");
				IntegrationTestsUtils.CloseInventory();
				player.PlayerController.OnRelease(new Vector2(2358, 965));
				yield return new WaitForSeconds(1);
				// Taking everything from the chest must leave the backpack with at least five
				// entries.
				int backpackCount = player.Backpack.Items.Count;
				Assert.IsTrue(backpackCount >= 5,
					$"wrong amount of items in backpack");
			}

			yield return new WaitForSeconds(1);
			yield return ExitWorld();
		}
		
		[UnityTest]
		public IEnumerator MainMechanicTest_AutoJump() {
			TestStarted(MainMechanicTest_AutoJump);

			yield return CreateWorld();
			IPlayer player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
			if (player != null) {
				player.Backpack.AddItem( ItemSet.GetItem(ItemId.Stone), 100);
				
				// One more block is added to the column each round, at buildPosition + (0, i). The
				// player then walks across it, heading right on even rounds and left on odd ones.
				Vector2i buildPosition = player.CurrentPosWorld + new Vector2i(5, 0);
				bool direction = true;
				float autoJumpHeight = player.MovementBaseData.JumpHeight;
				yield return SelectSlot(4);
				// The column grows to JumpHeight + 1 blocks. Example with JumpHeight 3: rounds i =
				// 0..2 leave columns 1 to 3 tall, and the player must end on the far side each
				// time. Round 3 (4 tall, odd, heading left) must leave the player still right of
				// the column.
				for (int i = 0; i < autoJumpHeight + 1; i++) {
					Assert.IsTrue(player.PlayerController.Build(buildPosition + new Vector2i(0, i), MoveDirection.Right));
					if (direction) {
						yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 1);
						yield return new WaitForSeconds(0.5f);
						if (i != autoJumpHeight) {
							Assert.IsTrue(player.CurrentPosWorld.x > buildPosition.x, "Wrong position" + i);
						}
						else {
							Assert.IsTrue(player.CurrentPosWorld.x < buildPosition.x, "Wrong position" + i);
						}

						direction = false;
					}
					else {
						yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left, 1);
						yield return new WaitForSeconds(0.5f);
						if (i != autoJumpHeight) {
							Assert.IsTrue(player.CurrentPosWorld.x < buildPosition.x, "Wrong position" + i);
						}
						else {
							Assert.IsTrue(player.CurrentPosWorld.x > buildPosition.x, "Wrong position" + i);
						}

						direction = true;
					}
				}
			}

			yield return new WaitForSeconds(1);
			yield return ExitWorld();
		}
		
		[UnityTest]
		public IEnumerator MainMechanicTest_Cobweb() {
			TestStarted(MainMechanicTest_Cobweb);

			yield return CreateWorld();
			IPlayer player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
			if (player != null) {
				// A single cobweb is placed five cells right of the player. After the player moves
				// right, the backpack must hold exactly one cobweb and the build cell must be air.
				player.Backpack.AddItem(  ItemSet.GetItem(ItemId.Cobweb));
				yield return SelectSlot(4);
				Vector2i buildPosition = player.CurrentPosWorld + new Vector2i(5, 0);
				Assert.IsTrue(player.PlayerController.Build(buildPosition, MoveDirection.Right));
				yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 2);
				Assert.IsTrue(player.Backpack.GetItemCount(ItemId.Cobweb) == 1, "wrong cobweb count");
				Assert.IsTrue(ServiceLocator.Main.Instance.World.GetTileData(buildPosition).TileId == ItemId.Air, "Cobweb");
			}

			yield return new WaitForSeconds(1);
			yield return ExitWorld();
		}
		
		[UnityTest]
		public IEnumerator MainMechanicTest_CobwebJump() {
			TestStarted(MainMechanicTest_CobwebJump);

			yield return CreateWorld();
			IPlayer player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
			if (player != null) {
				// Builds six cobwebs at x offset -2, y offsets 0 to 5, through BuildManager
				// directly. This path does not use backpack items.
				for (int i = 0; i <= 5; i++) {
					Assert.IsTrue(ServiceLocator.Main.Instance.BuildManager.Build(player, MoveDirection.Right , player.CurrentPosWorld + new Vector2i(-2, i), 
						TileSet.GetTile(ItemId.Cobweb)), $"Build failed {i}");
				}
				// buildPosition is fixed now, before the teleport, so later checks and rebuilds
				// use this same world cell.
				Vector2i buildPosition = player.CurrentPosWorld + new Vector2i(0, 5);
				Assert.IsTrue(ServiceLocator.Main.Instance.BuildManager.Build(player, MoveDirection.Right , buildPosition,
					TileSet.GetTile(ItemId.Cobweb)), "Не удалось построить паутину");
				// Teleporting ten cells up and waiting four seconds lets the player come back down
				// through buildPosition. That cobweb must then be air.
				player.Teleport(player.CurrentPosWorld + new Vector2i(0, 10));
				yield return new WaitForSeconds(4);
				Assert.IsTrue(ServiceLocator.Main.Instance.World.GetTileData(buildPosition).TileId == ItemId.Air, "Cobweb");
				// height is the resting y after the fall. The cobweb is rebuilt, the player moves
				// up briefly, and y is sampled every 0.1 s until it returns to height, with the
				// peak kept in max.
				int height = player.CurrentPosWorld.y;
				int max = height;
				Assert.IsTrue(ServiceLocator.Main.Instance.BuildManager.Build(player, MoveDirection.Right , buildPosition, 
					TileSet.GetTile(ItemId.Cobweb)), "Build failed");
				yield return IntegrationTestsUtils.PlayerMove(player, Vector2.up, 0.1f);
				while (player.CurrentPosWorld.y != height) {
					if (max < player.CurrentPosWorld.y) {
						max = player.CurrentPosWorld.y;
					}
					yield return new WaitForSeconds(0.1f);
				}
				// The peak must stay under height + 7. For example, a start at y 100 passes only
				// if no sample reached 107.
				Assert.IsTrue( max < height + 7, "Big jump");
			}
			yield return new WaitForSeconds(1);
			yield return ExitWorld();
		}
		
		[UnityTest]
		public IEnumerator MainMechanicTest_ArrowDrop() {
			TestStarted(MainMechanicTest_ArrowDrop);

			yield return CreateWorld();
			IPlayer player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
			if (player != null) {
				player.Backpack.AddItem(  ItemSet.GetItem(ItemId.WoodenArrow), 10);
				yield return SelectSlot(3);
				// Ten shots straight up, 0.5 s apart, must all report success. After a five-second
				// wait the backpack must hold at least one WoodenArrow.
				for (int i = 0; i < 10; i++) {
					Assert.IsTrue(player.PlayerController.Shoot(Vector2.up), $"Didn't Shoot_{i}");
					yield return new WaitForSeconds(0.5f);
				}
				yield return new WaitForSeconds(5f);
				Assert.IsTrue(player.Backpack.GetItemCount(ItemId.WoodenArrow) >= 1, "wrong arrow count");
			}

			yield return new WaitForSeconds(1);
			yield return ExitWorld();
		}
		
		[UnityTest]
		public IEnumerator MainMechanicTest_ArrowDropFromEntity() {
			TestStarted(MainMechanicTest_ArrowDropFromEntity);

			yield return CreateWorld();
			IPlayer player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
			if (player != null) {
				player.Backpack.AddItem( ItemSet.GetItem(ItemId.PlatinumHelmet));
				player.Backpack.AddItem( ItemSet.GetItem(ItemId.PlatinumChestplate));
				player.Backpack.AddItem( ItemSet.GetItem(ItemId.PlatinumBoots));
				// Equips the three platinum pieces through the inventory UI, selecting each by its
				// item object name, so Defence must be positive before the spawn.
				yield return OpenInventory();
				IntegrationTestsUtils.SelectItemInInventory("ShopItem_PlatinumHelmet");
				IntegrationTestsUtils.EquipItem();
				IntegrationTestsUtils.SelectItemInInventory("ShopItem_PlatinumChestplate");
				IntegrationTestsUtils.EquipItem();
				IntegrationTestsUtils.SelectItemInInventory("ShopItem_PlatinumBoots");
				IntegrationTestsUtils.EquipItem();
				IntegrationTestsUtils.CloseInventory();
				Assert.IsTrue(player.PlayerStatsController.Defence > 0, "Wrong Armor");
				Debug.Log("Armor: " + player.PlayerStatsController.Defence);
				
				yield return new WaitForSeconds(1);
				// Spawns entity id 15 five cells right and five up from the player, passing false
				// as the third argument.
				ServiceLocator.Main.Instance.SpawnManager.SpawnEntity((EntityId)15, player.CurrentPosWorld + new Vector2i(5,5), false);
				// Polls once per second until a WoodenArrow is in the backpack. time starts at 1
				// and rises before each wait, so the assertion fails after the 19th wait, when
				// time reaches 20.
				int time = 1;
				while (player.Backpack.GetItemCount(ItemId.WoodenArrow) == 0) {
					time++;
					yield return new WaitForSeconds(1);
					Assert.IsTrue( time < 20, "Wrong time");
				}
			}

			yield return new WaitForSeconds(1);
			yield return ExitWorld();
		}
		
		[UnityTest]
		public IEnumerator DoneBugsTest_FallInWater() {
			TestStarted(DoneBugsTest_FallInWater);

			yield return CreateWorld();
			IPlayer player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
			if (player != null) {
				player.Backpack.AddItem( ItemSet.GetItem(ItemId.WaterBucket), 100);
				// Destroys a 2 by 4 block at x offsets 5 and 6, y offsets -1 to -4.
				for (int i = 0; i < 2; i++) {
					for (int j = 0; j < 4; j++) {
						float holdTime = 240;
						Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5 + i, -1 - j), ref holdTime),
							"Destroy Failed: " + i + "_" + j);
					}
				}
				yield return SelectSlot(4);
				// Sixteen builds from slot 4 into the cell at (6, -1), 0.1 s apart, must all
				// succeed.
				for (int i = 0; i < 16; i++) {
					Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(6, -1), MoveDirection.Right),
						"Build Failed: " + i);
					yield return new WaitForSeconds(0.1f);
				}

				// The teleport puts the player 30 cells up over the pit. After five seconds,
				// health must equal MaxHealth.
				player.Teleport(player.CurrentPosWorld + new Vector2i(5, 30));
				yield return new WaitForSeconds(5);
				Assert.IsTrue(player.PlayerStatsController.Health == player.PlayerStatsController.MaxHealth, "Wrong HP");
			}

			yield return new WaitForSeconds(1);
			yield return ExitWorld();
		}
		
		[UnityTest]
		public IEnumerator DoneBugsTest_BuildInSamePlace() {
			TestStarted(DoneBugsTest_BuildInSamePlace);

			yield return CreateWorld();
			IPlayer player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
			if (player != null) {
				int count = 100;
				player.Backpack.AddItem( ItemSet.GetItem(ItemId.Wood), count);
				player.Backpack.AddItem( ItemSet.GetItem(ItemId.WoodWall), count);
				yield return SelectSlot(4);
				// A second build on an occupied cell must fail, and only the first may consume an
				// item: the count goes from 100 to 99. Slot 5 repeats the check one cell further
				// right for WoodWall.
				Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, 0), MoveDirection.Right), "Build failed 1");
				Assert.IsFalse(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, 0), MoveDirection.Right), "Build didn't fail 1");
				Assert.IsTrue(player.Backpack.GetItemCount(ItemId.Wood) == count - 1, "Wrong amount of wood");
				yield return SelectSlot(5);
				Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(6, 0), MoveDirection.Right), "Build failed 2");
				Assert.IsFalse(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(6, 0), MoveDirection.Right), "Build didn't fail 2");
				Assert.IsTrue(player.Backpack.GetItemCount(ItemId.WoodWall) == count - 1, "Wrong amount of woodwall");
			}

			yield return new WaitForSeconds(1);
			yield return ExitWorld();
		}
		
		[UnityTest]
		public IEnumerator DoneBugsTest_ArmorAfterReenter() {
			TestStarted(DoneBugsTest_ArmorAfterReenter);

			yield return CreateWorld();
			IPlayer player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
			if (player != null) {
				player.Backpack.AddItem( ItemSet.GetItem(ItemId.PlatinumHelmet));
				player.Backpack.AddItem( ItemSet.GetItem(ItemId.PlatinumChestplate));
				player.Backpack.AddItem( ItemSet.GetItem(ItemId.PlatinumBoots));
				yield return OpenInventory();
				IntegrationTestsUtils.SelectItemInInventory("ShopItem_PlatinumHelmet");
				IntegrationTestsUtils.EquipItem();
				IntegrationTestsUtils.SelectItemInInventory("ShopItem_PlatinumChestplate");
				IntegrationTestsUtils.EquipItem();
				IntegrationTestsUtils.SelectItemInInventory("ShopItem_PlatinumBoots");
				IntegrationTestsUtils.EquipItem();
				IntegrationTestsUtils.CloseInventory();
				// The player reference is taken before ReenterWorld and reused afterwards. The
				// Defence check runs after the inventory is reopened in the reloaded world.
				yield return ReenterWorld(5f);
				yield return OpenInventory();
				Assert.IsTrue(player.PlayerStatsController.Defence > 0, "Wrong armor");
				// Opens the equipment tab and clicks the toggle of each platinum slot by hierarchy
				// path. No assertion follows these clicks.
				IntegrationTestsUtils.ClickMyToggle("InventoryWindow/ADS container/LeftPanel/EquipmentToggle");
				IntegrationTestsUtils.ClickMyToggle("InventoryWindow/EquipmentWindow/ADS container/EquipmentSlots/Equipment/Slots/PlatinumHelmet/Toggle");
				IntegrationTestsUtils.ClickMyToggle("InventoryWindow/EquipmentWindow/ADS container/EquipmentSlots/Equipment/Slots/PlatinumChestplate/Toggle");
				IntegrationTestsUtils.ClickMyToggle("InventoryWindow/EquipmentWindow/ADS container/EquipmentSlots/Equipment/Slots/PlatinumBoots/Toggle");
				IntegrationTestsUtils.CloseInventory();
			}

			yield return new WaitForSeconds(1);
			yield return ExitWorld();
		}
		
		[UnityTest]
		public IEnumerator DoneBugsTest_BuildFlowerOnFlower() {
			TestStarted(DoneBugsTest_BuildFlowerOnFlower);

			yield return CreateWorld();
			IPlayer player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
			if (player != null) {
				player.Backpack.AddItem( ItemSet.GetItem(ItemId.Daybloom), 10);
				float holdTime = 240;
				// The cell at (5, 0) is cleared before the Daybloom is built there. A second
				// Daybloom one cell higher, on top of the first, must be refused.
				Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(5, 0), ref holdTime), "Destroy failed");
				yield return SelectSlot(4);
				Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, 0), MoveDirection.Right), "Build failed 1");
				Assert.IsFalse(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, 1), MoveDirection.Right), "Build not failed 2");
			}

			yield return new WaitForSeconds(1);
			yield return ExitWorld();
		}
		
		[UnityTest]
		public IEnumerator DoneBugsTest_BuildOnBigTile() {
			TestStarted(DoneBugsTest_BuildOnBigTile);

			yield return CreateWorld();
			IPlayer player = ServiceLocator.Main.Instance.World.Players.FirstOrDefault();
			if (player != null) {
				player.Backpack.AddItem( ItemSet.GetItem(ItemId.Chest_forest_1), 10);
				player.Backpack.AddItem( ItemSet.GetItem(ItemId.Stone), 10);
				yield return SelectSlot(4);
				// The chest is built at (5, 0). A stone at (6, 1), one right and one up, must be
				// refused, so that cell must count as occupied by the chest.
				Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(5, 0), MoveDirection.Right), "Build failed 1");
				yield return SelectSlot(5);
				Assert.IsFalse(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(6, 1), MoveDirection.Right), "Build not failed 2");
			}

			yield return new WaitForSeconds(1);
			yield return ExitWorld();
		}
	}
}
