/*
 * Shows shop goods in 36 pregenerated slots of cloned items. The count label shows each item's buy
 * price, and selecting an item brings up its description.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Items;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Client.GUI
{
	public class ShopViewer : BaseBackpackViewer
	{
		protected override bool IsViewerFilled
		{
			get
			{
				return false;
			}
		}
		protected override bool PregenerateViewers
		{
			get
			{
				return true;
			}
		}
		protected override bool ShowCountOnViewers
		{
			get
			{
				return true;
			}
		}
		protected override int ViewersCount
		{
			get
			{
				return 36;
			}
		}
		protected override SlotType SlotType
		{
			get
			{
				return SlotType.Shop;
			}
		}
		protected override bool NeedToCloneItem
		{
			get
			{
				return true;
			}
		}

		public override void Show(IReadOnlyList<Item> items)
		{
			base.Show(items);
			GridController.gameObject.SetActive(true);
		}

		public override void Hide()
		{
			// The grid is deactivated before the base Hide runs, the reverse of Show.
			GridController.gameObject.SetActive(false);
			base.Hide();
		}

		protected override SelectedItemViewer AddItem(Item item)
		{
			SelectedItemViewer itemViewer = base.AddItem(item);

			if (itemViewer != null && itemViewer.Item != null)
			{
				// The count field displays the price, not a stack size.
				itemViewer.SetCount(itemViewer.Item.BuyPrice, false);
			}

			return itemViewer;
		}

		protected override void RaiseOnSelectedEvent(SelectedItemViewer viewer, bool selected)
		{
			base.RaiseOnSelectedEvent(viewer, selected);

			if (selected && viewer.Item != null)
			{
				GameUI.Instance.ShowAlert(null, viewer.Item.GetDescription(true, true), InfoView.FromBackpack);
			}
		}
	}
}
