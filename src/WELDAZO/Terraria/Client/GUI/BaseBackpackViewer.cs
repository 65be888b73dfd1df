/*
 * Displays a list of items as a grid of slot viewers supplied by the grid controller, and passes
 * the viewers' selection and drag events on to its own listeners. Show empties the existing slots,
 * builds a fixed number of blank slots when the subclass asks for it, then places each item in the
 * slot matching its backpack id or in the first free one. Subclasses tune the grid through the
 * virtual properties: slot count, pregeneration, count display, background type and item cloning.
 * AddViewer hooks each new viewer's events, and RemoveViewer unhooks them before the grid drops
 * the viewer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
    public class BaseBackpackViewer : BaseWindow
    {
        /// <summary>
        /// Each event starts with an empty handler, so the raise methods below can invoke it
        /// without a null check even when nobody has subscribed.
        /// </summary>
        public event Action<SelectedItemViewer, bool> ItemSelected = (a, b) => { };

        public event Action<SelectedItemViewer, PointerEventData> DragStarted = (a, b) => { };

        public event Action<SelectedItemViewer, PointerEventData> Draged = (a, b) => { };

        public event Action<SelectedItemViewer, PointerEventData> DragFinished = (a, b) => { };

        [SerializeField] protected InventoryGridController GridController;
        [SerializeField] protected ToggleGroup _toggleGroup;
        [SerializeField] protected ScrollRect _scrollRect;

        /// <summary>
        /// Reads as false when no scroll rect is assigned, and setting it then does nothing.
        /// </summary>
        public bool EnableScroll
        {
            get { return _scrollRect != null ? _scrollRect.enabled : false; }
            protected set
            {
                if (_scrollRect != null)
                {
                    _scrollRect.enabled = value;
                    // Resets the grid content to its anchored origin, so a grid that was scrolled
                    // does not stay offset after scrolling is switched on or off.
                    GridController.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                }
            }
        }

        protected virtual bool IsViewerFilled { get { return false; } }
        protected virtual bool PregenerateViewers { get { return false; } }
        protected virtual bool ShowCountOnViewers { get { return false; } }
        /// <summary>
        /// Only used when PregenerateViewers is true; it sets how many blank slots GenerateViewers
        /// creates.
        /// </summary>
        protected virtual int ViewersCount { get { return 16; } }
        protected virtual SlotType SlotType { get { return SlotType.Default; } }
        protected virtual bool NeedToCloneItem { get { return false; } }

        public virtual void Show(IReadOnlyList<Item> items)
        {
            base.Show();

            ClearViewers();

            // Slots are built only if the grid has none, so showing the window again reuses the
            // slots built the first time.
            if (PregenerateViewers && GridController.ItemsViewers.Count == 0)
                GenerateViewers();

            foreach (var item in items)
                AddItem(item);
        }

        public override void Hide()
        {
            GridController.Selected -= RaiseOnSelectedEvent;
            ClearViewers();
            RemoveViewers();
            base.Hide();
        }

        protected void GenerateViewers()
        {
            // Each new slot gets the current slot count as its id, so the ids run 0, 1, 2 and so
            // on up to ViewersCount minus one.
            for (int i = 0; i < ViewersCount; i++)
                AddViewer(GridController.ItemsViewers.Count);
        }

        protected virtual void ClearViewers()
        {
            foreach (var iv in GridController.ItemsViewers)
                ClearViewer(iv);
        }

        protected virtual void RemoveViewers()
        {
            // While viewers remain, the decrement cancels the loop's increment and the index stays
            // at 0, so each pass removes the current first viewer until the list is empty.
            for (int i = 0; i < GridController.ItemsViewers.Count; i++)
            {
                RemoveViewer(GridController.ItemsViewers.ElementAt(i));

                if (GridController.ItemsViewers.Count > 0)
                    i--;
            }
        }

        protected void RemoveItem(Item item)
        {
            // The item is matched by BackpackId rather than by reference, so a viewer that holds a
            // clone of the item is still found.
            SelectedItemViewer viewer = GridController.ItemsViewers.FirstOrDefault(i => i.Item != null && i.Item.BackpackId == item.BackpackId);

            if (viewer != null)
            {
                ClearViewer(viewer);

                // With pregenerated slots the emptied slot stays in the grid; otherwise the slot
                // is removed too, and the grid shrinks.
                if (!PregenerateViewers)
                    RemoveViewer(viewer);
            }
        }

        protected virtual SelectedItemViewer AddItem(Item item)
        {
            SelectedItemViewer viewer = null;
            viewer = GetViewer(item);

            // No matching or empty slot was found, so a new slot is added at the end with the next
            // index as its id.
            if (viewer == null)
                viewer = AddViewer(GridController.ItemsViewers.Count);

            if (viewer != null)
            {
                viewer.Init(item, NeedToCloneItem);
                viewer.ShowCount(ShowCountOnViewers);
            }

            return viewer;
        }

        protected virtual SelectedItemViewer GetViewer(Item item)
        {
            // An item without a usable slot index (null, id -1, or an id past the last slot) goes
            // to the first empty slot. Example: with 16 slots, BackpackId 3 returns the slot at
            // index 3, while BackpackId 20 returns the first slot whose Item is null.
            if (item == null || item.BackpackId == -1 || GridController.ItemsViewers.Count <= item.BackpackId)
                return GridController.ItemsViewers.FirstOrDefault(v => v.Item == null);
            else
                return GridController.ItemsViewers.ElementAt(item.BackpackId);
        }

        protected virtual void RaiseOnSelectedEvent(SelectedItemViewer viewer, bool selected)
        {
            ItemSelected(viewer, selected);
        }

        protected virtual void OnDragFinished(SelectedItemViewer viewer, PointerEventData eventData)
        {
            DragFinished(viewer, eventData);
        }

        protected virtual void OnDraged(SelectedItemViewer viewer, PointerEventData eventData)
        {
            Draged(viewer, eventData);
        }

        protected virtual void OnDragStarted(SelectedItemViewer viewer, PointerEventData eventData)
        {
            DragStarted(viewer, eventData);
        }

        protected SelectedItemViewer AddViewer(int slotId)
        {
            var viewer = GridController.AddViewer(slotId);
            viewer.SetBackground(SlotType);

            Subscribe(viewer);

            return viewer;
        }

        private void Subscribe(SelectedItemViewer viewer)
        {
            if (viewer != null)
            {
                viewer.Selected += RaiseOnSelectedEvent;
                viewer.StackCountChanged += OnStackCountChanged;
                viewer.DragStarted += OnDragStarted;
                viewer.Draged += OnDraged;
                viewer.DragFinished += OnDragFinished;
                // Putting every slot's toggle in one group lets the group handle switching between
                // slots.
                viewer.Toggle.group = _toggleGroup;
            }
        }

        private void Unsubscribe(SelectedItemViewer viewer)
        {
            if (viewer != null)
            {
                viewer.Selected -= RaiseOnSelectedEvent;
                viewer.StackCountChanged -= OnStackCountChanged;
                viewer.DragStarted -= OnDragStarted;
                viewer.Draged -= OnDraged;
                viewer.DragFinished -= OnDragFinished;
                viewer.Toggle.group = null;
            }
        }

        private void OnStackCountChanged(SelectedItemViewer viewer)
        {
            // A stack that drops to zero or below empties its slot, and the slot is also removed
            // unless slots are pregenerated.
            if (viewer.Item.StackCount <= 0)
            {
                ClearViewer(viewer);

                if (!PregenerateViewers)
                    RemoveViewer(viewer);
            }
        }

        private void ClearViewer(SelectedItemViewer viewer)
        {
            if (viewer == null)
                return;

            viewer.ClearViewer();
        }

        private void RemoveViewer(SelectedItemViewer viewer)
        {
            if (viewer == null)
                return;

            // Unsubscribing first stops the viewer from calling back into this object once it has
            // left the grid.
            Unsubscribe(viewer);
            GridController.RemoveViewer(viewer);
        }
    }
}
