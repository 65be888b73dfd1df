/*
 * Shows craftable recipes as a grid of 36 pregenerated slots. Each slot has the recipe's id as its
 * slot id and shows a clone of the recipe's result item with the count passed in. Recipes that
 * cannot be made right now are dimmed. A selection that follows the start of a drag is cancelled,
 * except in the tutorial world; any other selection is passed on and also shows the item's
 * description as an alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using WELDAZO.Terraria.Crafting;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using UnityEngine.EventSystems;

namespace WELDAZO.Terraria.Client.GUI
{
    public class CraftViewer : BaseBackpackViewer
    {
        /// <summary>
        /// Set when a drag starts and cleared by the next selection event, so that event can be
        /// recognised as the end of a drag.
        /// </summary>
        private bool _isDragged;

        protected override bool IsViewerFilled { get { return false; } }
        protected override bool PregenerateViewers { get { return true; } }
        protected override bool ShowCountOnViewers { get { return true; } }
        protected override int ViewersCount { get { return 36; } }
        protected override SlotType SlotType { get { return SlotType.Craft; } }
        protected override bool NeedToCloneItem { get { return true; } }

        public void Show(Dictionary<IRecipe, int> recipes, List<CraftingStation> craftingStations)
        {
            Show();
            // Show has already emptied the slots when they exist; this clears them again after any
            // slots were built.
            ClearViewers();

            foreach (var kvp in recipes)
            {
                var viewer = AddItem(kvp.Key);
                // A count of 0 also hides the count label.
                viewer.SetCount(kvp.Value, true);

                if (kvp.Value == 0)
                    viewer.ShowCount(false);

                // The icon is drawn at half alpha when the count is 0 or the recipe's crafting
                // station is not in the list given.
                viewer.SetIconAlpha(kvp.Value == 0 || !craftingStations.Contains(kvp.Key.CraftingStation) ? 0.5f : 1f);
            }

            GridController.gameObject.SetActive(true);
        }

        public override void Hide()
        {
            GridController.gameObject.SetActive(false);
            base.Hide();
        }

        public void SelectRecipe(IRecipe recipe)
        {
            if (recipe == null)
                return;

            // Slots are found by SlotId, which AddItem sets to the recipe id, not by position in
            // the grid.
            var viewer = GridController.ItemsViewers.FirstOrDefault(v => v.SlotId == recipe.Id);

            if (viewer != null)
            {
                viewer.Toggle.isOn = true;
                // The selection is raised by hand as well as switching the toggle on, so listeners
                // hear about selections made from code.
                viewer.RaiseItemSelected(true);
            }
        }

        protected SelectedItemViewer AddItem(IRecipe recipe)
        {
            SelectedItemViewer viewer = null;
            viewer = GetViewer(recipe);

            if (viewer == null)
                viewer = AddViewer(recipe.Id);

            if (viewer != null)
            {
                viewer.Init(recipe.ResultItem.Item, NeedToCloneItem);
                viewer.SlotId = recipe.Id;
                viewer.ShowCount(ShowCountOnViewers);
            }

            return viewer;
        }

        protected SelectedItemViewer GetViewer(IRecipe recipe)
        {
            SelectedItemViewer viewer = null;

            // A slot already showing this recipe is reused only when the recipe has a result item;
            // otherwise the first empty slot is used.
            if (recipe.ResultItem.Item != null)
                viewer = GridController.ItemsViewers.FirstOrDefault(it => it.Item != null && it.SlotId == recipe.Id);

            if (viewer == null)
                viewer = GridController.ItemsViewers.FirstOrDefault(v => v.Item == null);

            return viewer;
        }

        protected override void RaiseOnSelectedEvent(SelectedItemViewer viewer, bool selected)
        {
            // Cancels the selection that follows a drag by turning the toggle off and raising a
            // deselection instead. The tutorial world is exempt.
            if (_isDragged && !Main.Instance.World.WorldData.IsTutorial)
            {
                _isDragged = false;
                viewer.Toggle.isOn = false;
                viewer.RaiseItemSelected(false);
                return;
            }

            base.RaiseOnSelectedEvent(viewer, selected);

            if (selected && viewer.Item != null)
                GameUI.Instance.ShowAlert(null, viewer.Item.GetDescription(true, true), InfoView.FromBackpack);
        }

        protected override void OnDragStarted(SelectedItemViewer viewer, PointerEventData eventData)
        {
            _isDragged = true;
            base.OnDragStarted(viewer, eventData);
        }
    }
}
