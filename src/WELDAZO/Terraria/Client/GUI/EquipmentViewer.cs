/*
 * Shows the player's worn gear as three armor slot viewers and five accessory slot viewers. These
 * are taken from the pool on the first Show and returned on Hide. Equip and Disarm send an item to
 * a slot by its armor type or accessory type. Every armor change calls UpdateSlots to redraw the
 * character preview's helmet, chestplate and boots images. Selecting any slot re-raises Selected
 * and shows the item's description as an alert.
 */
namespace WELDAZO.Terraria.Client.GUI
{
    using global::Terraria.Entities.Equipment;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using WELDAZO.Terraria.Entities.Equipment;
    using WELDAZO.Terraria.Items;
    using static WELDAZO.Terraria.ServiceLocator.Main;
    using UnityEngine;
    using UnityEngine.UI;
    using global::Utilities;

    public class EquipmentViewer : BaseWindow
    {
        public event Action<SelectedItemViewer, bool> Selected = delegate { };

        [SerializeField]
        private Transform _armorParent;

        [SerializeField]
        private Transform _accessoryParent;

        [SerializeField]
        private Sprite _hairSprite;

        [SerializeField]
        private Image _helmetImage;

        [SerializeField]
        private Image _chestplateImage;

        [SerializeField]
        private Image _bootsImage;

        [SerializeField]
        private ToggleGroup _toggleGroup;

        /// <summary>
        /// GetArmorSlot and UpdateSlots treat index 0 as the helmet, 1 as the chestplate and 2 as
        /// the greaves. Both need InitializeSlots to have filled this list first.
        /// </summary>
        private List<SelectedItemViewer> _armorViewers = new List<SelectedItemViewer>();
        private List<SelectedItemViewer> _accessoriesViewers = new List<SelectedItemViewer>();

        private readonly int _armorSlotsCount = 3;
        private readonly int _accessoriesSlotsCount = 5;

        /// <summary>
        /// Stops repeated Show calls from taking more viewers from the pool; Hide resets it.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Armor is placed by its armor type, not by its position in the array, and items with no
        /// matching slot are skipped. Accessories are placed by index, so AccessoryItems must have
        /// at most five entries.
        /// </summary>
        public void Show(IArmor armor, IAccessory accessory)
        {
            Show();

            InitializeSlots();

            for (var i = 0; i < armor.ArmorItems.Length; i++)
            {
                if (armor.ArmorItems[i] != null)
                {
                    var itemViewer = GetArmorSlot(armor.ArmorItems[i].Properties.Armor.ArmorType);
                    if(itemViewer != null)
                    {
                        itemViewer.Init(armor.ArmorItems[i], false);
                    }
                }
            }

            UpdateSlots();

            for(var i = 0; i < accessory.AccessoryItems.Length; i++)
            {
                this._accessoriesViewers[i].Init(accessory.AccessoryItems[i], false);
            }
        }

        public override void Hide()
        {
            // Each viewer is disposed and returned to the pool. The lists are cleared and
            // _initialized is reset, so the next Show takes new viewers.
            base.Hide();

            foreach (var viewer in this._armorViewers)
            {
                viewer.Dispose();
                Instance.PoolManager.Put(viewer);
            }
            this._armorViewers.Clear();
            foreach (var viewer in this._accessoriesViewers)
            {
                viewer.Dispose();
                Instance.PoolManager.Put(viewer);
            }
            this._accessoriesViewers.Clear();

            this._initialized = false;
        }

        /// <summary>
        /// Null is ignored, and armor type is checked first, so an item that has both an armor type
        /// and an accessory type is treated as armor.
        /// </summary>
        public void Equip(Item item)
        {
            if (item == null)
            {
                return;
            }

            if (item.Properties.Armor.ArmorType != global::Terraria.Enums.ArmorType.None)
            {
                EquipArmor(item);
            }
            else if(item.Properties.Accessory.AccessoryType != global::Terraria.Enums.AccessoryType.None)
            {
                EquipAccessory(item);
            }
        }

        public void Disarm(Item item)
        {
            if (item == null)
            {
                return;
            }

            if (item.Properties.Armor.ArmorType != global::Terraria.Enums.ArmorType.None)
            {
                DisarmArmor(item);
            }
            else if (item.Properties.Accessory.AccessoryType != global::Terraria.Enums.AccessoryType.None)
            {
                DisarmAccessory(item);
            }
        }

