/*
 * Shows a backpack's items in a grid of 36 pregenerated slots and keeps the grid in step with the
 * backpack. Show subscribes to the backpack's ItemAdded and ItemRemoved events, and Hide
 * unsubscribes from them. The first six slots are styled as hotbar slots. Selecting a filled slot
 * shows that item's description as an alert. Drag callbacks are passed to the dragged viewer, and
 * the slot under the pointer is highlighted.
 */
using System.Linq;
using Terraria.Enums;
using WELDAZO.Terraria.Entities.Inventory;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Item = WELDAZO.Terraria.Items.Item;

namespace WELDAZO.Terraria.Client.GUI
{
    public class BackpackViewer : BaseBackpackViewer
    {
        [SerializeField]
        private Text _textAlert;

        /// <summary>
        /// Set by Show and kept after Hide so that Hide can unsubscribe from the same backpack. If
        /// Hide runs before any Show, this is null and the unsubscribe step is skipped.
        /// </summary>
        private IBackpack _backpack;

        /// <summary>
        /// The slot last highlighted during a drag. Comparing against it means a slot is
        /// highlighted once when the pointer reaches it, not on every drag event.
        /// </summary>
        private SelectedItemViewer _hoveredSelectedItemViewer;

        protected override int ViewersCount => 36;
        protected override bool IsViewerFilled => false;
        protected override bool PregenerateViewers => true;
        protected override bool ShowCountOnViewers => true;
        protected override SlotType SlotType => SlotType.Backpack;

        public virtual void Show(IBackpack backpack)
        {
            EnableScroll = true;
            _backpack = backpack;
            _backpack.ItemAdded += OnItemAdded;
            _backpack.ItemRemoved += OnItemRemoved;

            GridController.gameObject.SetActive(true);
            // ShowHotbarSlots runs after base.Show has filled the grid, because ElementAt needs at
            // least six viewers in GridController.ItemsViewers.
            base.Show(backpack.Items);
            ShowHotbarSlots();
        }

        public override void Hide()
        {
            GridController.gameObject.SetActive(false);

            base.Hide();

            if (_backpack != null)
            {
                _backpack.ItemAdded -= OnItemAdded;
                _backpack.ItemRemoved -= OnItemRemoved;
            }
        }

        /// <summary>
        /// Six is the hotbar size, and these are the same backpack indices 0 to 5 that HotbarViewer
        /// binds its slots to.
        /// </summary>
        protected virtual void ShowHotbarSlots()
        {
            for (int i = 0; i < 6; i++)
            {
                GridController.ItemsViewers.ElementAt(i).EnableFrame();
                GridController.ItemsViewers.ElementAt(i).SetBackground(SlotType.HotbarInBackpack);
            }
        }

        protected override SelectedItemViewer AddItem(Item item)
        {
            var viewer = base.AddItem(item);

            return viewer;
        }

        protected override void RaiseOnSelectedEvent(SelectedItemViewer viewer, bool selected)
        {
            base.RaiseOnSelectedEvent(viewer, selected);

            // Only selecting a filled slot raises the alert; deselecting or selecting an empty
            // slot shows nothing.
            if (selected && viewer.Item != null)
            {
                GameUI.Instance.ShowAlert(null, viewer.Item.GetDescription(true, true), InfoView.FromBackpack);
            }
        }

        protected override void OnDragStarted(SelectedItemViewer viewer, PointerEventData eventData)
        {
            base.OnDragStarted(viewer, eventData);

            viewer.StartDrag();
        }

        protected override void OnDraged(SelectedItemViewer viewer, PointerEventData eventData)
        {
            base.OnDraged(viewer, eventData);

            viewer.ProcessDrag();

            if (viewer.Item != null)
            {
                // eventData.hovered lists the GameObjects under the pointer, and the first one
                // that has a SelectedItemViewer component is taken as the drop target.
                var hoveredUi = eventData.hovered.FirstOrDefault(g => g.GetComponent<SelectedItemViewer>());
                var betterView = hoveredUi?.GetComponent<SelectedItemViewer>();
                if (betterView != null && betterView != _hoveredSelectedItemViewer)
                {
                    _hoveredSelectedItemViewer = betterView;
                    _hoveredSelectedItemViewer.Toggle.Highlight(true);
                }
            }
        }

        protected override void OnDragFinished(SelectedItemViewer viewer, PointerEventData eventData)
        {
            base.OnDragFinished(viewer, eventData);

            viewer.FinishDrag();
        }

        /// <summary>
        /// The item's origin is ignored; every added item just gets a viewer in the grid.
        /// </summary>
        private void OnItemAdded(Item item, OriginOfItem origin)
        {
            AddItem(item);
        }

        private void OnItemRemoved(Item item)
        {
            RemoveItem(item);
        }
    }
}
