/*
 * Lists a recipe's input items with their required counts, dims any the backpack has too few of,
 * and shows the item that stands for the recipe's crafting station. It builds on
 * BaseBackpackViewer. The overridden properties make viewers get created on demand with count
 * labels and craft backgrounds. GetViewer decides which viewer AddItem fills. Show ends by
 * selecting the first ingredient so the name text describes it, and Hide clears the recipe and the
 * viewers.
 */
namespace WELDAZO.Terraria.Client.GUI
{
    using global::Terraria.Enums;
    using System.Collections.Generic;
    using System.Linq;
    using WELDAZO.Terraria.Crafting;
    using WELDAZO.Terraria.Entities.Inventory;
    using WELDAZO.Terraria.Items;
    using UnityEngine;
    using UnityEngine.UI;

    public class IngredientsViewer : BaseBackpackViewer
    {
        [SerializeField]
        private Button _closeButton;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private SelectedItemViewer _craftStationViewer;
        
        /// <summary>
        /// The recipe being shown, or null after Hide; CraftWindow reads it to select the recipe
        /// again after a craft.
        /// </summary>
        public IRecipe Recipe { get; private set; }

        protected override bool IsViewerFilled => false;

        protected override bool PregenerateViewers => false;

        protected override bool ShowCountOnViewers => true;

        protected override SlotType SlotType => SlotType.Craft;

        protected override void Awake()
        {
            base.Awake();

            this._closeButton.onClick.AddListener(() => { Hide(); });
            this._craftStationViewer.Selected += OnCraftStationSelected;
        }

        public void Show(IBackpack backpack, IRecipe recipe, List<CraftingStation> craftingStations)
        {
            // Viewers are cleared when the ingredient count differs or the recipe changes. Showing
            // the same recipe again reuses them, because GetViewer finds each viewer by item id.
            if (GridController.ItemsViewers.Count != recipe.InputItems.Count || (Recipe != null && Recipe.Id != recipe.Id))
            {
                Clear();
            }

            Recipe = recipe;

            Show();

            foreach (var recipeItem in recipe.InputItems)
            {
                var item = recipeItem.Item;
                // The recipe's item gets the required amount as its stack count, so the viewer
                // shows how many are needed.
                item.StackCount = recipeItem.Count;

                var itemViewer = AddItem(item);
                // For example, a recipe needing 3 of an item when the backpack holds 2 gets a
                // half-transparent icon and a red count.
                if (backpack.GetItemCount(recipeItem.Item) < recipeItem.Count)
                {
                    itemViewer.SetIconAlpha(0.5f);
                    itemViewer.SetCountColor(Color.red);
                }
            }

            var craftStation = GetCraftStation(recipe.CraftingStation);

            // Hand recipes map to no station item, so the station viewer is hidden for them.
            this._craftStationViewer.gameObject.SetActive(craftStation != null);

            this._craftStationViewer.Init(craftStation, NeedToCloneItem);
            this._craftStationViewer.SetBackground(SlotType.Craft);

            if (craftStation != null)
            {
                // The station icon is opaque when that station is in the reachable list, and half
                // transparent when it is not.
                this._craftStationViewer.SetIconAlpha(craftingStations.Contains(recipe.CraftingStation) ? 1f : 0.5f);
            }

            GridController.gameObject.SetActive(true);

            // Ticks the first ingredient and raises its selection, which puts that ingredient's
            // description in the name text.
            GridController.ItemsViewers.ElementAt(0).Toggle.isOn = true;
            GridController.ItemsViewers.ElementAt(0).RaiseItemSelected(true);
        }
        
        public override void Hide()
        {
            Recipe = null;

            base.Hide();     

            Clear();
        }

        /// <summary>
        /// Prefers a viewer that already holds an item with the same id, then falls back to the
        /// first empty viewer, and returns null if there is neither.
        /// </summary>
        protected override SelectedItemViewer GetViewer(Item item)
        {
            SelectedItemViewer viewer = null;
            if (item != null)
            {
                viewer = GridController.ItemsViewers.FirstOrDefault(it => it.Item != null && it.Item.ItemId == item.ItemId);
            }

            if(viewer == null)
            {
                viewer = GridController.ItemsViewers.FirstOrDefault(v => v.Item == null);
            }

            return viewer;
        }

        protected override void RaiseOnSelectedEvent(SelectedItemViewer viewer, bool selected)
        {
            base.RaiseOnSelectedEvent(viewer, selected);

            this._nameText.text = viewer.Item.GetDescription(true, true);
        }

        private void Clear()
        {
            ClearViewers();
            RemoveViewers();
            this._nameText.text = string.Empty;
        }

        private void OnCraftStationSelected(SelectedItemViewer viewer, bool selected)
        {
            if (selected)
            {
                this._nameText.text = viewer.Item.GetDescription(true, true);
            }
        }

        /// <summary>
        /// Hand crafting and any unlisted station map to null, which hides the station viewer in
        /// Show.
        /// </summary>
        private Item GetCraftStation(CraftingStation craftingStation)
        {
            switch (craftingStation)
            {
                case CraftingStation.ByHand:
                    return null;
                case CraftingStation.Workbench:
                    return ItemSet.GetItem(ItemId.Workbench);
                case CraftingStation.Furnace:
                    return ItemSet.GetItem(ItemId.Furnace);
                case CraftingStation.Anvil:
                    return ItemSet.GetItem(ItemId.IronAnvil);
                case CraftingStation.Loom:
                    return ItemSet.GetItem(ItemId.Loom);
                case CraftingStation.Sawmill:
                    return ItemSet.GetItem(ItemId.Sawmill);
                case CraftingStation.PlacedBottle:
                    return ItemSet.GetItem(ItemId.Bottle);
                default:
                    break;
            }

            return null;
        }
    }
}
