/*
 * Holds the tabbed inventory panel: backpack, craft, chest, equipment and shop windows, each with
 * its own toggle. Only one sub-window is open at a time, tracked in _currentOpenWindow, which
 * every tab handler hides before showing its own window. When shown, it looks for the nearest
 * chest and nearest NPC around the player and uses them to decide which tabs appear, which NPC
 * icon is shown and which tab opens first. Init must run before Show, because every lookup uses
 * the player. State-change events from the sub-windows are re-raised as SubWindowStateTriggered.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Entities.Tiles;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
	public class InventoryGroupWindow : BaseWindow
	{
		public event Action<BaseWindow> SubWindowStateTriggered = delegate { };
		public InventoryGridController GridController
		{
			get
			{
				return _inventoryGridController;
			}
		}
		public CraftWindow CraftWindow
		{
			get
			{
				return _craftWindow;
			}
		}

		[SerializeField] private Toggle _backpackToggle;
		[SerializeField] private Toggle _craftToggle;
		[SerializeField] private Toggle _equipmentToggle;
		[SerializeField] private Toggle _chestToggle;
		[SerializeField] private Toggle _shopToggle;

		[SerializeField] private BackpackWindow _backpackWindow;
		[SerializeField] private CraftWindow _craftWindow;
		[SerializeField] private ChestWindow _chestWindow;
		[SerializeField] private EquipmentWindow _equipmentWindow;
		[SerializeField] private ShopWindow _shopWindow;

		[SerializeField] private Image _guideIcon;
		[SerializeField] private Sprite _guideSprite;
		[SerializeField] private Sprite _potionSellerSprite;
		[SerializeField] private InventoryGridController _inventoryGridController;

		private IPlayer _player;

		/// <summary>
		/// Sub-window that is currently shown; Hide calls Hide on it without a null check.
		/// </summary>
		private BaseWindow _currentOpenWindow;

		/// <summary>
		/// Chest found near the player or passed to ShowChest; the backpack and chest windows both
		/// receive it.
		/// </summary>
		private Chest _nearbyChest;

		protected override void Awake()
		{
			base.Awake();

			// The handlers ignore the toggle's new value; each handler's IsOpen check turns
			// repeated calls into no-ops.
			_backpackToggle.onValueChanged.AddListener(v => OnBackpackClicked());
			_craftToggle.onValueChanged.AddListener(v => OnCraftClicked());
			_chestToggle.onValueChanged.AddListener(v => OnChestClicked());
			_equipmentToggle.onValueChanged.AddListener(v => OnEquipmentClicked());
			_shopToggle.onValueChanged.AddListener(v => OnShopClicked());

			_backpackWindow.StateTriggered += OnWindowStateTriggered;
			_craftWindow.StateTriggered += OnWindowStateTriggered;
			// The craft window's ingredients viewer reports state changes through the same event
			// as the windows.
			_craftWindow.IngridientsViewer.StateTriggered += OnWindowStateTriggered;
			_chestWindow.StateTriggered += OnWindowStateTriggered;
			_equipmentWindow.StateTriggered += OnWindowStateTriggered;
			_shopWindow.StateTriggered += OnWindowStateTriggered;
		}

		private void OnDestroy()
		{
			_backpackToggle.onValueChanged.RemoveAllListeners();
			_craftToggle.onValueChanged.RemoveAllListeners();
			_chestToggle.onValueChanged.RemoveAllListeners();
			_equipmentToggle.onValueChanged.RemoveAllListeners();
			_shopToggle.onValueChanged.RemoveAllListeners();

			_backpackWindow.StateTriggered -= OnWindowStateTriggered;
			_craftWindow.StateTriggered -= OnWindowStateTriggered;
			_craftWindow.IngridientsViewer.StateTriggered -= OnWindowStateTriggered;
			_chestWindow.StateTriggered -= OnWindowStateTriggered;
			_equipmentWindow.StateTriggered -= OnWindowStateTriggered;
			_shopWindow.StateTriggered -= OnWindowStateTriggered;
		}

		private void OnWindowStateTriggered(BaseWindow window)
		{
			SubWindowStateTriggered(window);
		}

		public void Init(IPlayer player)
		{
			_player = player;
		}

		public override void Show()
		{
			_nearbyChest = GetNearbyChest();
			// The chest tab is offered only when a chest lies within the scan area of
			// GetNearbyChest.
			_chestToggle.gameObject.SetActive(_nearbyChest != null);

			var npcs = Main.Instance.World.GetNearbyEntities(_player.OccupiedChunk, new List<EntityBehavior>() { EntityBehavior.NPC });
			ILivingCreature npc = null;

			if (npcs != null && npcs.Count > 0)
			{
				// Sorting by descending distance and then taking Last yields the NPC closest to
				// the player.
				npc = npcs.OrderByDescending(g => Vector2i.Distance(g.CurrentPosWorld, _player.CurrentPosWorld)).Last();

				// An NPC id already stored on GameUI wins over the closest NPC; Hide resets it to
				// None.
				if (GameUI.Instance.NpcEntityId != EntityId.None)
				{
					npcEntityId = GameUI.Instance.NpcEntityId;
				}
				else
				{
					npcEntityId = npc.EntityId;
				}

				// Only the potion seller and the guide change the icon; other ids leave the
				// previous sprite.
				switch (npcEntityId)
				{
					case EntityId.PotionSeller:
						_guideIcon.sprite = _potionSellerSprite;
						break;
					case EntityId.Guide:
						_guideIcon.sprite = _guideSprite;
						break;
				}
			}

			// The shop tab needs an NPC less than 10 units away; with no NPC in range it stays
			// hidden.
			_shopToggle.gameObject.SetActive(npc != null && Vector2i.Distance(_player.CurrentPosWorld, npc.CurrentPosWorld) < 10);

			base.Show();

			// Scrolling is turned off in tutorial worlds.
			_inventoryGridController.EnableScroll(!Main.Instance.World.WorldData.IsTutorial);

			// A nearby chest opens the chest tab first; otherwise the backpack tab opens. The
			// handler runs before the toggle is set, so the toggle's listener then finds the
			// window open and does nothing.
			if (_nearbyChest != null)
			{
				OnChestClicked();
				_chestToggle.isOn = true;
			}
			else
			{
				OnBackpackClicked();
				_backpackToggle.isOn = true;
			}
		}

		public void ShowChest(Chest chest)
		{
			// The given chest is used as is, without the nearby scan, and the chest tab is always
			// shown.
			_nearbyChest = chest;
			_chestToggle.gameObject.SetActive(true);

			var npcs = Main.Instance.World.GetNearbyEntities(_player.OccupiedChunk, new List<EntityBehavior>() { EntityBehavior.NPC });
			ILivingCreature npc = null;

			if (npcs != null && npcs.Count > 0)
			{
				npc = npcs.OrderByDescending(g => Vector2i.Distance(g.CurrentPosWorld, _player.CurrentPosWorld)).Last();

				if (GameUI.Instance.NpcEntityId != EntityId.None)
				{
					npcEntityId = GameUI.Instance.NpcEntityId;
				}
				else
				{
					npcEntityId = npc.EntityId;
				}

				switch (npcEntityId)
				{
					case EntityId.PotionSeller:
						_guideIcon.sprite = _potionSellerSprite;
						break;
					case EntityId.Guide:
						_guideIcon.sprite = _guideSprite;
						break;
				}
			}

			_shopToggle.gameObject.SetActive(npc != null && Vector2i.Distance(_player.CurrentPosWorld, npc.CurrentPosWorld) < 10);

			base.Show();			
			OnChestClicked();
			_chestToggle.isOn = true;
		}

		public void OpenShop()
		{
			// Show sets npcEntityId before the shop tab opens, so the shop receives the NPC found
			// there.
			Show();
			_shopToggle.isOn = true;
			OnShopClicked();
		}

		public override void Hide()
		{
			base.Hide();

			// Toggles go back to the default layout, backpack on, so the next Show starts from a
			// known state.
			_backpackToggle.isOn = true;
			_craftToggle.isOn = false;
			_chestToggle.isOn = false;
			_equipmentToggle.isOn = false;
			_shopToggle.isOn = false;

			_nearbyChest = null;
			_currentOpenWindow.Hide();
			GameUI.Instance.NpcEntityId = EntityId.None;
		}

		private void OnBackpackClicked()
		{
			if (!_backpackWindow.IsOpen)
			{
				if (_currentOpenWindow != null)
				{
					_currentOpenWindow.Hide();
				}
				_backpackWindow.Show(_player, _nearbyChest);
				_currentOpenWindow = _backpackWindow;
			}
		}

		private void OnCraftClicked()
		{
			if (!_craftWindow.IsOpen)
			{
				if (_currentOpenWindow != null)
				{
					_currentOpenWindow.Hide();
				}
				_craftWindow.Show(_player);
				_currentOpenWindow = _craftWindow;
			}
		}

		private void OnChestClicked()
		{
			if (!_chestWindow.IsOpen)
			{
				if (_currentOpenWindow != null)
				{
					_currentOpenWindow.Hide();
				}
				_chestWindow.Show(_player, _nearbyChest);
				_currentOpenWindow = _chestWindow;
			}
		}

		private void OnEquipmentClicked()
		{
			if (!_equipmentWindow.IsOpen)
			{
				if (_currentOpenWindow != null)
				{
					_currentOpenWindow.Hide();
				}
				_equipmentWindow.Show(_player);
				_currentOpenWindow = _equipmentWindow;
			}
		}

		/// <summary>
		/// Id of the NPC whose shop opens; set by Show and ShowChest and read by OnShopClicked.
		/// </summary>
		private EntityId npcEntityId;

		private void OnShopClicked()
		{
			if (!_shopWindow.IsOpen)
			{
				if (_currentOpenWindow != null)
				{
					_currentOpenWindow.Hide();
				}
				_shopWindow.Show(_player, npcEntityId);
				_currentOpenWindow = _shopWindow;
			}
		}

		private Chest GetNearbyChest()
		{
			List<Chest> nearbyChests = new List<Chest>();

			// Scans 7 columns by 3 rows, 21 tiles centered on the player.
			for (int x = -3; x <= 3; x++)
			{
				for (int y = -1; y <= 1; y++)
				{
					ITileEntity entity = Main.Instance.TileEntityManager.ChestManager.GetEntity(new Vector2i(_player.CurrentPosWorld.x + x, _player.CurrentPosWorld.y + y));
					if (entity != null)
					{
						nearbyChests.Add(entity as Chest);
					}
				}
			}

			if (nearbyChests.Count == 0)
			{
				return null;
			}

			// Several chests in range are sorted by distance; the closest is returned.
			nearbyChests = nearbyChests.OrderBy(c => Vector2i.Distance(_player.CurrentPosWorld, c.WorldPos)).ToList();

			return nearbyChests[0];
		}
	}
}
