/*
 * Runs the shop tab: it lists the stock of the current NPC, shows the player's golden coin total
 * and the selected item's price, and buys one item at a time. Buying adds one copy of the item to
 * the backpack and removes golden coins equal to its buy price. The buy button is visible only
 * while the selected item is affordable.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
	public class ShopWindow : BaseWindow
	{
		[SerializeField] private ShopViewer _shopViewer;
		[SerializeField] private Button _buyButton;
		[SerializeField] private Text _descriptionText;
		[SerializeField] private Text _playerCoinsText;
		[SerializeField] private Text _priceText;
		[SerializeField] private Text _updateShopText;

		private IPlayer _player;

		private SelectedItemViewer _selectedViewer;

		protected override void Awake()
		{
			base.Awake();

			// Shop stock is sorted once, when the window wakes.
			ShopSorter.Sort();
			_shopViewer.ItemSelected += OnItemSelected;
			_buyButton.onClick.AddListener(OnBuyClicked);
		}

		public void Show(IPlayer player, EntityId npc)
		{
			_player = player;

			_updateShopText.gameObject.SetActive(true);

			base.Show();

			// Only the guide and the potion seller have stock; any other NPC id throws. The
			// guide's stock is labeled as rotating, so the update label is shown for it and hidden
			// for the potion seller.
			switch (npc)
			{
				case EntityId.Guide:
					_shopViewer.Show(ShopSorter.GetRotationItems());
					break;
				case EntityId.PotionSeller:
					_shopViewer.Show(ShopSorter.GetPotions());
					_updateShopText.gameObject.SetActive(false);
					break;
				default:
					throw new System.InvalidOperationException("unknown entity");
			}

			UpdateText();
			UpdateButtons();
		}

		public override void Hide()
		{
			_shopViewer.Hide();
			_selectedViewer = null;
			base.Hide();
		}

		private void OnBuyClicked()
		{
			// The purchase goes ahead only if the backpack has room for at least one copy; coins
			// are removed after the item is added.
			if (Helper.CanSwapCount(_selectedViewer.Item, _player.Backpack) >= 1)
			{
				_player.Backpack.AddItem(_selectedViewer.Item, 1, OriginOfItem.Shop, -1);
				_player.Backpack.RemoveItem(Items.ItemSet.GetItemClone(ItemId.GoldenCoin, 1), _selectedViewer.Item.BuyPrice, false);
				UpdateText();
				UpdateButtons();
			}
			else
			{
				GameUI.Instance.ShowAlert(null, Main.Instance.LocalizationController.GetDescription(UIText.NoFreeSpace), InfoView.FromBackpack);
			}
		}

		private void OnItemSelected(SelectedItemViewer itemViewer, bool selected)
		{
			if (selected)
			{
				_selectedViewer = itemViewer;
			}
			else if (_selectedViewer == itemViewer)
			{
				_selectedViewer = null;
			}

			UpdateText();
			UpdateButtons();
		}

		private void UpdateButtons()
		{
			// Visible only when the backpack holds at least BuyPrice golden coins.
			_buyButton.gameObject.SetActive(_selectedViewer != null && _selectedViewer.Item != null &&
				!(_player.Backpack.GetItemCount(ItemId.GoldenCoin) < _selectedViewer.Item.BuyPrice));
		}

		private void UpdateText()
		{
			// The "*" in the localized text is replaced with a line break plus the SI-formatted
			// coin count.
			_playerCoinsText.text = Main.Instance.LocalizationController.GetDescription(UIText.CoinsAmount)
				.Replace("*", string.Format("\r\n{0}", Utils.ToReadableSIUnit(_player.Backpack.GetItemCount(ItemId.GoldenCoin))));

			if (_selectedViewer != null && _selectedViewer.Item != null)
			{
				_descriptionText.text = _selectedViewer.Item.GetDescription(true, true);

				_priceText.text = Main.Instance.LocalizationController.GetDescription(UIText.BuyPrice)
					.Replace("*", string.Format("\r\n{0}", Utils.ToReadableSIUnit(_selectedViewer.Item.BuyPrice)));
			}
			else
			{
				_descriptionText.text = string.Empty;
				_priceText.text = string.Empty;
			}
		}
	}
}
