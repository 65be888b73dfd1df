using System;
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utilities;
using Utilities.Pool;

namespace WELDAZO.Terraria.Client.GUI
{
    /// <summary>
    /// Item Slot Data.
    /// </summary>
    [Serializable]
    public class SlotData
    {
        /// <summary>
        /// Slot Type.
        /// </summary>
        public SlotType SlotType;

        /// <summary>
        /// Item Color.
        /// </summary>
        public Color32 Color;
    }

    /// <summary>
    /// The viewer for selected items.
    /// </summary>
    public class SelectedItemViewer : MonoBehaviour, IPoolable
    {
        #region Fields

        [SerializeField] protected Image _icon;

        [SerializeField] protected Text _countText;

        [SerializeField] protected MyToggle _toggle;

        [SerializeField] private Image _background;

        [SerializeField] private Image _frame;

        [SerializeField] private Image _xMark;

        /// <summary>
        /// List of slot data.
        /// </summary>
        [SerializeField] private List<SlotData> _slotDatas;

        /// <summary>
        /// Is dragging now.
        /// </summary>
        private bool _isDragging;

        /// <summary>
        /// Items count.
        /// </summary>
        private int _count;

        /// <summary>
        /// Slot should show items count.
        /// </summary>
        private bool _showCount;

        /// <summary>
        /// Position of icon when drag.
        /// </summary>
        private Vector3 _startDragPos;

        /// <summary>
        /// When drag started we set _isDraged true if we have an item.
        /// </summary>
        private bool _isDraged;

        #endregion

        #region Fields

        /// <summary>
        /// Event from item stack.
        /// </summary>
        public event Action<SelectedItemViewer> StackCountChanged = delegate { };

        #endregion

        #region Properties

        /// <summary>
        /// Selected Item.
        /// </summary>
        public Item Item { get; private set; }

        /// <summary>
        /// Is this item enbaled.
        /// </summary>
        public bool Enabled { get; private set; }

        /// <summary>
        /// Toggle.
        /// </summary>
        public MyToggle Toggle => _toggle;

        /// <summary>
        /// Slot Id.
        /// </summary>
        public int SlotId { get; set; }

        /// <summary>
        /// Event for toggle.
        /// </summary>
        public event Action<SelectedItemViewer, bool> Selected = delegate { };

        /// <summary>
        /// Event for begin drag.
        /// </summary>
        public event Action<SelectedItemViewer, PointerEventData> DragStarted = delegate { };

        /// <summary>
        /// Event for while drag.
        /// </summary>
        public event Action<SelectedItemViewer, PointerEventData> Draged = delegate { };

        /// <summary>
        /// Event for finish drag.
        /// </summary>
        public event Action<SelectedItemViewer, PointerEventData> DragFinished = delegate { };

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            _toggle.ToggleClicked += OnToggleClicked;
            _toggle.DragStarted += OnDragStarted;
            _toggle.DragFinished += OnDragFinished;
            _toggle.Draged += OnDraged;
            // Stores the icon's resting local position once. Init and FinishDrag move the icon
            // back to it after a drag.
            _startDragPos = _icon.rectTransform.localPosition;
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Init slot.
        /// </summary>
        /// <param name="item">Slot item.</param>
        /// <param name="clone">Clone item.</param>
        public void Init(Item item, bool clone = false)
        {
            // Unsubscribes from the previous item and ends any drag first, so a re-initialised
            // slot never listens to two items.
            ClearViewer();
            if (item != null)
            {
                // With clone set, the slot tracks a copy, so later stack changes on the passed
                // item no longer reach this view.
                Item = clone ? (Item)item.Clone() : item;
                _icon.sprite = Terraria.ServiceLocator.Main.Instance.ResourceManager.GetItemIcon(Item.ItemId);
                _icon.enabled = true;
                Item.StackCountChanged += OnStackCountChanged;
                SetCount(item.StackCount);
                _icon.rectTransform.localPosition = _startDragPos;
            }

            _isDragging = false;
        }

        #endregion

        #region Setters

        /// <summary>
        /// Set items count.
        /// </summary>
        /// <param name="count">Items count.</param>
        /// <param name="showOne">Show 1 count.</param>
        public void SetCount(int count, bool showOne = false)
        {
            _count = count;
            // Text shows only when counts are enabled and the count is positive. A count of 1
            // stays blank unless showOne is set, and 0 is always blank.
            _countText.text = _showCount && count > 0 && (count != 1 || showOne)
                ? _count.ToReadableSIUnit()
                : string.Empty;
        }

        /// <summary>
        /// Show items count.
        /// </summary>
        /// <param name="show">Show items count.</param>
        public void ShowCount(bool show = true)
        {
            // Reapplies the text at once when an item is present. With no item, the flag only
            // affects later SetCount calls.
            _showCount = show;
            if (Item != null)
                SetCount(Item.StackCount);
        }

        /// <summary>
        /// Set alpha.
        /// </summary>
        /// <param name="alpha">Alpha.</param>
        public void SetIconAlpha(float alpha)
        {
            _icon.color = new Color(_icon.color.r, _icon.color.g, _icon.color.b, alpha);
        }

        /// <summary>
        /// Set color for slot count text.
        /// </summary>
        /// <param name="color">Color of text.</param>
        public void SetCountColor(Color color)
        {
            _countText.color = color;
        }