        private void InitializeSlots()
        {
            if (this._initialized)
            {
                return;
            }

            for (var i = 0; i < this._armorSlotsCount; i++)
            {
                var itemViewer = Instance.PoolManager.GetSelectedItemViewer();
                // All eight slots share one toggle group, so selecting one slot deselects the
                // others.
                itemViewer.Toggle.group = this._toggleGroup;
                itemViewer.Init(null, false);
                itemViewer.SetBackground(SlotType.Equipment);
                itemViewer.EnableFrame(true);

                itemViewer.Selected += OnSelected;

                this._armorViewers.Add(itemViewer);

                itemViewer.transform.SetParent(this._armorParent, false);
            }

            for (var i = 0; i < this._accessoriesSlotsCount; i++)
            {
                var itemViewer = Instance.PoolManager.GetSelectedItemViewer();
                itemViewer.Toggle.group = this._toggleGroup;
                itemViewer.Init(null, false);
                itemViewer.SetBackground(SlotType.Equipment);
                itemViewer.EnableFrame(true);
                itemViewer.Selected += OnSelected;

                this._accessoriesViewers.Add(itemViewer);

                itemViewer.transform.SetParent(this._accessoryParent, false);
            }

            this._initialized = true;
        }

        /// <summary>
        /// The event is forwarded on both select and deselect; the description alert appears only
        /// when a filled slot is selected.
        /// </summary>
        private void OnSelected(SelectedItemViewer viewer, bool selected)
        {
            Selected(viewer, selected);

            if (selected)
            {
                if(viewer.Item != null)
                {
                    GameUI.Instance.ShowAlert(null, viewer.Item.GetDescription(true, true), global::Terraria.Enums.InfoView.FromBackpack);
                }
            }
        }

        private void EquipArmor(Item item)
        {
            var itemViewer = GetArmorSlot(item.Properties.Armor.ArmorType);

            if (itemViewer != null)
            {
                itemViewer.Init(item, false);
            }

            UpdateSlots();
        }

        /// <summary>
        /// Fills the first empty accessory slot; when all five are full, the item is not shown.
        /// </summary>
        private void EquipAccessory(Item item)
        {
            var itemViewer = this._accessoriesViewers.FirstOrDefault(v => v.Item == null);
            if (itemViewer != null)
            {
                itemViewer.Init(item, false);
            }
        }

        private void DisarmArmor(Item item)
        {
            var itemViewer = GetArmorSlot(item.Properties.Armor.ArmorType);

            if (itemViewer != null)
            {
                itemViewer.ClearViewer();
            }

            UpdateSlots();
        }

        /// <summary>
        /// Matches by ItemId, so it clears the first slot holding an item with the same id, which
        /// may not be the same instance.
        /// </summary>
        private void DisarmAccessory(Item item)
        {
            var itemViewer = this._accessoriesViewers.FirstOrDefault(v => v.Item != null && v.Item.ItemId == item.ItemId);
            if (itemViewer != null)
            {
                itemViewer.ClearViewer();
            }
        }

        /// <summary>
        /// Types other than helmet, chestplate and greaves yield null, which every caller checks
        /// for.
        /// </summary>
        private SelectedItemViewer GetArmorSlot(global::Terraria.Enums.ArmorType type)
        {
            switch (type)
            {
                case global::Terraria.Enums.ArmorType.Helmet:
                    return this._armorViewers[0];
                case global::Terraria.Enums.ArmorType.Chestplate:
                    return this._armorViewers[1];
                case global::Terraria.Enums.ArmorType.Greaves:
                    return this._armorViewers[2];
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// An empty helmet slot shows the hair sprite instead of hiding the image, while an empty
        /// chestplate or boots slot hides its image.
        /// </summary>
        private void UpdateSlots()
        {
            if(this._armorViewers[0].Item != null)
            {
                this._helmetImage.sprite = Instance.ResourceManager.GetArmorSprite(this._armorViewers[0].Item.ItemId);
            }
            else
            {
                this._helmetImage.sprite = this._hairSprite;
            }

            if (this._armorViewers[1].Item != null)
            {
                this._chestplateImage.sprite = Instance.ResourceManager.GetArmorSprite(this._armorViewers[1].Item.ItemId);
                this._chestplateImage.enabled = true;
            }
            else
            {
                this._chestplateImage.enabled = false;
            }

            if (this._armorViewers[2].Item != null)
            {
                this._bootsImage.sprite = Instance.ResourceManager.GetArmorSprite(this._armorViewers[2].Item.ItemId);
                this._bootsImage.enabled = true;
            }
            else
            {
                this._bootsImage.enabled = false;
            }
        }
    }
}
