using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine.UI;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Items;

namespace Terraria.Tests.Inventory
{
    public class InventoryTests
    {
        private GameSession _session;

        [OneTimeSetUp]
        public void EnterWorld()
        {
            _session = GameSession.StartMenu();
            _session.EnterNewWorld();
            _session.StepUntil(() => _session.Count(ItemId.WoodenSword) == 1, "starting kit added");
        }

        [OneTimeTearDown]
        public void Leave()
        {
            _session.Dispose();
        }

        [SetUp]
        public void Empty()
        {
            _session.EmptyBackpack();
        }

        [TearDown]
        public void NoExceptions()
        {
            string[] exceptions = _session.Exceptions.ToArray();
            _session.Exceptions.Clear();
            Assert.IsEmpty(exceptions);
        }

        [Test]
        public void WorkbenchCraftsWoodenHelmetFromTwentyWood()
        {
            _session.PlaceStation(ItemId.Workbench, -3, MoveDirection.Left);
            _session.Give(ItemId.Wood, 10);

            _session.OpenCraft("_armorToggle");
            _session.Craft(ItemId.WoodenHelmet);
            Assert.IsFalse(_session.Active<CraftWindow>("_craftButton"));
            Assert.AreEqual(10, _session.Count(ItemId.Wood));
            Assert.AreEqual(0, _session.Count(ItemId.WoodenHelmet));

            _session.Give(ItemId.Wood, 190);
            _session.OpenCraft("_armorToggle");
            _session.Craft(ItemId.WoodenHelmet);

            Assert.AreEqual(0, _session.Count(ItemId.Workbench));
            Assert.AreEqual(180, _session.Count(ItemId.Wood));
            Assert.AreEqual(1, _session.Count(ItemId.WoodenHelmet));
        }

        [Test]
        public void FurnaceSmeltsCopperBarOnlyOncePlaced()
        {
            _session.Give(ItemId.CopperOre, 3);
            _session.OpenCraft();
            _session.Craft(ItemId.CopperBar);
            Assert.IsFalse(_session.Active<CraftWindow>("_craftButton"));
            Assert.AreEqual(0, _session.Count(ItemId.CopperBar));

            _session.CloseInventory();
            _session.PlaceStation(ItemId.Furnace, 3, MoveDirection.Right);
            _session.OpenCraft();
            _session.Craft(ItemId.CopperBar);

            Assert.AreEqual(0, _session.Count(ItemId.CopperOre));
            Assert.AreEqual(1, _session.Count(ItemId.CopperBar));
        }

        [Test]
        public void CraftTakesWoodFromSeveralStacks()
        {
            _session.Give(ItemId.Wood, 4, 10);
            _session.Give(ItemId.Wood, 8, 11);
            _session.Give(ItemId.Torch, 5);

            _session.OpenCraft();
            _session.Craft(ItemId.Campfire);

            Assert.AreEqual(2, _session.Count(ItemId.Wood));
            Assert.AreEqual(0, _session.Count(ItemId.Torch));
            Assert.AreEqual(1, _session.Count(ItemId.Campfire));
        }

        [Test]
        public void EquippingHelmetRaisesDefenceAndDisarmingLowersIt()
        {
            float defence = _session.Player.PlayerStatsController.Defence;
            _session.Give(ItemId.WoodenHelmet, 1);
            _session.OpenInventory();
            _session.TapSlot(_session.Shown<BackpackViewer>(ItemId.WoodenHelmet));
            _session.Tap<BackpackWindow>("_equipButton");

            Assert.AreEqual(defence + 1, _session.Player.PlayerStatsController.Defence);
            Assert.AreEqual(0, _session.Count(ItemId.WoodenHelmet));

            _session.TapToggle(_session.Inventory, "_equipmentToggle");
            _session.TapSlot(_session.Shown<EquipmentWindow>(ItemId.WoodenHelmet));
            _session.Tap<EquipmentWindow>("_disarmButton");

            Assert.AreEqual(defence, _session.Player.PlayerStatsController.Defence);
            Assert.AreEqual(1, _session.Count(ItemId.WoodenHelmet));
            Assert.IsNull(_session.Player.Armor.ArmorItems[0]);
        }

        [Test]
        public void FullWoodenSetAddsSetBonusUntilAPieceIsDisarmed()
        {
            float defence = _session.Player.PlayerStatsController.Defence;
            ItemId[] set = { ItemId.WoodenHelmet, ItemId.WoodenChestplate, ItemId.WoodenBoots };
            _session.OpenInventory();
            foreach (ItemId piece in set)
            {
                _session.Give(piece, 1);
                _session.TapSlot(_session.Shown<BackpackViewer>(piece));
                _session.Tap<BackpackWindow>("_equipButton");
            }

            Assert.AreEqual(defence + 3 + 1, _session.Player.PlayerStatsController.Defence);

            _session.TapToggle(_session.Inventory, "_equipmentToggle");
            _session.TapSlot(_session.Shown<EquipmentWindow>(ItemId.WoodenBoots));
            _session.Tap<EquipmentWindow>("_disarmButton");

            Assert.AreEqual(defence + 2, _session.Player.PlayerStatsController.Defence);
            DisarmAll();
        }

