/*
 * Shows the player's equipped armor and accessories, lets the selected piece be taken off, and
 * displays attack, defence and speed totals. Show subscribes to the player's armor and accessory
 * equip events and to the disarm button, and Hide unsubscribes them, so each Show should be paired
 * with a Hide. Selection events from the equipment viewer decide whether the disarm button is
 * visible. Equip events move items in the viewer and refresh the stats.
 */
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
	public class EquipmentWindow : BaseWindow
	{
		[SerializeField] private EquipmentViewer _equipmentViewer;
		[SerializeField] private Button _disarmButton;
		[SerializeField] private Text _attackText;
		[SerializeField] private Text _defenceText;
		[SerializeField] private Text _speedText;

		/// <summary>
		/// Player passed to the last Show; cleared on Hide.
		/// </summary>
		private Entities.IPlayer _player;

		/// <summary>
		/// Viewer whose toggle was last selected, or null; the disarm button and Hide use it.
		/// </summary>
		private SelectedItemViewer _selectedViewer;

		protected override void Awake()
		{
			base.Awake();

			// Subscribed once for the window's lifetime, unlike the player events that are bound
			// per Show.
			_equipmentViewer.Selected += OnItemSelected;
		}

		public void Show(Entities.IPlayer player)
		{
			_player = player;

			player.Armor.ArmorEquiped      += OnArmorEquiped;
			player.Accessory.AccessoryEquiped += OnAccessoryEquiped;
			_disarmButton.onClick.AddListener(OnDisarmClicked);

			_equipmentViewer.Show(player.Armor, player.Accessory);
			UpdateButtons();
			UpdateStats();
			base.Show();
		}

		public override void Hide()
		{
			base.Hide();

			_disarmButton.onClick.RemoveListener(OnDisarmClicked);

			// Guards a Hide that runs before any Show, when there is no player to unsubscribe
			// from.
			if (_player != null)
			{
				_player.Armor.ArmorEquiped      -= OnArmorEquiped;
				_player.Accessory.AccessoryEquiped -= OnAccessoryEquiped;
			}

			if (_selectedViewer != null)
			{
				// Turns the selected slot's toggle off so it does not stay highlighted when the
				// window reopens.
				_selectedViewer.Toggle.isOn = false;
			}

			_player = null;
		}

		private void OnItemSelected(SelectedItemViewer itemViewer, bool selected)
		{
			// With no current selection, the viewer is stored even for a deselect event;
			// UpdateButtons still hides the button because it also checks Toggle.isOn.
			if (_selectedViewer == null)
			{
				_selectedViewer = itemViewer;
			}
			else if (selected)
			{
				_selectedViewer = itemViewer;
			}
			else
			{
				_selectedViewer = null;
			}

			UpdateButtons();
		}

		private void UpdateButtons()
		{
			_disarmButton.gameObject.SetActive(_selectedViewer != null && _selectedViewer.Item != null && _selectedViewer.Toggle.isOn);
		}

		private void OnDisarmClicked()
		{
			if (_selectedViewer == null || _selectedViewer.Item == null)
			{
				return;
			}

			// Backpack room for the item must be nonzero before anything is removed, so an unequip
			// never drops the item for lack of space.
			int addedCount = Helper.CanSwapCount(_selectedViewer.Item, _player.Backpack);

			if (addedCount == 0)
			{
				GameUI.Instance.ShowAlert(null, Main.Instance.LocalizationController.GetDescription(UIText.NoFreeSpace), InfoView.FromBackpack);
				return;
			}
			// An item counts as armor first; only items with no armor type are treated as
			// accessories.
			if (_selectedViewer.Item.Properties.Armor.ArmorType != ArmorType.None)
			{
				_player.Armor.Disarm(_selectedViewer.Item);
			}
			else if (_selectedViewer.Item.Properties.Accessory.AccessoryType != AccessoryType.None)
			{
				_player.Accessory.Disarm(_selectedViewer.Item);
			}

			UpdateButtons();
		}

		private void OnArmorEquiped(Items.Item old, Items.Item current, bool fromSave)
		{
			_equipmentViewer.Disarm(old);
			_equipmentViewer.Equip(current);
			UpdateStats();
		}

		private void OnAccessoryEquiped(Items.Item old, Items.Item current, bool fromSave)
		{
			_equipmentViewer.Disarm(old);
			_equipmentViewer.Equip(current);
			UpdateStats();
		}

		private void UpdateStats()
		{
			// With nothing in hand, attack shows 0 and the attack bonus is not added; otherwise it
			// is the held item's damage plus the bonus.
			_attackText.text = (_player.ItemInHand == null ? 0 : _player.ItemInHand.Properties.Damage + _player.EffectManager.AttackBonus).ToString();
			_defenceText.text = (_player.PlayerData.Defense + _player.EffectManager.DefenceBonus).ToString();
			_speedText.text = (_player.MovementBaseData.WalkSpeed + _player.EffectManager.MoveSpeedBonus).ToString();
		}
	}
}
