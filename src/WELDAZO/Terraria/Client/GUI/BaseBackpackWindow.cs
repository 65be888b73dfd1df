/*
 * Window logic for moving items within one backpack, used as the base for the chest and backpack
 * windows. It listens to the viewer's selection and drag events and turns them into swaps, stack
 * merges, splits and trash actions on the current IBackpack. SelectedViewer and
 * PreviousSelectedViewer, together with the click time, hold the selection state between events.
 * UpdateButtons refreshes the trash and split buttons after each action. Subclasses must set
 * Backpack before any of these handlers run.
 */
using System.Linq;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
    public class BaseBackpackWindow : BaseWindow
    {
        [SerializeField] protected BackpackViewer _backpackViewer;
        [SerializeField] private Button _splitButton;
        [SerializeField] private TrashButton _trashButton;
        [SerializeField] private Toggle _swapToggle;

        protected IPlayer Player;
        protected IBackpack Backpack;
        protected SelectedItemViewer SelectedViewer;
        protected SelectedItemViewer PreviousSelectedViewer;

        /// <summary>
        /// Slot that split-off units go into; -1 means it has not been picked yet. UpdateButtons
        /// sets it back to -1.
        /// </summary>
        private int _splitSlotId = -1;
        /// <summary>
        /// Time when a second slot was picked, used to tell a quick follow-up deselection apart
        /// from a plain one.
        /// </summary>
        private float _lastTimeClicked;

        protected override void Awake()
        {
            base.Awake();

            _trashButton.Clicked += OnTrashClicked;
            _splitButton.onClick.AddListener(OnSplitClicked);
        }

        public void Show(IPlayer player)
        {
            // The handlers are added on every Show and removed in Hide, so Show and Hide have to
            // be called in pairs or the handlers would be added twice.
            _backpackViewer.ItemSelected += OnItemSelected;
            _backpackViewer.DragFinished += OnDragFinished;
            Player = player;
            
            base.Show();
            UpdateButtons();
        }

        public override void Hide()
        {
            _backpackViewer.ItemSelected -= OnItemSelected;
            _backpackViewer.DragFinished -= OnDragFinished;
            _backpackViewer.Hide();
            _trashButton.Clear();
            SelectedViewer = null;
            PreviousSelectedViewer = null;
            base.Hide();
        }

        private void OnItemSelected(SelectedItemViewer itemViewer, bool selected)
        {
            // The first event after nothing was selected only records the viewer, whether it
            // reports a selection or a deselection.
            if (SelectedViewer == null)
            {
                SelectedViewer = itemViewer;
            }
            else if (selected)
            {
                if (SelectedViewer != itemViewer && SelectedViewer.Item != null)
                {
                    // With swap mode on, picking a second slot swaps the two items at once and
                    // ends swap mode.
                    if (_swapToggle.isOn)
                    {
                        Backpack.SwapItems(SelectedViewer.SlotId, itemViewer.SlotId, GetOrigin());
                        _swapToggle.isOn = false;
                        itemViewer.Toggle.isOn = false;
                        SelectedViewer = null;
                    }
                    else
                    {
                        // Without swap mode, the old selection is kept as the previous one and the
                        // click time is noted, so a deselection that follows shortly can complete
                        // a move.
                        _lastTimeClicked = Time.time;
                        PreviousSelectedViewer = SelectedViewer;
                        SelectedViewer = itemViewer;
                    }
                }
                else
                {
                    SelectedViewer = itemViewer;
                }
            }
            else if (Time.time - _lastTimeClicked < 0.5f)
            {
                if (PreviousSelectedViewer != null && PreviousSelectedViewer.Item != null && itemViewer != PreviousSelectedViewer)
                {
                    if (itemViewer.Item != null && PreviousSelectedViewer.Item.ItemId == itemViewer.Item.ItemId)
                        StackItems(PreviousSelectedViewer, itemViewer);
                    else
                        Backpack.SwapItems(PreviousSelectedViewer.SlotId, itemViewer.SlotId, GetOrigin());

                    itemViewer.Toggle.isOn = false;
                    SelectedViewer = null;
                    PreviousSelectedViewer = null;
                }
                else
                    SelectedViewer = null;
            }
            else
                SelectedViewer = null;

            UpdateButtons();
        }

        private void OnTrashClicked()
        {
            ProcessTrash(SelectedViewer);
        }

        /// <summary>
        /// The trash works as a single-slot holder. Trashing a selected item puts it in the trash
        /// and removes its whole stack from the backpack. With nothing selected, an item already in
        /// the trash goes back into the backpack and the trash is emptied.
        /// </summary>
        private void ProcessTrash(SelectedItemViewer viewer)
        {
            if (viewer != null && viewer.Item != null)
            {
                _trashButton.Init(viewer.Item);
                Backpack.RemoveItem(viewer.Item, viewer.Item.StackCount, true);
            }
            else if (_trashButton.Item != null)
            {
                Backpack.AddItem(_trashButton.Item, _trashButton.Item.StackCount, GetOrigin());
                _trashButton.Clear();
            }

            Deselect();
            UpdateButtons();
        }

        protected virtual void UpdateButtons()
        {
            _splitSlotId = -1;
            // The trash button stays enabled while it holds an item, even with no selection, so
            // that item can still be restored.
            _trashButton.Enable(SelectedViewer != null && SelectedViewer.Item != null || _trashButton.Item != null);
            // Splitting only makes sense for a stack of two or more, so the split button is hidden
            // otherwise.
            _splitButton.gameObject.SetActive(SelectedViewer != null && SelectedViewer.Item != null && SelectedViewer.Item.StackCount > 1);
        }

        protected void Deselect()
        {
            if (SelectedViewer != null)
            {
                SelectedViewer.Toggle.isOn = false;
                SelectedViewer = null;
            }
        }

        private void OnDragFinished(SelectedItemViewer dragViewer, PointerEventData eventData)
        {
            // The first hovered object that carries the component is used, so the drop target is
            // the first viewer or trash button under the pointer.
            var hoveredViewer = eventData.hovered.FirstOrDefault(g => g.GetComponent<SelectedItemViewer>())?.GetComponent<SelectedItemViewer>();
            var trashButton = eventData.hovered.FirstOrDefault(g => g.GetComponent<TrashButton>())?.GetComponent<TrashButton>();

            if (hoveredViewer != null && dragViewer.Item != null && hoveredViewer != dragViewer)
            {
                if (hoveredViewer.Item != null && hoveredViewer.Item.ItemId == dragViewer.Item.ItemId)
                    StackItems(dragViewer, hoveredViewer);
                else
                    Backpack.SwapItems(dragViewer.SlotId, hoveredViewer.SlotId, GetOrigin());

                _swapToggle.isOn = false;
                // The drop target ends up as the selected slot, and swap mode is turned off.
                hoveredViewer.Toggle.isOn = true;
                SelectedViewer = hoveredViewer;
            }

            if (trashButton != null && dragViewer.Item != null)
                ProcessTrash(dragViewer);
        }

        private void OnSplitClicked()
        {
            // The first empty slot is looked for only once and kept in _splitSlotId. Later clicks
            // therefore keep adding to that same slot instead of each unit going to the next empty
            // one.
            if (_splitSlotId == -1)
            {
                for (int i = 0; i < Backpack.Items.Count; i++)
                {
                    if (Backpack.Items[i] == null)
                    {
                        _splitSlotId = i;
                        break;
                    }
                }
            }

            if (_splitSlotId != -1)
            {
                // Adds one unit to the chosen slot and takes one off the selected stack.
                Backpack.AddItem(SelectedViewer.Item, 1, GetOrigin(), _splitSlotId);
                SelectedViewer.Item.StackCount--;
                _splitButton.gameObject.SetActive(SelectedViewer != null && SelectedViewer.Item != null && SelectedViewer.Item.StackCount > 1);
                
                if (SelectedViewer.Item == null)
                    _splitSlotId = -1;
            }
        }

        private void StackItems(SelectedItemViewer source, SelectedItemViewer destination)
        {
            // Moves as much as fits into the destination. Example: with MaxStackCount 99, a
            // destination of 90 and a source of 15, only 9 fit, so the destination becomes 99 and
            // the source keeps 6. With a source of 5, the destination becomes 95 and the source is
            // removed.
            int possibleToStack = destination.Item.MaxStackCount - destination.Item.StackCount;

            if (possibleToStack >= source.Item.StackCount)
            {
                destination.Item.StackCount += source.Item.StackCount;
                Backpack.RemoveItem(source.Item, source.Item.StackCount, true);
            }
            else
            {
                destination.Item.StackCount += possibleToStack;
                source.Item.StackCount -= possibleToStack;
            }

            destination.Toggle.isOn = false;
            SelectedViewer = null;
        }

        /// <summary>
        /// The origin depends on the runtime type of the window; any other subclass reports
        /// Generated.
        /// </summary>
        private OriginOfItem GetOrigin()
        {
            if (this is ChestWindow)
                return OriginOfItem.Chest;
            else if (this is BackpackWindow)
                return OriginOfItem.Backpack;

            return OriginOfItem.Generated;
        }
    }
}