        /// <summary>
        /// Clear slot.
        /// </summary>
        public virtual void ClearViewer()
        {
            _icon.enabled = false;
            _countText.text = string.Empty;
            // Undoes SetIconAlpha and SetCountColor so a reused slot starts opaque with white
            // text.
            _icon.color = new Color(1, 1, 1, 1);
            _countText.color = Color.white;
            if (Item != null)
                Item.StackCountChanged -= OnStackCountChanged;
            Item = null;
            // FinishDrag acts only while _isDraged is set, so on an idle slot this call does
            // nothing.
            FinishDrag();
        }

        /// <summary>
        /// Raises the item selected event.
        /// </summary>
        /// <param name="selected">If set to <c>true</c> selected.</param>
        public virtual void RaiseItemSelected(bool selected)
        {
            Selected(this, selected);
        }

        #endregion

        /// <summary>
        /// Sets the toggle state.
        /// </summary>
        /// <param name="enable">If set to <c>true</c> enable.</param>
        public void SetToggleState(bool enable)
        {
            Enabled = enable;
            // _xMark is optional. Without it, only the Enabled flag changes.
            if (_xMark != null)
            {
                _xMark.gameObject.SetActive(!enable);
            }
        }

        /// <summary>
        /// Set background color.
        /// </summary>
        /// <param name="slotType">Slot Type.</param>
        public void SetBackground(SlotType slotType)
        {
            // The first SlotData with a matching type wins. With no match, the background keeps
            // its current colour.
            var slotData = _slotDatas.FirstOrDefault(s => s.SlotType == slotType);
            if (slotData != null)
            {
                _background.color = slotData.Color;
            }
        }

        /// <summary>
        /// Disable the background.
        /// </summary>
        public void DisableBackground()
        {
            _background.enabled = false;
        }

        /// <summary>
        /// Enables the frame.
        /// </summary>
        /// <param name="enabled">If set to <c>true</c> enabled.</param>
        public void EnableFrame(bool enabled = true)
        {
            _frame.enabled = enabled;
        }

        #region Dragging

        /// <summary>
        /// Start drag.
        /// </summary>
        public void StartDrag()
        {
            // Dragging an empty slot does nothing.
            if (Item != null)
            {
                _isDraged = true;
                // An override-sorting Canvas with order 5 draws the dragged icon above siblings
                // with a lower order. FinishDrag destroys it again.
                var canvasComponent = _icon.gameObject.AddComponent<Canvas>();
                if (canvasComponent != null)
                {
                    canvasComponent.overrideSorting = true;
                    canvasComponent.sortingOrder = 5;
                }

                // Starting a drag also selects the slot and raises Selected with true.
                _toggle.isOn = true;
                RaiseItemSelected(_toggle.isOn);
            }
        }

        /// <summary>
        /// Process drag.
        /// </summary>
        public void ProcessDrag()
        {
            // Places the icon at the raw mouse screen position through transform.position.
            _icon.transform.position = UnityEngine.Input.mousePosition;
        }

        /// <summary>
        /// Finish drag.
        /// </summary>
        public void FinishDrag()
        {
            if (_isDraged)
            {
                _isDraged = false;
                Destroy(_icon.gameObject.GetComponent<Canvas>());
                _icon.rectTransform.localPosition = _startDragPos;
            }
        }

        #endregion

        #region Event Handlers

        private void OnToggleClicked()
        {
            RaiseItemSelected(_toggle.isOn);
        }

        private void OnStackCountChanged(Item item)
        {
            // Reads Item rather than the argument. They are the same object while the subscription
            // made in Init is active.
            SetCount(Item.StackCount);
            StackCountChanged(this);
        }

        private void OnDragStarted(PointerEventData eventData)
        {
            // In a tutorial world, drag events stop here and never reach listeners. Toggle clicks
            // still pass through.
            if (!Terraria.ServiceLocator.Main.Instance.World.WorldData.IsTutorial)
                DragStarted(this, eventData);
        }

        private void OnDraged(PointerEventData eventData)
        {
            if (!Terraria.ServiceLocator.Main.Instance.World.WorldData.IsTutorial)
                Draged(this, eventData);
        }

        private void OnDragFinished(PointerEventData eventData)
        {
            if (!Terraria.ServiceLocator.Main.Instance.World.WorldData.IsTutorial)
                DragFinished(this, eventData);
        }


        #endregion

        #region IPoolable

        public void OnPoolInitialize()
        {
        }

        public void Dispose()
        {
            // Restores pooled defaults: frame off, unselected, no item, SlotId -1, background on
            // and counts shown. Then the object is deactivated.
            _frame.enabled = false;
            Toggle.isOn = false;
            ClearViewer();
            SlotId = -1;
            _background.enabled = true;
            _showCount = true;
            gameObject.SetActive(false);
            // ClearViewer has already ended any drag, so _isDraged is false here and this call
            // does nothing.
            FinishDrag();
        }

        public bool IsCached { get; set; }

        public void OnGetFromPool()
        {
            // Keeps the icon hidden until Init assigns an item.
            _icon.enabled = false;
            gameObject.SetActive(true);
        }

        public void OnPutToPool()
        {
        }

        #endregion
    }
}
