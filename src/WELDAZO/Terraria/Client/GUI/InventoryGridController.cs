/*
 * Builds the scrollable grid of item slots. Slot viewers come from the shared pool, are parented
 * to the grid and wired to its handlers, and go back to the pool on removal. Slot selection is
 * re-raised through Selected. Slot drag events are passed to the ScrollRect, so dragging that
 * starts on a slot still scrolls the grid. On Awake, the cell size and spacing are chosen from the
 * screen's aspect ratio.
 */
using System;
using System.Collections.Generic;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
	public class InventoryGridController : MonoBehaviour
	{
		/// <summary>
		/// Starts with an empty delegate, so raising it needs no null check.
		/// </summary>
		public event Action<SelectedItemViewer, bool> Selected = delegate {};

		[SerializeField] private GridLayoutGroup _grid;
		[SerializeField] private ScrollRect _scrollRect;
		public IReadOnlyCollection<SelectedItemViewer> ItemsViewers
		{
			get
			{
				return _itemViewers;
			}
		}

		private List<SelectedItemViewer> _itemViewers = new List<SelectedItemViewer>();

		private void Awake()
		{
			if (_grid == null)
			{
				return;
			}

			// Each ratio below is matched when the returned vector lies within 0.5 of it.
			Vector2 aspect = AspectRatio.GetAspectRatio(Screen.width, Screen.height, false);

			if ((aspect - new Vector2(4, 3)).magnitude < 0.5f || (aspect - new Vector2(16, 9)).magnitude < 0.5f)
			{
				_grid.padding.top = 5;
				_grid.padding.bottom = 5;
				_grid.cellSize = new Vector2(92, 92);
				_grid.spacing = new Vector2(18, 8);
			}
			else if ((aspect - new Vector2(13, 6)).magnitude < 0.5f || (aspect - new Vector2(2, 1)).magnitude < 0.5f)
			{
				_grid.padding.top = 5;
				_grid.padding.bottom = 5;
				_grid.spacing = new Vector2(18, 1);
			}
			else
			{
				_grid.padding.top = 5;
				_grid.padding.bottom = 5;
				_grid.cellSize = new Vector2(92, 92);
				_grid.spacing = new Vector2(18, 15);
			}

			// On devices with an unsafe zone, the scroll area moves up 12.5 units and loses 55
			// units of height.
			if (Main.Instance.DeviceAnalyzer.DeviceWithUnsafeZone)
			{
				_scrollRect.rectTransform().anchoredPosition = new Vector2(0, 12.5f);
				_scrollRect.rectTransform().sizeDelta = new Vector2(0, -55);
			}
		}

		public SelectedItemViewer AddViewer(int slotId)
		{
			SelectedItemViewer viewer = Main.Instance.PoolManager.GetSelectedItemViewer();
			// Passing false keeps the pooled viewer's local layout instead of keeping its world
			// position under the new parent.
			viewer.transform.SetParent(_grid.transform, false);
			viewer.transform.localScale = Vector3.one;
			viewer.SlotId = slotId;
			viewer.Selected += OnViewerSelected;
			viewer.DragStarted += OnDragStarted;
			viewer.Draged  += OnDraged;
			viewer.DragFinished += OnDragFinished;

			_itemViewers.Add(viewer);

			return viewer;
		}

		public void RemoveViewer(SelectedItemViewer viewer)
		{
			// Unsubscribing after Dispose means that any event raised during Dispose still reaches
			// this controller.
			viewer.Dispose();

			_itemViewers.Remove(viewer);
			viewer.Selected -= OnViewerSelected;
			viewer.DragStarted -= OnDragStarted;
			viewer.Draged  -= OnDraged;
			viewer.DragFinished -= OnDragFinished;

			// The viewer goes back to the pool only after all handlers are detached, so its next
			// user does not inherit these subscriptions.
			Main.Instance.PoolManager.Put(viewer);
		}

		public void EnableScroll(bool enable)
		{
			// Applied one frame later, not immediately.
			global::Utilities.Utils.SkipFrames(1, () =>
			{
				_scrollRect.enabled = enable;
			});
		}

		private void OnViewerSelected(SelectedItemViewer viewer, bool selected)
		{
			Selected(viewer, selected);
		}

		private void OnDragStarted(SelectedItemViewer viewer, PointerEventData eventData)
		{
			_scrollRect.OnBeginDrag(eventData);
		}

		private void OnDraged(SelectedItemViewer viewer, PointerEventData eventData)
		{
			_scrollRect.OnDrag(eventData);
		}

		private void OnDragFinished(SelectedItemViewer viewer, PointerEventData eventData)
		{
			_scrollRect.OnEndDrag(eventData);
		}
	}
}
