/*
 * Hotbar of six slots that mirror backpack slots 0 to 5. Init takes six pooled viewers, binds each
 * to a backpack item, subscribes to the backpack's add, remove, swap and update events, and
 * appends an inventory button. Those events refresh the affected slot and re-raise SlotSelected
 * when the selected slot's item changes. They also recompute the ammo counts shown on bows and
 * snow cannons, and the toggle state of consumables whose buff is already active. Toggle changes
 * come in through OnSelected and go to SelectSlot, which remembers the previous slot for
 * SelectPreviousSlot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;
using UnityEngine;
using UnityEngine.UI;

namespace WELDAZO.Terraria.Client.GUI
{
    public class HotbarViewer : MonoBehaviour
    {
        [SerializeField]
        private Button _inventoryButtonPrefab;
        [SerializeField]
        private Transform _toggleParent;
        [SerializeField]
        private ToggleGroup _toggleGroup;

        /// <summary>
        /// Index i holds the viewer for backpack item i, provided the pool returned a viewer for
        /// every slot; SelectSlot, GetSlot and the backpack handlers all index by this.
        /// </summary>
        private List<SelectedItemViewer> _hotbarViewers;
        /// <summary>
        /// Updated only when SelectSlot moves to a different slot, so it always differs from the
        /// slot that was current when it was set.
        /// </summary>
        private int _previousSelectedSlot;

        private bool _showCount;
        private IBackpack _backpack;
        private IEffectManager _effectManager;

        public int SelectedSlot { get; protected set; }

        public bool IsOpen => gameObject.activeSelf;

        public event Action<Item, bool> SlotSelected;
        public event Action InventoryButtonClicked;
        public event Action<Item, float> HoldFinished;

        /// <summary>
        /// Every event starts with an empty handler, so it can be invoked without a null check even
        /// when no listener is attached.
        /// </summary>
        public HotbarViewer()
        {
            _hotbarViewers = new List<SelectedItemViewer>();
            _showCount = true;
            SlotSelected = (a, b) => { };
            InventoryButtonClicked = () => { };
            HoldFinished = (a, b) => { };
        }

        public void Init(IBackpack backpack, IEffectManager effectManager)
        {
            _backpack = backpack;
            _effectManager = effectManager;

            _backpack.ItemAdded += OnItemAdded;
            _backpack.ItemRemoved += OnItemRemoved;
            _backpack.ItemsSwaped += OnItemSwaped;
            _backpack.ItemUpdated += OnItemUpdated;

            for (int i = 0; i < 6; i++)
            {
                var hotbarViewer = ServiceLocator.Main.Instance.PoolManager.GetSelectedItemViewer();

                if (hotbarViewer != null)
                {
                    hotbarViewer.gameObject.transform.SetParent(_toggleParent, false);
                    hotbarViewer.Toggle.group = _toggleGroup;

                    hotbarViewer.Selected += OnSelected;
                    hotbarViewer.SlotId = i;
                    hotbarViewer.SetBackground(Terraria.Client.GUI.SlotType.Hotbar);
                    hotbarViewer.Init(_backpack.Items[i]);
                    hotbarViewer.ShowCount();
                    hotbarViewer.EnableFrame();

                    _hotbarViewers.Add(hotbarViewer);

                    // The first slot is toggled on to match SelectedSlot, whose default is 0.
                    if (i == 0)
                    {
                        hotbarViewer.Toggle.isOn = true;
                    }
                }
            }

            // The button is instantiated and then reparented with worldPositionStays false, so it
            // lays out under the same parent as the slots, after them.
            var inventoryButton = Instantiate(_inventoryButtonPrefab, transform.position, Quaternion.identity);

            if (inventoryButton != null)
            {
                inventoryButton.gameObject.transform.SetParent(_toggleParent, false);
                inventoryButton.onClick.AddListener(() => InventoryButtonClicked());
            }

            // Ammo counts are set once here because no backpack event has fired yet.
            UpdateAmmo();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// A consumable whose BuffId matches an active effect gets toggle state false; empty slots
        /// and every other item get true. Example: a potion with BuffId 7 while effect 7 is running
        /// is set to false until that effect ends.
        /// </summary>
        public void UpdateEffects()
        {
            foreach (var viewer in _hotbarViewers)
            {
                if (viewer.Item != null)
                {
                    if (viewer.Item.Properties.ConsumableProperties.ConsumableType != ConsumableType.None &&
                        _effectManager.Effects.Exists(e => e.Properties.BuffId == viewer.Item.Properties.ConsumableProperties.BuffId))
                    {
                        viewer.SetToggleState(false);
                    }
                    else
                    {
                        viewer.SetToggleState(true);
                    }
                }
                else
                {
                    viewer.SetToggleState(true);
                }
            }
        }

        /// <summary>
        /// SlotSelected is raised with false here. OnSelected raises it again with true for
        /// toggle-driven changes, so a tap produces both events.
        /// </summary>
        public void SelectSlot(int slot)
        {
            if (slot != SelectedSlot)
            {
                _previousSelectedSlot = SelectedSlot;
            }

            SelectedSlot = slot;
            _hotbarViewers[slot].Toggle.isOn = true;
            SlotSelected(_hotbarViewers[slot].Item, false);
        }

        public void SelectPreviousSlot()
        {
            // Nothing happens when the stored previous slot falls outside the guard's range or is
            // already the current slot.
            if (_previousSelectedSlot < 0 || _previousSelectedSlot > _hotbarViewers.Count)
            {
                return;
            }

            if (SelectedSlot != _previousSelectedSlot)
            {
                SelectSlot(_previousSelectedSlot);
            }
        }

        /// <summary>
        /// Returns the first slot holding an item with this ItemId, or null when no slot holds one.
        /// </summary>
        public SelectedItemViewer GetSlot(ItemId itemId)
        {
            return _hotbarViewers.FirstOrDefault(v => v.Item != null && v.Item.ItemId == itemId);
        }

        public SelectedItemViewer GetSlot(int slot)
        {
            if (slot < 0 || slot >= _hotbarViewers.Count)
            {
                return null;
            }

            return _hotbarViewers[slot];
        }

        /// <summary>
        /// There is no range check; this relies on SelectedSlot pointing at an existing viewer.
        /// </summary>
        public Item SelectedItem()
        {
            return _hotbarViewers[SelectedSlot].Item;
        }

        private void OnItemAdded(Item item, OriginOfItem origin)
        {
            // Only backpack indices inside the hotbar touch a viewer. For example, BackpackId 3
            // reinitialises slot 3, while BackpackId 10 only refreshes effects and ammo.
            if (item.BackpackId < _hotbarViewers.Count)
            {
                _hotbarViewers[item.BackpackId].Init(item);

                if (SelectedSlot == item.BackpackId)
                {
                    SlotSelected(item, false);
                }
            }

            UpdateEffects();

            // Ammo counts are refreshed when the item is a projectile or a bow, since either one
            // changes what the bow and cannon slots display.
            if (item.Properties.Projectile.ProjectileType != ProjectileType.None ||
                item.Properties.Weapon.WeaponType == WeaponType.Bow)
            {
                UpdateAmmo();
            }
        }

        private void OnItemRemoved(Item item)
        {
            if (item.BackpackId < _hotbarViewers.Count)
            {
                _hotbarViewers[item.BackpackId].ClearViewer();

                if (SelectedSlot == item.BackpackId)
                {
                    // Raised with null so that listeners drop the item that was held in the
                    // selected slot.
                    SlotSelected(null, false);
                }
            }

            UpdateEffects();

            if (item.Properties.Projectile.ProjectileType != ProjectileType.None ||
                item.Properties.Weapon.WeaponType == WeaponType.Bow)
            {
                UpdateAmmo();
            }
        }

        private void OnItemSwaped(Item item1, Item item2)
        {
            // Only item1 is checked for ammo relevance; effects are refreshed on every swap.
            if (item1.Properties.Projectile.ProjectileType != ProjectileType.None ||
                item1.Properties.Weapon.WeaponType == WeaponType.Bow)
            {
                UpdateAmmo();
            }

            UpdateEffects();
        }

        private void OnItemUpdated(Item item, OriginOfItem origin)
        {
            if (item.Properties.Projectile.ProjectileType != ProjectileType.None ||
                 item.Properties.Weapon.WeaponType == WeaponType.Bow)
            {
                UpdateAmmo();
            }
        }

        private void OnSelected(SelectedItemViewer viewer, bool selected)
        {
            if (selected)
            {
                // The viewer's list index is its slot number.
                var id = _hotbarViewers.IndexOf(viewer);
                SelectSlot(id);
            }

            // Raised on every toggle change, including deselection, after any SelectSlot call.
            SlotSelected(viewer.Item, true);
        }

        private void OnHoldFinished(SelectedItemViewer viwer, float holdTime)
        {
            HoldFinished(viwer.Item, holdTime);
        }

        /// <summary>
        /// Each bow slot shows the total arrows across every backpack slot, and each snow cannon
        /// slot shows the total snowballs. Example: arrow stacks of 30 and 15 make a bow show 45.
        /// Other items keep the count set by their viewer.
        /// </summary>
        private void UpdateAmmo()
        {
            foreach (var viewer in _hotbarViewers)
            {
                if (viewer.Item != null)
                {
                    if (viewer.Item.Properties.Weapon.WeaponType == WeaponType.Bow)
                    {
                        var count = _backpack.Items.Where(ammo => ammo != null && ammo.Properties.Projectile.ProjectileType == ProjectileType.Arrow).Sum(ammo => ammo.StackCount);
                        viewer.SetCount(count);
                    }
                    else if (viewer.Item.Properties.Weapon.WeaponType == WeaponType.SnowCannon)
                    {
                        var count = _backpack.Items.Where(ammo => ammo != null && ammo.Properties.Projectile.ProjectileType == ProjectileType.Snowball).Sum(ammo => ammo.StackCount);
                        viewer.SetCount(count);
                    }
                }
            }
        }
    }
}
