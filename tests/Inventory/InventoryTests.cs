/*
 * End-to-end inventory tests in a loaded world. Each test starts from an emptied backpack, gives
 * items directly, then crafts, equips, trashes, swaps or splits through the session's UI helpers.
 * It checks both the backpack model and the on-screen viewers. Crafting tests place stations
 * beside the player and compare item counts. Equipment tests compare PlayerStatsController.Defence
 * with the value read at their start. SetUp clears only the backpack, so tests that leave armour
 * on call DisarmAll at the end.
 */
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine.UI;
using WELDAZO.Terraria.Client.GUI;

namespace Terraria.Tests.Inventory
{
    public class InventoryTests : WorldFixture
    {
        /// <summary>
        /// Runs before every test so leftover items from an earlier test never change counts;
        /// equipped armour is not touched here.
        /// </summary>
        [SetUp]
        public void Empty()
        {
            Session.EmptyBackpack();
        }

        [Test]
        public void WorkbenchCraftsWoodenHelmetFromTwentyWood()
        {
            // Workbench built three tiles to the left; its count is later 0, so placing it uses up
            // the item.
            Session.PlaceStation(ItemId.Workbench, -3, MoveDirection.Left);
            Session.Give(ItemId.Wood, 10);

            // With only 10 wood the helmet recipe is refused: the craft button is inactive and
            // nothing is taken.
            Session.OpenCraft("_armorToggle");
            Session.Craft(ItemId.WoodenHelmet);
            Assert.IsFalse(Session.Active<CraftWindow>("_craftButton"));
            Assert.AreEqual(10, Session.Count(ItemId.Wood));
            Assert.AreEqual(0, Session.Count(ItemId.WoodenHelmet));

            // Brings wood to 200; one craft then leaves 180, so the helmet costs 20 wood.
            Session.Give(ItemId.Wood, 190);
            Session.OpenCraft("_armorToggle");
            Session.Craft(ItemId.WoodenHelmet);

            Assert.AreEqual(0, Session.Count(ItemId.Workbench));
            Assert.AreEqual(180, Session.Count(ItemId.Wood));
            Assert.AreEqual(1, Session.Count(ItemId.WoodenHelmet));
        }

        [Test]
        public void FurnaceSmeltsCopperBarOnlyOncePlaced()
        {
            // Without a furnace no bar can be made from the ore. After one is placed three tiles
            // to the right, the same recipe uses all 3 ore for one bar.
            Session.Give(ItemId.CopperOre, 3);
            Session.OpenCraft();
            Session.Craft(ItemId.CopperBar);
            Assert.IsFalse(Session.Active<CraftWindow>("_craftButton"));
            Assert.AreEqual(0, Session.Count(ItemId.CopperBar));

            Session.CloseInventory();
            Session.PlaceStation(ItemId.Furnace, 3, MoveDirection.Right);
            Session.OpenCraft();
            Session.Craft(ItemId.CopperBar);

            Assert.AreEqual(0, Session.Count(ItemId.CopperOre));
            Assert.AreEqual(1, Session.Count(ItemId.CopperBar));
        }

        [Test]
        public void CraftTakesWoodFromSeveralStacks()
        {
            // Slots 10 and 11 hold 4 and 8 wood, 12 in all. 2 left after the campfire means 10
            // were taken, more than either stack holds, so both stacks were drawn on.
            Session.Give(ItemId.Wood, 4, 10);
            Session.Give(ItemId.Wood, 8, 11);
            Session.Give(ItemId.Torch, 5);

            Session.OpenCraft();
            Session.Craft(ItemId.Campfire);

            Assert.AreEqual(2, Session.Count(ItemId.Wood));
            Assert.AreEqual(0, Session.Count(ItemId.Torch));
            Assert.AreEqual(1, Session.Count(ItemId.Campfire));
        }

        [Test]
        public void EquippingHelmetRaisesDefenceAndDisarmingLowersIt()
        {
            // Baseline read before equipping, so the test checks only the change the helmet makes.
            float defence = Player.PlayerStatsController.Defence;
            Session.Give(ItemId.WoodenHelmet, 1);
            Session.OpenInventory();
            Session.Equip(ItemId.WoodenHelmet);

            // One wooden helmet adds 1 defence and leaves the backpack once equipped.
            Assert.AreEqual(defence + 1, Player.PlayerStatsController.Defence);
            Assert.AreEqual(0, Session.Count(ItemId.WoodenHelmet));

            Session.Disarm(ItemId.WoodenHelmet);

            Assert.AreEqual(defence, Player.PlayerStatsController.Defence);
            Assert.AreEqual(1, Session.Count(ItemId.WoodenHelmet));
            // Armour index 0 is where the helmet sits, as the full-backpack test also reads.
            Assert.IsNull(Player.Armor.ArmorItems[0]);
        }

        [Test]
        public void FullWoodenSetAddsSetBonusUntilAPieceIsDisarmed()
        {
            float defence = Player.PlayerStatsController.Defence;
            ItemId[] set = { ItemId.WoodenHelmet, ItemId.WoodenChestplate, ItemId.WoodenBoots };
            Session.OpenInventory();
            foreach (ItemId piece in set)
            {
                Session.Give(piece, 1);
                Session.Equip(piece);
            }

            // Three pieces add 1 each plus 1 more for the full set. Removing the boots drops the
            // gain to +2, losing both the boots' point and the set bonus.
            Assert.AreEqual(defence + 3 + 1, Player.PlayerStatsController.Defence);

            Session.Disarm(ItemId.WoodenBoots);

            Assert.AreEqual(defence + 2, Player.PlayerStatsController.Defence);
            // Takes off the helmet and chestplate still worn, since the SetUp clean-up does not
            // reach armour.
            DisarmAll();
        }

