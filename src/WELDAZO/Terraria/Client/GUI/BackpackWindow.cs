/*
 * Backpack window that offers equip, deposit-to-chest and sell actions on the selected slot. Show
 * stores the player's backpack and the nearby chest, which may be null, and then UpdateButtons
 * shows only the actions that apply to the selected item. Selling is a two-step flow: the sell
 * button opens a confirm window with the total price, and its Yes handler replaces the stack with
 * golden coins worth SellPrice times StackCount.
 */
using System;
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Entities.Tiles;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Items;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
    public class BackpackWindow : BaseBackpackWindow
    {
        [SerializeField]
        private Button _equipButton;
        [SerializeField]
        private Button _depositButton;
        [SerializeField]
        private Button _sellButton;
        [SerializeField]
        private ConfirmWindow _confirmWindow;

        /// <summary>
        /// Null when no chest is near, which keeps the deposit button hidden and makes
        /// OnDepositClicked do nothing.
        /// </summary>
        private Chest _nearbyChest;

        protected override void Awake()
        {
            base.Awake();

            _depositButton.onClick.AddListener(OnDepositClicked);
            _equipButton.onClick.AddListener(OnEquipClicked);
            _sellButton.onClick.AddListener(OnSellClicked);
            _confirmWindow.YesClicked += OnConfirmYesClicked;
        }

        /// <summary>
        /// _nearbyChest is assigned before UpdateButtons so that the deposit button's visibility
        /// reflects the chest passed in on this call.
        /// </summary>
        public void Show(IPlayer player, Chest nearbyChest)
        {
            Backpack = player.Backpack;
            Show(player);
            _backpackViewer.Show(player.Backpack);
            _nearbyChest = nearbyChest;

            UpdateButtons();
        }

        /// <summary>
        /// Every button needs a filled selected slot. Equip also needs an armor or accessory type
        /// other than None, deposit needs a chest, and sell needs a SellPrice above zero.
        /// </summary>
        protected override void UpdateButtons()
        {
            base.UpdateButtons();

            _equipButton.gameObject.SetActive(
                SelectedViewer != null && 
                SelectedViewer.Item != null && 
                (SelectedViewer.Item.Properties.Armor.ArmorType != ArmorType.None || 
                SelectedViewer.Item.Properties.Accessory.AccessoryType != AccessoryType.None));

            _depositButton.gameObject.SetActive(SelectedViewer != null &&
                SelectedViewer.Item != null && 
                _nearbyChest != null);

            _sellButton.gameObject.SetActive(SelectedViewer != null && 
                SelectedViewer.Item != null &&
                SelectedViewer.Item.SellPrice > 0);
        }

        private void OnDepositClicked()
        {
            if (_nearbyChest != null)
            {
                // CanSwapCount gives how many units of the item the chest can take. Example: a
                // stack of 50 with room for 30 takes the else branch, so 30 go to the chest and
                // the item's StackCount is set to the remainder of 20. With room for 0 nothing
                // moves, but the selection is still cleared.
                var canSwapCount = Helper.CanSwapCount(SelectedViewer.Item, _nearbyChest);
                if (canSwapCount >= SelectedViewer.Item.StackCount)
                {
                    _nearbyChest.AddItem(SelectedViewer.Item, SelectedViewer.Item.StackCount, OriginOfItem.Backpack, -1);
                    Backpack.RemoveItem(SelectedViewer.Item, SelectedViewer.Item.StackCount, true);
                }
                else if (canSwapCount > 0)
                {
                    // The remainder is computed before the move, so it uses the original stack
                    // count.
                    var remainder = SelectedViewer.Item.StackCount - canSwapCount;
                    _nearbyChest.AddItem(SelectedViewer.Item, canSwapCount, OriginOfItem.Backpack, -1);
                    Backpack.RemoveItem(SelectedViewer.Item, canSwapCount, true);
                    SelectedViewer.Item.StackCount = remainder;
                }

                Deselect();
                UpdateButtons();
            }
        }

        private void OnEquipClicked()
        {
            // Armor is checked first, so an item with both an armor type and an accessory type is
            // equipped as armor.
            if (SelectedViewer.Item.Properties.Armor.ArmorType != ArmorType.None)
            {
                Player.Armor.EquipArmor(SelectedViewer.Item, false);
            }
            else if (SelectedViewer.Item.Properties.Accessory.AccessoryType != AccessoryType.None)
            {
                Player.Accessory.EquipAccessory(SelectedViewer.Item, false);
            }

            Deselect();
            UpdateButtons();
        }

        private void OnSellClicked()
        {
            // The "*" in the localized text is replaced by the total price, formatted with
            // ToReadableSIUnit. Example: SellPrice 5 with a stack of 20 gives 100.
            _confirmWindow.Show(Main.Instance.LocalizationController.GetDescription(global::Terraria.Enums.UIText.ConfirmSellWindow)
                .Replace("*", $"{Utils.ToReadableSIUnit(SelectedViewer.Item.SellPrice * SelectedViewer.Item.StackCount)}"));
        }

        private void OnConfirmYesClicked()
        {
            // The coin amount is read from the selected item before it is removed. Example: price
            // 5 times 20 units gives one golden coin stack of 100, which is added with
            // OriginOfItem.Unknown.
            var coins = ItemSet.GetItemClone(ItemId.GoldenCoin, SelectedViewer.Item.SellPrice * SelectedViewer.Item.StackCount);

            Backpack.RemoveItem(SelectedViewer.Item, SelectedViewer.Item.StackCount, true);
            Backpack.AddItem(coins, coins.StackCount, OriginOfItem.Unknown, -1);

            UpdateButtons();
        }
    }
}