        [Test]
        public void DisarmingIntoAFullBackpackKeepsTheHelmetOn()
        {
            _session.Give(ItemId.WoodenHelmet, 1);
            _session.OpenInventory();
            _session.TapSlot(_session.Shown<BackpackViewer>(ItemId.WoodenHelmet));
            _session.Tap<BackpackWindow>("_equipButton");
            for (int i = 0; i < _session.Player.Backpack.Size; i++)
            {
                _session.Give(ItemId.WoodenSword, 1);
            }

            _session.TapToggle(_session.Inventory, "_equipmentToggle");
            _session.TapSlot(_session.Shown<EquipmentWindow>(ItemId.WoodenHelmet));
            _session.Tap<EquipmentWindow>("_disarmButton");

            Assert.AreEqual(ItemId.WoodenHelmet, _session.Player.Armor.ArmorItems[0].ItemId);
            Assert.AreEqual(0, _session.Count(ItemId.WoodenHelmet));
            _session.EmptyBackpack();
            DisarmAll();
        }

        [Test]
        public void RingEquipsAsAccessoryAndDisarmsBack()
        {
            float defence = _session.Player.PlayerStatsController.Defence;
            _session.Give(ItemId.DefenceRingCommon, 1);
            _session.OpenInventory();
            _session.TapSlot(_session.Shown<BackpackViewer>(ItemId.DefenceRingCommon));
            _session.Tap<BackpackWindow>("_equipButton");

            Assert.AreEqual(defence + 1, _session.Player.PlayerStatsController.Defence);
            Assert.AreEqual(ItemId.DefenceRingCommon, _session.Player.Accessory.AccessoryItems[0].ItemId);

            _session.TapToggle(_session.Inventory, "_equipmentToggle");
            _session.TapSlot(_session.Shown<EquipmentWindow>(ItemId.DefenceRingCommon));
            _session.Tap<EquipmentWindow>("_disarmButton");

            Assert.AreEqual(defence, _session.Player.PlayerStatsController.Defence);
            Assert.AreEqual(1, _session.Count(ItemId.DefenceRingCommon));
        }

        [Test]
        public void SellingAsksForConfirmationThenPaysCoins()
        {
            _session.Give(ItemId.Wood, 10);
            _session.OpenInventory();
            _session.TapSlot(_session.Shown<BackpackViewer>(ItemId.Wood));

            _session.Tap<BackpackWindow>("_sellButton");
            _session.Tap<ConfirmWindow>("_noButton");
            Assert.AreEqual(10, _session.Count(ItemId.Wood));

            _session.Tap<BackpackWindow>("_sellButton");
            _session.Tap<ConfirmWindow>("_yesButton");

            Assert.AreEqual(0, _session.Count(ItemId.Wood));
            Assert.AreEqual(ItemSet.GetItem(ItemId.Wood).SellPrice * 10, _session.Count(ItemId.GoldenCoin));
            Assert.IsFalse(_session.Active<BackpackWindow>("_sellButton"));
        }

        [Test]
        public void TrashTakesTheSelectedStackAndGivesItBackOnSecondTap()
        {
            _session.Give(ItemId.Stone, 5, 3);
            _session.OpenInventory();
            _session.TapSlot(_session.BackpackSlot(3));

            _session.Tap<BackpackWindow>("_trashButton");
            Assert.AreEqual(0, _session.Count(ItemId.Stone));

            _session.Tap<BackpackWindow>("_trashButton");
            Assert.AreEqual(5, _session.Count(ItemId.Stone));
        }

        [Test]
        public void SelectingHotbarSlotFourTakesItsItemInHand()
        {
            _session.Give(ItemId.Torch, 7, 4);

            _session.SelectHotbarSlot(4);

            Assert.AreEqual(ItemId.Torch, _session.Player.ItemInHand.ItemId);
            Assert.AreEqual(4, _session.Player.PlayerHud.HotbarViewer.SelectedSlot);
        }

        [Test]
        public void SwapToggleExchangesTwoBackpackSlots()
        {
            _session.Give(ItemId.Stone, 5, 7);
            _session.Give(ItemId.Fat, 2, 9);
            _session.OpenInventory();

            _session.TapSlot(_session.BackpackSlot(7));
            _session.TapToggle(GameSession.Find<BackpackWindow>(), "_swapToggle");
            _session.TapSlot(_session.BackpackSlot(9));

            Assert.AreEqual(ItemId.Fat, _session.Player.Backpack.Items[7].ItemId);
            Assert.AreEqual(ItemId.Stone, _session.Player.Backpack.Items[9].ItemId);
            Assert.AreEqual(ItemId.Fat, _session.BackpackSlot(7).Item.ItemId);
            Assert.AreEqual(ItemId.Stone, _session.BackpackSlot(9).Item.ItemId);
        }

        [Test]
        public void SplitMovesOneItemAtATimeToAFreeSlot()
        {
            _session.Give(ItemId.Dirt, 100, 0);
            _session.OpenInventory();
            _session.TapSlot(_session.BackpackSlot(0));

            _session.Tap<BackpackWindow>("_splitButton");
            _session.Tap<BackpackWindow>("_splitButton");

            Assert.AreEqual(98, _session.Player.Backpack.Items[0].StackCount);
            Assert.AreEqual(2, _session.Player.Backpack.Items[1].StackCount);
            Assert.AreEqual("98", CountText(_session.BackpackSlot(0)));
            Assert.AreEqual("2", CountText(_session.BackpackSlot(1)));
        }

        private void DisarmAll()
        {
            foreach (var piece in _session.Player.Armor.ArmorItems.Where(i => i != null).ToList())
            {
                _session.Player.Armor.Disarm(piece);
            }
        }

        private static string CountText(SelectedItemViewer viewer)
        {
            return viewer.GetComponentsInChildren<Text>().Single(t => t.name == "_countText").text;
        }
    }
}
