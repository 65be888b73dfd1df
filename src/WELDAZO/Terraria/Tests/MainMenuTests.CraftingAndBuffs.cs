/*
 * Play-mode Unity tests that drive a live world through its first player and the UI to check
 * crafting at placed stations and timed buffs. Each test creates a world, seeds the player's
 * backpack with generated items, and uses hotbar selection plus Build to place stations or liquids
 * before walking to them. Crafting tests open the inventory's craft view, pick a category and a
 * recipe by scene object name, wait for the ingredients window, press craft, and compare backpack
 * counts against the seeded amounts. Buff tests check HUD objects for buff icons and disabled
 * hotbar slots, and several leave and re-enter the world to confirm a buff survives. Every test
 * ends with ExitWorld, whether or not a player was found.
 */
using System.Collections;
using System.Linq;
using NUnit.Framework;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using Inventory = WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Utilities;
using UnityEngine;
using UnityEngine.TestTools;
using Utilities;
using MoveDirection = Terraria.Enums.MoveDirection;
using Vector2 = UnityEngine.Vector2;


namespace WELDAZO.Terraria.Tests
{
    public partial class MainMenuTests : PlayTestBase
    {
        /// <summary>
        /// Places a workbench three tiles to the player's left, stands at it and crafts a wooden
        /// helmet from the armor category; with 200 wood seeded and a cost of 20, the backpack must
        /// end with 180 wood, one helmet and no workbench, since the workbench was put into the
        /// world.
        /// </summary>
        [UnityTest]
        public IEnumerator CraftTest_Workbench()
        {
            TestStarted(CraftTest_Workbench);

            yield return CreateWorld(false, true);

            var player = Main.Instance.World.Players.FirstOrDefault();

            // All checks live inside this block, so in a world without a player the test only
            // waits and exits.
            if (player != null)
            {
                // Seed amount far above the recipe cost, so the expected remainder is a plain
                // subtraction: 200 - 20 = 180.
                var count = 200;

                // Added first because the test expects it in hotbar slot 4, which SelectSlot(4)
                // picks before Build; the later zero-workbench assertion depends on Build
                // consuming it from there.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Workbench), 1,
                    Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Wood), count,
                    Inventory.OriginOfItem.Generated);

                yield return SelectSlot(4);
                // Build places the selected item at the given world tile; the same (-3, 0) offset
                // is reused as the walk target below, so the player ends up standing at the
                // station.
                Assert.IsTrue(
                    player.PlayerController.Build(
                        player.CurrentPosWorld + new Vector2i(-3, 0),
                        MoveDirection.Left),
                    "Build failed");

                // The walk happens before the inventory opens, so the station is nearby when the
                // recipe list is shown and the helmet recipe can be selected.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left,
                    player.CurrentPosWorld + new Vector2i(-3, 0));

                yield return OpenInventory();
                // Switches the inventory to its crafting view; recipe selection below only works
                // after this.
                IntegrationTestsUtils.CraftToggle();
                // The category toggle is found by its full hierarchy path, so renaming any object
                // on that path in the scene breaks this step.
                IntegrationTestsUtils.ClickMyToggle(
                    "InventoryWindow/CraftWindow/ADS container/CraftToggles/ArmorToggle");
                // Recipes are chosen by the object name "CraftItem_" plus the item name.
                IntegrationTestsUtils.SelectItemInInventory("CraftItem_WoodenHelmet");
                // Waits for the ingredients window to appear, which confirms a recipe is selected
                // before the craft button is pressed.
                yield return CheckWindow("CraftingIngredientsWindow", 5f, true);

                // The count assertions follow the click with no wait, so crafting must update the
                // backpack within the same frame.
                IntegrationTestsUtils.CraftButton();

