/*
 * Shows a chest's contents as 36 pregenerated slots with counts and the chest background; hotbar
 * slots are never shown.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Items;
using UnityEngine;
using UnityEngine.UI;

namespace WELDAZO.Terraria.Client.GUI
{
    public class ChestViewer : BackpackViewer
    {
        protected override int ViewersCount { get { return 36; } }
        protected override bool IsViewerFilled { get { return false; } }
        protected override bool PregenerateViewers { get { return true; } }
        protected override bool ShowCountOnViewers { get { return true; } }
        protected override SlotType SlotType { get { return SlotType.Chest; } }

        /// <summary>
        /// Left empty, so a chest shows no hotbar slots.
        /// </summary>
        protected override void ShowHotbarSlots()
        {
        }

        protected override SelectedItemViewer AddItem(Item item)
        {
            var viewer = base.AddItem(item);

            return viewer;
        }
    }
}
