/*
 * Play-mode integration tests, each a coroutine run by the Unity test runner, build a world and
 * drive the first player, either through controller calls or by clicking UI objects found by their
 * hierarchy path. They then assert on world tiles, backpack contents, pooled entities, drops or
 * window visibility. Each test follows one order: report itself with TestStarted, yield on
 * CreateWorld, look up the first player, run its steps only when that player exists, then wait and
 * yield on ExitWorld. The world, pool and managers are all reached through the shared
 * Main.Instance, so tiles destroyed or items added early in a test are what its later steps act
 * on. Two tests also yield on ReenterWorld to check what is left after the world is left and
 * loaded again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using Terraria.Entities;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using Inventory = WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using WELDAZO.Terraria.Helpers;
using global::Utilities;
using Utilities.Pool;
using WELDAZO.Terraria.Projectiles;
using UnityEngine.TestTools;
using Main = WELDAZO.Terraria.ServiceLocator.Main;
using WELDAZO.Utilities;

namespace WELDAZO.Terraria.Tests
{
    public partial class MainMenuTests : PlayTestBase
    {
        [UnityTest]
        public IEnumerator DoneBugsTest_ArrowPause()
        {
            TestStarted(DoneBugsTest_ArrowPause);

            yield return CreateWorld(false,true,false);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                // The pooled entity is cast with as, so a pooled object that is not a
                // BaseProjectile comes back as null.
                var arrow = Main.Instance.PoolManager.GetEntity(EntityId.Projectile) as BaseProjectile;
                arrow.Spawn(player, ItemId.WoodenArrow);

                // The arrow is fired from the centre of the player's bounds and is still in flight
                // when the options menu is opened below.
                arrow?.Shoot(player.Bounds.center,13f,0.5f,false,null);

                yield return new WaitForSeconds(0.3f);

                yield return CheckWindow("PlayerHUD(Clone)",5f);

	            IntegrationTestsUtils.Click<UnityEngine.UI.Button>("PlayerHUD(Clone)/AdvertisingContainer/TopRightSafeZone/OptionsButton");

	            // The position is sampled right after the options button is clicked. It is
	            // compared again after the menu window has shown and two more seconds have passed,
	            // and the two must be equal.
	            var pos1 = arrow.CurrentPosWorld;

	            yield return CheckWindow("MenuWindow",5f);
                yield return new WaitForSeconds(2f);
                
                Debug.Log($"1: {pos1}, 2: {arrow.CurrentPosWorld}");

                Assert.IsTrue(arrow.CurrentPosWorld == pos1, "Wrong position_1");

                IntegrationTestsUtils.Click<UnityEngine.UI.Button>("MenuWindow/Background/ResumePanel/ResumeButton");

                // Straight after Resume the projectile must still exist, and one second later it
                // must be disposed, so its flight has to end within a second of resuming.
                Assert.IsFalse(arrow.Disposed, "projectile disposed");

                yield return new WaitForSeconds(1f);

                Assert.IsTrue(arrow.Disposed, "projectile not disposed");
            }

            yield return new WaitForSeconds(1f);
            
            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator DoneBugsTest_LavaDestroysLeaves()
        {
            TestStarted(DoneBugsTest_LavaDestroysLeaves);

            yield return CreateWorld(false,true,false);

            var player = Main.Instance.World.Players.FirstOrDefault();
            // holdTime is passed by ref to Destroy, so it is set back to 240 before each later
            // call to give every Destroy the same starting value.
            var holdTime = 240f;
            if (player != null)
            {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.LavaBucket), 20, Inventory.OriginOfItem.Generated);
	
                yield return player.PlayerMove(Vector2.left);

                // These are absolute world tile coordinates, so the test relies on the layout of
                // the world that CreateWorld produces.
                Assert.IsTrue(player.PlayerController.Destroy(new Vector2i(2098,958), ref holdTime), "Destroy Failed 1");
                holdTime = 240f;
                Assert.IsTrue(player.PlayerController.Destroy(new Vector2i(2098,957), ref holdTime), "Destroy Failed 2");
                holdTime = 240f;
                Assert.IsTrue(player.PlayerController.Destroy(new Vector2i(2096,957), ref holdTime), "Destroy Failed 3");
                
                yield return SelectSlot(4);

                // Both Build calls happen after slot 4 is selected, facing left, with a one-second
                // wait after each.
                Assert.IsTrue(player.PlayerController.Build(new Vector2i(2098,969),MoveDirection.Left), "Build Failed 1");
                yield return new WaitForSeconds(1f);
                Assert.IsTrue(player.PlayerController.Build(new Vector2i(2096,969),MoveDirection.Left), "Build Failed 2");
                yield return new WaitForSeconds(1f);

                // After the builds and waits, both target tiles must still report Leaves.
                Assert.IsTrue(Main.Instance.World.GetTileData(new Vector2i(2098,969)).TileId ==ItemId.Leaves,"No Leaves 1");
                Assert.IsTrue(Main.Instance.World.GetTileData(new Vector2i(2096,969)).TileId ==ItemId.Leaves,"No Leaves 2");
            }
            
            yield return new WaitForSeconds(1f);

            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator DoneBugsTest_HitMobThroughTiles()
        {
            TestStarted(DoneBugsTest_HitMobThroughTiles);

            yield return CreateWorld(false,true,false);

            var player = Main.Instance.World.Players.FirstOrDefault();
            var holdTime = 240f;
            if (player != null)
            {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.GoldSpear), 100, Inventory.OriginOfItem.Generated);

                // The loop clears a two-wide, five-high column left of the player: x offsets -3
                // and -2 (i-3), and y offsets -1 down to -5 (-1-j), which makes 10 tiles.
                for(var i = 0; i< 2; i++)
                    for (var j = 0; j < 5; j++)
                    {
                        Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(i-3,-1-j), ref holdTime), $"Destroy failed_1 {i},{j}");
                        holdTime = 240f;
                    }
                    
                
                // Skipping j == 2 keeps one column standing. The x offsets j-1 give -1, 0, 2 and
                // 3, so x offset +1 is never cleared, and the y offsets i-5 give -5, -4 and -3.
                for (var i = 0; i < 3; i++)
                for (var j = 0; j < 5; j++)
                {
                    if(j == 2)
                        continue;

                    Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(j-1,i-5),  ref holdTime), $"Destroy failed_2 {i},{j}");
                    holdTime = 240f;
                }

                // The player moves left toward offset (-3,-5) from the old position, which is one
                // of the cells cleared above, and then steps right. All later offsets are taken
                // from this new position.
                yield return player.PlayerMove(Vector2.left, player.CurrentPosWorld + new Vector2i(-3,-5));
	
                yield return player.PlayerMove(Vector2.right);
                
                // The entity with id 72 is spawned three tiles to the right of the player's new
                // position.
                Main.Instance.SpawnManager.SpawnEntity((EntityId)72, player.CurrentPosWorld + new Vector2i(3,0));

                yield return SelectSlot(4);

                // At least one hostile must be counted near the player's chunk before the attack
                // starts.
                var mobs = Main.Instance.World.GetNearbyEntities(player.OccupiedChunk,new List<EntityBehavior>(){EntityBehavior.Hostile}).Count;
                Debug.Log("mobs: " + mobs);
                Assert.IsTrue(mobs >= 1, "no mobs");

                // OnHold aims one tile right and one tile up. ProcessAttack is then called 500
                // times with a 0.01-second wait between calls, which is at least about five
                // seconds of frames, before OnRelease ends the hold.
                holdTime = 5f;
                player.PlayerController.OnHold(new Vector2(player.CurrentPosWorld.x+1,player.CurrentPosWorld.y+1), holdTime);

                for(var i =0; i<500;i++)
                {
                    player.PlayerController.ProcessAttack(Vector2.right, new Vector3(player.CurrentPosWorld.x+1,player.CurrentPosWorld.y+1));

                    yield return new WaitForSeconds(0.01f);
                }

                player.PlayerController.OnRelease(player.CurrentPosWorld.ToV2());

                // Exactly one hostile must remain after the attacks, so the spear hits are
                // expected to leave it alive.
                mobs = Main.Instance.World.GetNearbyEntities(player.OccupiedChunk, new List<EntityBehavior>(){EntityBehavior.Hostile}).Count;
                Debug.Log("mobs: " + mobs);
                Assert.IsTrue(mobs==1, "mobs");
            }
            
            yield return new WaitForSeconds(1f);

            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator DoneBugsTest_MobsDestroyCobweb()
        {
            TestStarted(DoneBugsTest_MobsDestroyCobweb);

            yield return CreateWorld(false,true,false);

            var player = Main.Instance.World.Players.FirstOrDefault();
            var holdTime = 240f;
            if (player != null)
            {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Cobweb), 100, Inventory.OriginOfItem.Generated);

                // This loop clears the same column as in the previous test: x offsets -3 and -2,
                // and y offsets -1 to -5.
                for(var i = 0; i< 2; i++)
                    for (var j = 0; j < 5; j++)
                    {
                        Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(i-3,-1-j),ref holdTime), $"Destroy failed_1 {i},{j}");
                        holdTime = 240f;
                    }
                    
                // Here j runs to 5, so after skipping j == 2 the x offsets are -1, 0, 2, 3 and 4,
                // across y offsets -5 to -3.
                for (var i = 0; i < 3; i++)
                for (var j = 0; j < 6; j++)
                {
                    if(j == 2)
                        continue;

                    Assert.IsTrue(player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(j-1,i-5),ref holdTime), $"Destroy failed_2 {i},{j}");
                    holdTime = 240f;
                    
                    // For j 3 and 4, meaning x offsets 2 and 3, each cleared cell is built on
                    // again right away. This gives six cells over three rows. Slot 4 is selected
                    // for each Build and slot 0 is selected afterwards.
                    if(j == 3 || j == 4)
                    {
                        yield return SelectSlot(4);
                        Assert.IsTrue(player.PlayerController.Build(player.CurrentPosWorld + new Vector2i(j-1,i-5),MoveDirection.Right), $"Build failed_2 {i},{j}");
                        yield return SelectSlot(0);
                    }

                }

                yield return player.PlayerMove(Vector2.left, player.CurrentPosWorld + new Vector2i(-3,-5));
	
                yield return player.PlayerMove(Vector2.right);
                
                // This time the entity is spawned four tiles right of the player.
                Main.Instance.SpawnManager.SpawnEntity((EntityId)72, player.CurrentPosWorld + new Vector2i(4,0));

                // Five seconds pass with the spawned entity next to the built cells before the
                // tiles are checked.
                yield return new WaitForSeconds(5);

                // Three of the built cells, at offsets from the player's current position, must
                // still hold Cobweb.
                Assert.IsTrue(Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(3,0)).TileId ==ItemId.Cobweb,"No Cobweb 1");
                Assert.IsTrue(Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(3,1)).TileId ==ItemId.Cobweb,"No Cobweb 2");
                Assert.IsTrue(Main.Instance.World.GetTileData(player.CurrentPosWorld + new Vector2i(4,2)).TileId ==ItemId.Cobweb,"No Cobweb 3");
            }
            
            yield return new WaitForSeconds(1f);

            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator DoneBugsTest_CraftWindowDoesntDisapear()
        {
            TestStarted(DoneBugsTest_CraftWindowDoesntDisapear);

            yield return CreateWorld(false,true,false);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                yield return OpenInventory();
                IntegrationTestsUtils.CraftToggle();
                // Opening the Misc category and selecting the snowball recipe must bring up the
                // ingredients window within five seconds.
                IntegrationTestsUtils.ClickMyToggle("InventoryWindow/CraftWindow/ADS container/CraftToggles/MiscToggle");
                IntegrationTestsUtils.SelectItemInInventory("CraftItem_Snowball");

                yield return CheckWindow("CraftingIngredientsWindow",5f);


                // Switching to the Furniture category must hide that window. The check runs
                // straight after the click, without yielding a frame.
                IntegrationTestsUtils.ClickMyToggle("InventoryWindow/CraftWindow/ADS container/CraftToggles/FurnitureToggle");

                Assert.False(IntegrationTestsUtils.IsActive("CraftingIngredientsWindow"),"Crating Window is Active");
                        
                IntegrationTestsUtils.CloseInventory();
                yield return new WaitForSeconds(1f);
            }
            
            yield return new WaitForSeconds(1f);

            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator DoneBugsTest_InventorySeparateButton()
        {
            TestStarted(DoneBugsTest_InventorySeparateButton);

            yield return CreateWorld(false,true,false);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                // Three dirt are added and the dirt stack is selected before the split button is
                // used.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Dirt), 3, Inventory.OriginOfItem.Generated);
                yield return OpenInventory();
                IntegrationTestsUtils.SelectItemInInventory("ShopItem_Dirt");
                
                // Split is clicked twice in a row, and after that the split button itself must be
                // inactive.
                IntegrationTestsUtils.Click<UnityEngine.UI.Button>("InventoryWindow/BackpackWindow/ADS container/BackpackButtons/SplitButton");
                IntegrationTestsUtils.Click<UnityEngine.UI.Button>("InventoryWindow/BackpackWindow/ADS container/BackpackButtons/SplitButton");
                Assert.False(IntegrationTestsUtils.IsActive("InventoryWindow/BackpackWindow/ADS container/BackpackButtons/SplitButton"),"SplitButton is Active");
                IntegrationTestsUtils.CloseInventory();
                yield return new WaitForSeconds(1f);
            }
            
            yield return new WaitForSeconds(1f);

            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator DoneBugsTest_SecondPlayerCreated()
        {
            TestStarted(DoneBugsTest_SecondPlayerCreated);
            
            // This test enters through the Play, select-player and create-character windows, each
            // awaited for up to five seconds.
            yield return CreateWorld(true,true,false);
            yield return CheckWindow("PlayWindow",5f);
			
            IntegrationTestsUtils.Click<UnityEngine.UI.Button>("PlayButton");
            yield return CheckWindow("SelectPlayerWindow",5f);
			
            IntegrationTestsUtils.Click<UnityEngine.UI.Button>("CreateCharacterButton");
            yield return CheckWindow("EnterWindow",5f);
			
            IntegrationTestsUtils.Click<UnityEngine.UI.Button>("EnterWindow/Background/RandomButton");
            IntegrationTestsUtils.Click<UnityEngine.UI.Button>("EnterWindow/Background/EnterButton");
            
            // Exactly two saved players must exist once the randomly named character is entered.
            var players = WorldHelper.GetSavedPlayers(Main.Instance);
            Assert.IsTrue(players.Count == 2, "Плеер не создался");
            yield return CheckWindow("SelectWorldWindow",5f);

            var worlds = WorldHelper.GetSavedWorlds(Main.Instance);

            // The loop keeps the WorldId of the last saved world; with no saved worlds, id stays
            // 0.
            var id = 0;

            foreach (var worldData in worlds)
            {
                id = worldData.WorldId;
            }
			
            // The world button is looked up by a path that contains that id, so the path must
            // match the id shown in the grid.
            IntegrationTestsUtils.Click<UnityEngine.UI.Button>($"SelectWorldWindow/UpperBackground/Wordls/Grid/{id}/WorldButton");
            
            yield return new WaitForSeconds(5f);
			
            yield return CheckWindow("PlayerHUD(Clone)",5f);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                // The player that enters the world must start with exactly one wooden pickaxe and
                // one wooden sword.
                Assert.IsTrue(player.Backpack.GetItemCount(ItemId.WoodenPickaxe) == 1, "No Pickaxe");
                Assert.IsTrue(player.Backpack.GetItemCount(ItemId.WoodenSword) == 1, "No Sword");
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator DoneBugsTest_SwapWithEmptyCell()
        {
            TestStarted(DoneBugsTest_SwapWithEmptyCell);
            
            yield return CreateWorld(false,true,false);

            var player = Main.Instance.World.Players.FirstOrDefault();
            
            if (player != null)
            {
                // AddItem returns the backpack id of the cell the stone was placed in. The stone's
                // id after the swap is compared against it.
                var backpackID = player.Backpack.AddItem(ItemSet.GetItem(ItemId.Stone), 100, Inventory.OriginOfItem.Generated);
                yield return OpenInventory();
                IntegrationTestsUtils.SelectItemInInventory("ShopItem_Stone");
               
                // With the swap toggle on, clicking the selected item viewer must move the stone
                // to a cell with a different BackpackId.
                IntegrationTestsUtils.Click<UnityEngine.UI.Toggle>("InventoryWindow/BackpackWindow/ADS container/SwapToggle");
                
                IntegrationTestsUtils.SelectItemInInventory("SelectedItemViewer(Clone)");
                Assert.IsTrue(player.Backpack.ContainsItem(ItemId.Stone).BackpackId != backpackID,"wrong backpack id");
                IntegrationTestsUtils.CloseInventory();
                yield return new WaitForSeconds(1f);
            }
            
            yield return new WaitForSeconds(1f);

            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator DoneBugsTest_UnequipArmorWithFullInventory()
        {
            TestStarted(DoneBugsTest_UnequipArmorWithFullInventory);

            yield return CreateWorld(false,true,false);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.PlatinumBoots), 1, Inventory.OriginOfItem.Generated);
                yield return OpenInventory();
                IntegrationTestsUtils.SelectItemInInventory("ShopItem_PlatinumBoots");
                IntegrationTestsUtils.EquipItem();
                IntegrationTestsUtils.CloseInventory();
                
                
                // The boots are equipped first, and 32 bows are then added one per AddItem call,
                // before the unequip is tried.
                for(var i = 0; i< 32;i++)
                    player.Backpack.AddItem(ItemSet.GetItem(ItemId.PlatinumBow), 1, Inventory.OriginOfItem.Generated);
                
                yield return OpenInventory();
                
                IntegrationTestsUtils.ClickMyToggle("InventoryWindow/ADS container/LeftPanel/EquipmentToggle");
                
                yield return CheckWindow("EquipmentWindow",5f);
                
                IntegrationTestsUtils.ClickMyToggle("EquipmentWindow/ADS container/EquipmentSlots/Equipment/Slots/PlatinumBoots/Toggle");
                // Pressing Disarm on the selected boots slot must enable the alert background
                // image and leave the boots slot toggle active.
                IntegrationTestsUtils.Click<UnityEngine.UI.Button>("EquipmentWindow/ADS container/EquipmentButtons/DisarmButton");
                
                // GameObject.Find searches active objects by hierarchy path, so the alert object
                // must be active for this lookup to return it.
                var go = GameObject.Find("GameUI(Clone)/AlertTextBack");
                Assert.IsTrue(go.GetComponent<UnityEngine.UI.Image>().enabled,"No AlertTextBack");
                GameObjectIsActive("EquipmentWindow/ADS container/EquipmentSlots/Equipment/Slots/PlatinumBoots/Toggle",true);
                
                IntegrationTestsUtils.CloseInventory();
                
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator DoneBugsTest_ClickOnEmptyCell()
        {
            TestStarted(DoneBugsTest_ClickOnEmptyCell);

            yield return CreateWorld(false,true,false);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                yield return OpenInventory();
                
                IntegrationTestsUtils.ClickMyToggle("InventoryWindow/ADS container/LeftPanel/CraftToggle");
                
                yield return CheckWindow("CraftWindow",5f);
                
                IntegrationTestsUtils.ClickMyToggle("InventoryWindow/CraftWindow/ADS container/CraftToggles/PotionsToggle");
                
                // Selecting the torch entry under the Potions category must leave the ingredients
                // window inactive.
                IntegrationTestsUtils.SelectItemInInventory("CraftItem_Torch");
                
                GameObjectIsActive("CraftWindow/ADS container/CraftingIngredientsWindow",false);
                
                IntegrationTestsUtils.CloseInventory();
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld();
        }
        
        [UnityTest]
        public IEnumerator DoneBugsTest_DropSerialization()
        {
            TestStarted(DoneBugsTest_DropSerialization);

            yield return CreateWorld(false,true,false);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                // Right after world creation, the drop list must not hold an item that compares
                // equal to a newly constructed Drop.
                Assert.IsFalse(Main.Instance.DropManager.Items.Contains(new Drop()),"Drop on World creation");
                
                var holdTime = 240f;

                // Destroying the tile five below the player is expected to leave a dirt drop. The
                // result of Destroy is not asserted here; only the drop is checked.
                player.PlayerController.Destroy(player.CurrentPosWorld + new Vector2i(0,-5), ref holdTime);

                var dropManagerItems = Main.Instance.DropManager.Items;

                // One short wait lets the drop register before the first entry of the list is
                // checked for Dirt.
                yield return new WaitForSeconds(0.01f);

                if (dropManagerItems.FirstOrDefault() != null)
                    Assert.IsTrue(dropManagerItems.FirstOrDefault().Item.ItemId == ItemId.Dirt, "No Dirt Drop_1");
                else
                {
                    Assert.Fail("No Drop");
                }
                yield return new WaitForSeconds(1f);
            }
            
            // ReenterWorld runs even when no player was found. The drop list is then read again
            // from Main.Instance, and its first entry must still be Dirt, so the drop has to
            // survive saving and loading the world.
            yield return ReenterWorld();
            
            var drop = Main.Instance.DropManager.Items;

            if (drop.FirstOrDefault() != null)
                Assert.IsTrue(drop.FirstOrDefault().Item.ItemId == ItemId.Dirt,"No Dirt Drop_1");
            else
            {
                Assert.Fail("No Drop");
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld();
        }

        [UnityTest]
        public IEnumerator DoneBugsTest_BoomerangAfterReenter()
        {
            TestStarted(DoneBugsTest_BoomerangAfterReenter);

            yield return CreateWorld(false,true,false);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WoodenBoomerang), 1, Inventory.OriginOfItem.Generated);

                yield return SelectSlot(4);

                // ThrowProjectile toward (1,1) must return true for the boomerang held in slot 4.
                Assert.IsTrue(player.PlayerController.ThrowProjectile(new Vector2(1f,1f)),"Shoot Failed");

                yield return new WaitForSeconds(0.1f);

                // EntityGOs entries are counted by their key. At least one entry keyed
                // EntityId.Item must exist 0.1 seconds after the throw.
                var entities = Main.Instance.PoolManager.EntityGOs;
                
                var i = 0;

                foreach (var entity in entities)
                {
                    if (entity.Key == EntityId.Item)
                    {
                        i++;
                    }
                }
                
                Assert.IsTrue(i > 0,"i > 0");

                // The world is reentered only inside the player check, but the recount below runs
                // either way.
                yield return ReenterWorld();
            }

            var entitiesReenter = Main.Instance.PoolManager.EntityGOs;
                
            var j = 0;

            foreach (var entity in entitiesReenter)
            {
                if (entity.Key == EntityId.Item)
                {
                    j++;
                }
            }

            // No EntityGOs entry keyed EntityId.Item may remain after reentering.
            Assert.IsTrue(j == 0,"i == 0");
                
            yield return new WaitForSeconds(1f);
            yield return ExitWorld();
        }
    }
}