                Assert.IsTrue(player.Backpack.GetItemCount(ItemId.Workbench) == 0,
                    "Wrong number of workbenches");
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.WoodenHelmet) == 1,
                    "Wrong number of WoodenHelmet");
                // Worked check: 200 seeded minus the helmet's 20 wood leaves 180.
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.Wood) == count - 20,
                    "Wrong number of wood");

                // Closing the inventory before leaving keeps the UI in a known state for the exit
                // that follows.
                IntegrationTestsUtils.CloseInventory();
                yield return new WaitForSeconds(1f);
            }

            // Runs whether or not the player block ran, so every test leaves the world through
            // ExitWorld.
            yield return new WaitForSeconds(1f);

            yield return ExitWorld(true);
        }

        /// <summary>
        /// Same flow as the workbench test with a furnace placed two tiles left; the copper bar is
        /// taken from the default category without clicking a toggle, and 3 of the 200 ore are
        /// consumed, leaving 197.
        /// </summary>
        [UnityTest]
        public IEnumerator CraftTest_Furnace()
        {
            TestStarted(CraftTest_Furnace);

            yield return CreateWorld(false, true);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var count = 200;

                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Furnace), 1,
                    Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.CopperOre), count,
                    Inventory.OriginOfItem.Generated);

                // Slot 4 holds the furnace, added first; it must be used up by Build for the
                // zero-furnace assertion to pass.
                yield return SelectSlot(4);
                Assert.IsTrue(
                    player.PlayerController.Build(
                        player.CurrentPosWorld + new Vector2i(-2, 0),
                        MoveDirection.Left),
                    "Build failed");

                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left,
                    player.CurrentPosWorld + new Vector2i(-2, 0));

                yield return OpenInventory();
                IntegrationTestsUtils.CraftToggle();
                // No category toggle is clicked, so the copper bar recipe must be reachable in the
                // view CraftToggle opens.
                IntegrationTestsUtils.SelectItemInInventory("CraftItem_CopperBar");
                yield return CheckWindow("CraftingIngredientsWindow", 5f, true);

                IntegrationTestsUtils.CraftButton();

                Assert.IsTrue(player.Backpack.GetItemCount(ItemId.Furnace) == 0,
                    "Wrong number of Furnace");
                // Worked check: 200 ore minus 3 for one bar leaves 197.
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.CopperOre) == count - 3,
                    "Wrong number of CopperOre");
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.CopperBar) == 1,
                    "Wrong number of CopperBar");

                IntegrationTestsUtils.CloseInventory();
                yield return new WaitForSeconds(1f);
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld(true);
        }

        /// <summary>
        /// Places an iron anvil three tiles left and crafts a bucket from the category reached
        /// through the toggle named TollsToggle; 3 of the 200 iron bars are spent, leaving 197.
        /// </summary>
        [UnityTest]
        public IEnumerator CraftTest_Anvil()
        {
            TestStarted(CraftTest_Anvil);

            yield return CreateWorld(false, true);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var count = 200;

                player.Backpack.AddItem(ItemSet.GetItem(ItemId.IronAnvil), 1,
                    Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.IronBar), count,
                    Inventory.OriginOfItem.Generated);

                yield return SelectSlot(4);
                Assert.IsTrue(
                    player.PlayerController.Build(
                        player.CurrentPosWorld + new Vector2i(-3, 0),
                        MoveDirection.Left),
                    "Build failed");

                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left,
                    player.CurrentPosWorld + new Vector2i(-3, 0));

                yield return OpenInventory();
                IntegrationTestsUtils.CraftToggle();
                // The toggle path must match the scene hierarchy exactly as written, including the
                // toggle's name.
                IntegrationTestsUtils.ClickMyToggle(
                    "InventoryWindow/CraftWindow/ADS container/CraftToggles/TollsToggle");
                IntegrationTestsUtils.SelectItemInInventory("CraftItem_Bucket");
                yield return CheckWindow("CraftingIngredientsWindow", 5f, true);

                IntegrationTestsUtils.CraftButton();

                Assert.IsTrue(player.Backpack.GetItemCount(ItemId.IronAnvil) == 0,
                    "Wrong number of IronAnvil");
                // Worked check: 200 bars minus 3 for the bucket leaves 197.
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.IronBar) == count - 3,
                    "Wrong number of IronBar");
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.Bucket) == 1,
                    "Wrong number of Bucket");

                IntegrationTestsUtils.CloseInventory();
                yield return new WaitForSeconds(1f);
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld(true);
        }

        /// <summary>
        /// Places a sawmill one tile left, then crafts a loom from wood; 12 of the 200 wood are
        /// spent, leaving 188, and the loom appears in the backpack.
        /// </summary>
        [UnityTest]
        public IEnumerator CraftTest_Sawmill()
        {
            TestStarted(CraftTest_Sawmill);

            yield return CreateWorld(false, true);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var count = 200;

                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Sawmill), 1,
                    Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Wood), count,
                    Inventory.OriginOfItem.Generated);

                yield return SelectSlot(4);
                // The sawmill is built only one tile away, the shortest offset in these tests, and
                // the walk target matches it.
                Assert.IsTrue(
                    player.PlayerController.Build(
                        player.CurrentPosWorld + new Vector2i(-1, 0),
                        MoveDirection.Left),
                    "Build failed");

                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left,
                    player.CurrentPosWorld + new Vector2i(-1, 0));

                yield return OpenInventory();
                IntegrationTestsUtils.CraftToggle();
                IntegrationTestsUtils.SelectItemInInventory("CraftItem_Loom");
                yield return CheckWindow("CraftingIngredientsWindow", 5f, true);

                IntegrationTestsUtils.CraftButton();

                Assert.IsTrue(player.Backpack.GetItemCount(ItemId.Sawmill) == 0,
                    "Wrong number of Sawmill");
                // Worked check: 200 wood minus 12 for the loom leaves 188.
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.Wood) == count - 12,
                    "Wrong number of Wood");
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.Loom) == 1,
                    "Wrong number of Loom");

                IntegrationTestsUtils.CloseInventory();
                yield return new WaitForSeconds(1f);
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld(true);
        }

        /// <summary>
        /// Places a loom two tiles left and crafts silk from cobwebs; 7 of the 200 cobwebs are
        /// spent, leaving 193.
        /// </summary>
        [UnityTest]
        public IEnumerator CraftTest_Loom()
        {
            TestStarted(CraftTest_Loom);

            yield return CreateWorld(false, true);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var count = 200;

                // A loom seeded here plays the station role, unlike the sawmill test where it is
                // the crafted output.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Loom), 1,
                    Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Cobweb), count,
                    Inventory.OriginOfItem.Generated);

                yield return SelectSlot(4);
                Assert.IsTrue(
                    player.PlayerController.Build(
                        player.CurrentPosWorld + new Vector2i(-2, 0),
                        MoveDirection.Left),
                    "Build failed");

                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left,
                    player.CurrentPosWorld + new Vector2i(-2, 0));

                yield return OpenInventory();
                IntegrationTestsUtils.CraftToggle();
                IntegrationTestsUtils.SelectItemInInventory("CraftItem_Silk");
                yield return CheckWindow("CraftingIngredientsWindow", 5f, true);

                IntegrationTestsUtils.CraftButton();

                Assert.IsTrue(player.Backpack.GetItemCount(ItemId.Loom) == 0,
                    "Wrong number of Loom");
                // Worked check: 200 cobwebs minus 7 for one silk leaves 193.
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.Cobweb) == count - 7,
                    "Wrong number of Cobweb");
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.Silk) == 1,
                    "Wrong number of Silk");

                IntegrationTestsUtils.CloseInventory();
                yield return new WaitForSeconds(1f);
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld(true);
        }

        /// <summary>
        /// Needs two placed objects: a wooden platform and a bottle placed next to it in the same
        /// column. Crafting a healing potion from the potions category spends 1 of 200 mushrooms
        /// and 2 of 200 lesser healing potions, leaving 199 and 198.
        /// </summary>
        [UnityTest]
        public IEnumerator CraftTest_PlacedBottle()
        {
            TestStarted(CraftTest_PlacedBottle);

            yield return CreateWorld(false, true);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var count = 200;

                // Added first so it lands in slot 4; the bottle, added second, is expected in slot
                // 5.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.WoodenPlatform), 1,
                    Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Bottle), 1,
                    Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Mushroom), count,
                    Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.LesserHealingPotion), count,
                    Inventory.OriginOfItem.Generated);

                yield return SelectSlot(4);
                Assert.IsTrue(
                    player.PlayerController.Build(
                        player.CurrentPosWorld + new Vector2i(-3, 0),
                        MoveDirection.Left),
                    "Build failed");

                // The bottle is built at (-3, 1), one tile off in y from the platform at (-3, 0),
                // so both sit in the same column.
                yield return SelectSlot(5);
                Assert.IsTrue(
                    player.PlayerController.Build(
                        player.CurrentPosWorld + new Vector2i(-3, 1),
                        MoveDirection.Left),
                    "Build failed");

                // The walk targets the platform's tile, not the bottle's.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.left,
                    player.CurrentPosWorld + new Vector2i(-3, 0));

                yield return OpenInventory();
                IntegrationTestsUtils.CraftToggle();
                IntegrationTestsUtils.ClickMyToggle(
                    "InventoryWindow/CraftWindow/ADS container/CraftToggles/PotionsToggle");
                IntegrationTestsUtils.SelectItemInInventory("CraftItem_HealingPotion");
                yield return CheckWindow("CraftingIngredientsWindow", 5f, true);

                IntegrationTestsUtils.CraftButton();

                // Both placed items must be gone from the backpack, showing each Build consumed
                // exactly the selected one.
                Assert.IsTrue(player.Backpack.GetItemCount(ItemId.WoodenPlatform) == 0,
                    "Wrong number of WoodenPlatform");
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.Bottle) == 0,
                    "Wrong number of Bottle");
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.Mushroom) == count - 1,
                    "Wrong number of Mushroom");
                // Worked check: 200 lesser healing potions minus 2 leaves 198, next to 199
                // mushrooms from 200 minus 1.
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.LesserHealingPotion) == count - 2,
                    "Wrong number of LesserHealingPotion");
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.HealingPotion) == 1,
                    "Wrong number of HealingPotion");

                IntegrationTestsUtils.CloseInventory();
                yield return new WaitForSeconds(1f);
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld(true);
        }

        /// <summary>
        /// Checks when the craft button is interactable: off before any recipe is chosen, on once a
        /// wooden platform recipe is selected with 10 wood in the backpack, and off again after
        /// switching to the potions category.
        /// </summary>
        [UnityTest]
        public IEnumerator CraftTest_CraftButton()
        {
            TestStarted(CraftTest_CraftButton);

            yield return CreateWorld(false, true);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                // Only wood is seeded and no station is placed, so the platform recipe must be
                // craftable without one.
                player.Backpack.AddItem(ItemSet.GetItem(ItemId.Wood), 10,
                    Inventory.OriginOfItem.Generated);

                yield return OpenInventory();
                IntegrationTestsUtils.CraftToggle();

                // The button is looked up by hierarchy path and read through its
                // UnityEngine.UI.Button component.
                var craftButton = GameObject.Find(
                    "InventoryWindow/CraftWindow/ADS container/CraftButton");

                // With no recipe selected the button must not be clickable.
                Assert.IsFalse(craftButton.GetComponent<UnityEngine.UI.Button>().interactable,
                    "Oops");

                IntegrationTestsUtils.SelectItemInInventory("CraftItem_WoodenPlatform");

                // Looked up again instead of reusing the earlier reference, so each assertion
                // reads whatever object is at that path at that moment.
                craftButton = GameObject.Find(
                    "InventoryWindow/CraftWindow/ADS container/CraftButton");

                Assert.IsTrue(craftButton.GetComponent<UnityEngine.UI.Button>().interactable,
                    "Oops");

                // The ingredients window check runs after the interactable check, so the button
                // state is read before this wait.
                yield return CheckWindow("CraftingIngredientsWindow", 5f, true);

                // Changing category must make the button non-interactable again.
                IntegrationTestsUtils.ClickMyToggle(
                    "InventoryWindow/CraftWindow/ADS container/CraftToggles/PotionsToggle");

                craftButton = GameObject.Find(
                    "InventoryWindow/CraftWindow/ADS container/CraftButton");

                Assert.IsFalse(craftButton.GetComponent<UnityEngine.UI.Button>().interactable,
                    "Oops");

                IntegrationTestsUtils.CloseInventory();
                yield return new WaitForSeconds(1f);
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld(true);
        }

        /// <summary>
        /// With an empty backpack, selecting the workbench recipe must still open the ingredients
        /// window, and switching to the potions category must hide it.
        /// </summary>
        [UnityTest]
        public IEnumerator CraftTest_RecipeWindow()
        {
            TestStarted(CraftTest_RecipeWindow);

            yield return CreateWorld(false, true);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                // No items are seeded, so this also shows the ingredients window opens for a
                // recipe the player cannot afford.
                yield return OpenInventory();
                IntegrationTestsUtils.CraftToggle();

                IntegrationTestsUtils.SelectItemInInventory("CraftItem_Workbench");
                yield return CheckWindow("CraftingIngredientsWindow", 5f, true);

                IntegrationTestsUtils.ClickMyToggle(
                    "InventoryWindow/CraftWindow/ADS container/CraftToggles/PotionsToggle");

                // The one-second wait gives the window time to close before its state is checked.
                yield return new WaitForSeconds(1f);

                // The path is checked for an inactive object, so the window stays in the hierarchy
                // and is only hidden.
                GameObjectIsActive(
                    "InventoryWindow/CraftWindow/ADS container/CraftingIngredientsWindow",
                    false);

                IntegrationTestsUtils.CloseInventory();
                yield return new WaitForSeconds(1f);
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld(true);
        }

        /// <summary>
        /// Drinking a lesser healing potion from slot 4 must apply potion sickness and show
        /// disabled overlays on hotbar slots 4 and 5; while sick, selecting slot 5 must not use a
        /// mushroom, and all of this must still hold after leaving and re-entering the world.
        /// </summary>
        [UnityTest]
        public IEnumerator BuffTest_PotionSickness()
        {
            TestStarted(BuffTest_PotionSickness);

            yield return CreateWorld(false, true);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var count = 50;

                // Added first so it sits in slot 4, the slot whose selection drinks it.
                player.Backpack.AddItem(
                    ItemSet.GetItem(ItemId.LesserHealingPotion),
                    count,
                    Inventory.OriginOfItem.Generated);

                player.Backpack.AddItem(
                    ItemSet.GetItem(ItemId.Mushroom),
                    count,
                    Inventory.OriginOfItem.Generated);

                // Selecting a consumable slot uses one item: 50 potions become 49, as the next
                // assertion checks.
                yield return SelectSlot(4);
                Assert.IsTrue(player.Backpack.GetItemCount(ItemId.LesserHealingPotion) == count - 1,
                    "wrong amount of LesserHealingPotion");

                yield return new WaitForSeconds(1f);
                // The field passed here holds the HUD path of the potion sickness icon.
                GameObjectIsActive(potionSickness, true);
                GameObjectIsActive("PlayerHUD(Clone)/AdvertisingContainer/HotbarViewer/HotbarItem_4/Disabled", true);
                GameObjectIsActive("PlayerHUD(Clone)/AdvertisingContainer/HotbarViewer/HotbarItem_5/Disabled", true);

                // Slot 5 holds the mushrooms; with its disabled overlay shown, selecting it must
                // leave all 50.
                yield return SelectSlot(5);
                Assert.IsTrue(player.Backpack.GetItemCount(ItemId.Mushroom) == count,
                    "wrong amount of Mushroom");

                yield return new WaitForSeconds(1f);

                // Re-entering the world reloads the player, so these checks show the buff and the
                // disabled slots are restored with it.
                yield return ReenterWorld(2);

                GameObjectIsActive(potionSickness, true);
                GameObjectIsActive("PlayerHUD(Clone)/AdvertisingContainer/HotbarViewer/HotbarItem_4/Disabled", true);
                GameObjectIsActive("PlayerHUD(Clone)/AdvertisingContainer/HotbarViewer/HotbarItem_5/Disabled", true);
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld(true);
        }

        /// <summary>
        /// Places lava ten tiles to the right, walks into it and checks the OnFire icon, then
        /// records health and expects it to drop within two seconds; the icon must also be back
        /// after re-entering the world.
        /// </summary>
        [UnityTest]
        public IEnumerator BuffTest_OnFire()
        {
            TestStarted(BuffTest_OnFire);

            yield return CreateWorld(false, true);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var count = 50;

                player.Backpack.AddItem(
                    ItemSet.GetItem(ItemId.LavaBucket),
                    count,
                    Inventory.OriginOfItem.Generated);

                yield return SelectSlot(4);
                // The (10, 1) offset puts the lava one tile up in y from the player's row, ten
                // tiles to the right.
                Assert.IsTrue(
                    player.PlayerController.Build(
                        player.CurrentPosWorld + new Vector2i(10, 1),
                        MoveDirection.Right),
                    "Build Failed");

                // Gives the placed lava a second before the player moves.
                yield return new WaitForSeconds(1f);

                // This overload takes a float rather than a target tile, unlike the walks in the
                // crafting tests.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 2f);

                // The field passed here holds the HUD path of the OnFire icon.
                GameObjectIsActive(onFire, true);

                // Health is captured only after the icon check, so the later comparison measures
                // damage taken during the two-second wait.
                var curHP = player.PlayerStatsController.Health;
                yield return new WaitForSeconds(2);

                Assert.IsTrue(player.PlayerStatsController.Health < curHP, "Wrong HP");

                // The buff must survive the reload, so the icon is checked again with no wait.
                yield return ReenterWorld(2);
                GameObjectIsActive(onFire, true);
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld(true);
        }

        /// <summary>
        /// Sets the player on fire with lava, then places water from slot 5 three tiles off in y
        /// from the player's current tile and expects OnFire to clear within a second.
        /// </summary>
        [UnityTest]
        public IEnumerator BuffTest_OnFireWater()
        {
            TestStarted(BuffTest_OnFireWater);

            yield return CreateWorld(false, true);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var count = 50;

                player.Backpack.AddItem(
                    ItemSet.GetItem(ItemId.LavaBucket),
                    count,
                    Inventory.OriginOfItem.Generated);
                // Added second so it sits in slot 5, selected after the player is already burning.
                player.Backpack.AddItem(
                    ItemSet.GetItem(ItemId.WaterBucket),
                    count,
                    Inventory.OriginOfItem.Generated);

                yield return SelectSlot(4);
                Assert.IsTrue(
                    player.PlayerController.Build(
                        player.CurrentPosWorld + new Vector2i(10, 1),
                        MoveDirection.Right),
                    "Build Failed");

                yield return new WaitForSeconds(1f);

                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 2f);

                GameObjectIsActive(onFire, true);

                yield return SelectSlot(5);

                // The water offset is taken from the player's position after the walk, not from
                // where the test started.
                Assert.IsTrue(
                    player.PlayerController.Build(
                        player.CurrentPosWorld + new Vector2i(0, 3),
                        MoveDirection.Right),
                    "Build Failed");

                yield return new WaitForSeconds(1f);

                // A false check means the icon is inactive, so water must remove the buff rather
                // than wait for it to expire.
                GameObjectIsActive(onFire, false);
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld(true);
        }

        /// <summary>
        /// Drinks an obsidian skin potion before walking into lava; the player must then take no
        /// fire and no damage, a second selection of slot 5 must not use another potion, and the
        /// buff must still be shown after re-entering the world.
        /// </summary>
        [UnityTest]
        public IEnumerator BuffTest_ObsidianPotion()
        {
            TestStarted(BuffTest_ObsidianPotion);

            yield return CreateWorld(false, true);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var count = 50;

                player.Backpack.AddItem(
                    ItemSet.GetItem(ItemId.LavaBucket),
                    count,
                    Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(
                    ItemSet.GetItem(ItemId.ObsidianSkinPotion),
                    count,
                    Inventory.OriginOfItem.Generated);

                yield return SelectSlot(4);
                Assert.IsTrue(
                    player.PlayerController.Build(
                        player.CurrentPosWorld + new Vector2i(10, 1),
                        MoveDirection.Right),
                    "Build Failed");

                yield return new WaitForSeconds(1f);
                // Drinking happens before the walk, so the buff is active when the player reaches
                // the lava.
                yield return SelectSlot(5);

                // One potion used: 50 becomes 49.
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.ObsidianSkinPotion) == count - 1,
                    "Wrong amount of ObsidianSkinPotion");
                GameObjectIsActive(obsidianSkin, true);
                // The potion slot shows the disabled overlay while the buff lasts.
                GameObjectIsActive("PlayerHUD(Clone)/AdvertisingContainer/HotbarViewer/HotbarItem_5/Disabled", true);

                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 2f);

                // GameObject.Find returns only active objects, so null here means the OnFire icon
                // is missing or hidden.
                var find = GameObject.Find(onFire);
                NUnit.Framework.Assert.IsNull(find, "OnFire");

                // Exact equality with MaxHealth means the lava must do no damage at all.
                Assert.IsTrue(player.PlayerStatsController.Health ==
                              player.PlayerStatsController.MaxHealth, "Wrong HP");

                // Selecting the disabled slot again must not drink a second potion, so the count
                // stays at 49.
                yield return SelectSlot(5);
                Assert.IsTrue(
                    player.Backpack.GetItemCount(ItemId.ObsidianSkinPotion) == count - 1,
                    "Wrong amount of ObsidianSkinPotion");

                yield return ReenterWorld(2);
                GameObjectIsActive(obsidianSkin, true);
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld(true);
        }

        /// <summary>
        /// Walks into lava for a shorter time than the other fire tests, checks the OnFire icon,
        /// then drinks an obsidian skin potion and expects the icon gone as soon as the slot
        /// selection finishes.
        /// </summary>
        [UnityTest]
        public IEnumerator BuffTest_ObsidianPotionRemovesOnFire()
        {
            TestStarted(BuffTest_ObsidianPotionRemovesOnFire);

            yield return CreateWorld(false, true);

            var player = Main.Instance.World.Players.FirstOrDefault();

            if (player != null)
            {
                var count = 50;

                player.Backpack.AddItem(
                    ItemSet.GetItem(ItemId.LavaBucket),
                    count,
                    Inventory.OriginOfItem.Generated);
                player.Backpack.AddItem(
                    ItemSet.GetItem(ItemId.ObsidianSkinPotion),
                    count,
                    Inventory.OriginOfItem.Generated);

                yield return SelectSlot(4);
                Assert.IsTrue(
                    player.PlayerController.Build(
                        player.CurrentPosWorld + new Vector2i(10, 1),
                        MoveDirection.Right),
                    "Build Failed");

                yield return new WaitForSeconds(1f);

                // The float here is 1f, half of what the other fire tests pass, yet the player
                // must still catch fire.
                yield return IntegrationTestsUtils.PlayerMove(player, Vector2.right, 1f);

                GameObjectIsActive(onFire, true);
                yield return SelectSlot(5);
                // There is no wait between drinking and this check, so the potion must clear
                // OnFire within the SelectSlot coroutine itself.
                GameObjectIsActive(onFire, false);
            }

            yield return new WaitForSeconds(1f);

            yield return ExitWorld(true);
        }
    }
}