        [Test]
        public void DisarmingIntoAFullBackpackKeepsTheHelmetOn()
        {
            Session.Give(ItemId.WoodenHelmet, 1);
            Session.OpenInventory();
            Session.Equip(ItemId.WoodenHelmet);
            // One sword per backpack slot fills the backpack, so the helmet has nowhere to go.
            for (int i = 0; i < Player.Backpack.Size; i++)
            {
                Session.Give(ItemId.WoodenSword, 1);
            }

            Session.Disarm(ItemId.WoodenHelmet);

            // Disarm is refused: the helmet stays in armour index 0 and no helmet appears in the
            // backpack.
            Assert.AreEqual(ItemId.WoodenHelmet, Player.Armor.ArmorItems[0].ItemId);
            Assert.AreEqual(0, Session.Count(ItemId.WoodenHelmet));
            // Empties the swords first, then removes the helmet, so the next test starts with
            // neither.
            Session.EmptyBackpack();
            DisarmAll();
        }

        [Test]
        public void RingEquipsAsAccessoryAndDisarmsBack()
        {
            float defence = Player.PlayerStatsController.Defence;
            Session.Give(ItemId.DefenceRingCommon, 1);
            Session.OpenInventory();
            Session.Equip(ItemId.DefenceRingCommon);

            Assert.AreEqual(defence + 1, Player.PlayerStatsController.Defence);
            // A ring goes into accessory index 0 and gives the same +1 defence as a helmet.
            Assert.AreEqual(ItemId.DefenceRingCommon, Player.Accessory.AccessoryItems[0].ItemId);

            Session.Disarm(ItemId.DefenceRingCommon);

            Assert.AreEqual(defence, Player.PlayerStatsController.Defence);
            Assert.AreEqual(1, Session.Count(ItemId.DefenceRingCommon));
        }

        [Test]
        public void TrashTakesTheSelectedStackAndGivesItBackOnSecondTap()
        {
            // Stone put directly in slot 3 so the test can select that exact viewer.
            Session.Give(ItemId.Stone, 5, 3);
            Session.OpenInventory();
            Session.TapSlot(Session.BackpackSlot(3));

            // The first tap moves the selected stack of 5 into the trash; the second tap gives the
            // whole stack back.
            Session.Tap<BackpackWindow>("_trashButton");
            Assert.AreEqual(0, Session.Count(ItemId.Stone));

            Session.Tap<BackpackWindow>("_trashButton");
            Assert.AreEqual(5, Session.Count(ItemId.Stone));
        }

        [Test]
        public void SelectingHotbarSlotFourTakesItsItemInHand()
        {
            // Seven torches at backpack index 4. Selecting hotbar slot 4 puts them in hand, tying
            // that hotbar index to backpack index 4.
            Session.Give(ItemId.Torch, 7, 4);

            Session.SelectHotbarSlot(4);

            Assert.AreEqual(ItemId.Torch, Player.ItemInHand.ItemId);
            Assert.AreEqual(4, Player.PlayerHud.HotbarViewer.SelectedSlot);
        }

        [Test]
        public void SwapToggleExchangesTwoBackpackSlots()
        {
            Session.Give(ItemId.Stone, 5, 7);
            Session.Give(ItemId.Fat, 2, 9);
            Session.OpenInventory();

            // Swap mode is turned on between the two slot taps: slot 7 is selected first, and the
            // tap on slot 9 then exchanges the two.
            Session.TapSlot(Session.BackpackSlot(7));
            Session.TapToggle(GameSession.Find<BackpackWindow>(), "_swapToggle");
            Session.TapSlot(Session.BackpackSlot(9));

            Assert.AreEqual(ItemId.Fat, Player.Backpack.Items[7].ItemId);
            Assert.AreEqual(ItemId.Stone, Player.Backpack.Items[9].ItemId);
            // The viewers are checked too, so the swap must show on screen and not only in
            // Player.Backpack.
            Assert.AreEqual(ItemId.Fat, Session.BackpackSlot(7).Item.ItemId);
            Assert.AreEqual(ItemId.Stone, Session.BackpackSlot(9).Item.ItemId);
        }

        [Test]
        public void SplitMovesOneItemAtATimeToAFreeSlot()
        {
            Session.Give(ItemId.Dirt, 100, 0);
            Session.OpenInventory();
            Session.TapSlot(Session.BackpackSlot(0));

            // Each split tap moves one item: 100 becomes 99, then 98. The two moved items stack in
            // slot 1.
            Session.Tap<BackpackWindow>("_splitButton");
            Session.Tap<BackpackWindow>("_splitButton");

            Assert.AreEqual(98, Player.Backpack.Items[0].StackCount);
            Assert.AreEqual(2, Player.Backpack.Items[1].StackCount);
            Assert.AreEqual("98", CountText(Session.BackpackSlot(0)));
            Assert.AreEqual("2", CountText(Session.BackpackSlot(1)));
        }

        /// <summary>
        /// Removes every worn armour piece through Player.Armor without the UI; ToList copies the
        /// non-null pieces before any are removed.
        /// </summary>
        private void DisarmAll()
        {
            foreach (var piece in Player.Armor.ArmorItems.Where(i => i != null).ToList())
            {
                Player.Armor.Disarm(piece);
            }
        }

        private static string CountText(SelectedItemViewer viewer)
        {
            // Reads the viewer's child Text named _countText; Single throws unless exactly one
            // exists.
            return viewer.GetComponentsInChildren<Text>().Single(t => t.name == "_countText").text;
        }
    }
}
