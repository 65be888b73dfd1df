/*
 * Drives the crafting panel for a player. When shown, it collects the crafting stations the player
 * can use from where they stand. It then lists the recipes of the chosen category in the craft
 * viewer and opens the ingredients viewer for the picked recipe. Each category toggle sets
 * ItemCategory, which raises CraftTabChanged, and then calls Reload to rebuild the recipe
 * dictionary and the list. The craft button is enabled only while the selected recipe is
 * affordable and its station is reachable. A successful craft reported by the craft manager
 * refreshes the list and flies a pooled copy of the result toward the backpack.
 */
namespace WELDAZO.Terraria.Client.GUI
{
    using global::Terraria.Enums;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using WELDAZO.Terraria.Crafting;
    using WELDAZO.Terraria.Entities;
    using WELDAZO.Terraria.Items;
    using static WELDAZO.Terraria.ServiceLocator.Main;
    using WELDAZO.Terraria.Tiles;
    using UnityEngine;
    using UnityEngine.UI;
    using global::Utilities;

    public class CraftWindow : BaseWindow
    {
        [SerializeField]
        private CraftViewer _craftViewer;

        [SerializeField]
        private IngredientsViewer _ingredientsViewer;

        [SerializeField]
        private Toggle _furnitureToggle;

        [SerializeField]
        private Toggle _toolsToggle;

        [SerializeField]
        private Toggle _armorToggle;

        [SerializeField]
        private Toggle _potionsToggle;

        [SerializeField]
        private Toggle _miscToggle;

        [SerializeField]
        private WELDAZO.Utilities.MyButton _craftButton;

        [SerializeField]
        private GameObject _grid;

        /// <summary>
        /// Speed, in world units per second, at which ShowCraftResult moves the result icon; it is
        /// multiplied by Time.deltaTime on each frame.
        /// </summary>
        [SerializeField]
        private float _flyingSpeed = 5f;

        [SerializeField]
        private RectTransform _backpackRectTransform;

        /// <summary>
        /// Recomputed on every Show. LoadRecipes uses it to sort recipes, and the craft button and
        /// the ingredients viewer use it to test whether a recipe's station is reachable.
        /// </summary>
        private List<CraftingStation> _craftingStations = new List<CraftingStation>();

        private IPlayer _player;

        /// <summary>
        /// Maps each recipe to the count that CheckOutputCount returns for the player's inventory.
        /// LoadRecipes replaces it with only the current category's entries, in display order.
        /// </summary>
        private Dictionary<IRecipe, int> _recipes = new Dictionary<IRecipe, int>();
        private IRecipe _selectedRecipe;

        private ItemCategory _itemCategory;
        /// <summary>
        /// The setter raises CraftTabChanged with the new value. The toggle listeners assign it
        /// before calling Reload, so subscribers hear of the change before the list is rebuilt.
        /// </summary>
        private ItemCategory ItemCategory
        {
            get
            {
                return this._itemCategory;
            }
            set
            {
                this._itemCategory = value;
                this.CraftTabChanged(this._itemCategory);
            }
        }

        private SelectedItemViewer _selectedViewer;
        /// <summary>
        /// Result viewers that are still flying, kept so Hide can return them to the pool if the
        /// window closes mid-animation.
        /// </summary>
        private List<SelectedItemViewer> _craftResults = new List<SelectedItemViewer>();

        public event Action<ItemCategory> CraftTabChanged = delegate { };

        public IngredientsViewer IngridientsViewer { get { return this._ingredientsViewer; } }

        protected override void Awake()
        {
            base.Awake();

            this._craftViewer.ItemSelected += OnItemSelected;

            this._craftButton.onClick.AddListener(OnCraftClicked);
            this._craftButton.ButtonPressed += OnCraftClicked;

            this._ingredientsViewer.OnClose += OnIngredientWindowClosed;

            // Subscribes to the shared craft manager; OnDestroy removes the handler so the manager
            // stops calling into a destroyed window.
            ServiceLocator.Main.Instance.CraftManager.OnCraft += OnCrafted;

            // Each listener acts only when its toggle turns on, so turning a toggle off never
            // changes the category or reloads.
            this._furnitureToggle.onValueChanged.AddListener((v) =>
            {
                if (v)
                {
                    this.ItemCategory = ItemCategory.Furniture;

                    Reload();
                }
            });

            this._toolsToggle.onValueChanged.AddListener((v) =>
            {
                if (v)
                {
                    this.ItemCategory = ItemCategory.Tool;

                    Reload();
                }
            });

            this._armorToggle.onValueChanged.AddListener((v) =>
            {
                if (v)
                {
                    this.ItemCategory = ItemCategory.Equipment;

                    Reload();
                }
            });

            this._potionsToggle.onValueChanged.AddListener((v) =>
            {
                if (v)
                {
                    this.ItemCategory = ItemCategory.Potions;

                    Reload();
                }
            });

            this._miscToggle.onValueChanged.AddListener((v) =>
            {
                if (v)
                {
                    this.ItemCategory = ItemCategory.Misc;

                    Reload();
                }
            });
        }

        private void OnDestroy()
        {
            ServiceLocator.Main.Instance.CraftManager.OnCraft -= OnCrafted;
        }

        /// <summary>
        /// Order matters here: the player is stored before GetCraftingStations reads its position,
        /// and the stations are found before Reload, because LoadRecipes sorts by them.
        /// </summary>
        public void Show(IPlayer player)
        {
            Show();

            this._player = player;

            this._craftingStations = GetCraftingStations();

            // The other toggles are cleared first. Turning furniture on fires its listener only if
            // it was off, so the category and Reload are also set explicitly below to cover the
            // case where it was already on.
            this._toolsToggle.isOn = false;
            this._armorToggle.isOn = false;
            this._potionsToggle.isOn = false;
            this._miscToggle.isOn = false;

            this._furnitureToggle.isOn = true;

            this.ItemCategory = ItemCategory.Furniture;
            Reload();

            this._grid.SetActive(true);

            UpdateButtons();
        }

        public override void Hide()
        {
            this._grid.SetActive(false);

            this._craftViewer.Hide();
            this._ingredientsViewer.Hide();

            this._selectedRecipe = null;

            if (this._selectedViewer != null)
            {
                this._selectedViewer.Toggle.isOn = false;
                this._selectedRecipe = null;
            }

            // Returns every result viewer still in flight to the pool, including its added Canvas,
            // before the list is emptied.
            foreach(var craftResult in this._craftResults)
            {
                DisposeCraftResult(craftResult);
            }

            this._craftResults.Clear();

            base.Hide();
        }

        /// <summary>
        /// Drops the current selection before rebuilding, so no stale recipe stays selected across
        /// a category change.
        /// </summary>
        private void Reload()
        {
            if (this._selectedViewer != null)
            {
                this._selectedViewer.Toggle.isOn = false;
                this._selectedRecipe = null;
            }

            LoadRecipes();

            this._craftViewer.Show(this._recipes, this._craftingStations);

            this._ingredientsViewer.Hide();

            UpdateButtons();
        }

        /// <summary>
        /// A deselect clears the selection only if it comes from the current viewer. This lets a
        /// late deselect from the old toggle arrive after a new one is selected without wiping it.
        /// </summary>
        private void OnItemSelected(SelectedItemViewer itemViewer, bool selected)
        {
            if(selected)
            {
                this._selectedViewer = itemViewer;
            }
            else if (this._selectedViewer == itemViewer)
            {
                this._selectedViewer = null;
                this._ingredientsViewer.Hide();
            }

            // The recipe is found by matching each key's Id to the viewer's SlotId. If nothing
            // matches, FirstOrDefault returns a default pair whose Key is null.
            this._selectedRecipe = this._selectedViewer != null && this._selectedViewer.Item != null ? this._recipes.FirstOrDefault(r => r.Key.Id == this._selectedViewer.SlotId).Key : null;

            if (this._selectedViewer != null && this._selectedViewer.Item != null)
            {
                this._ingredientsViewer.Show(this._player.Backpack, this._selectedRecipe, this._craftingStations);
            }

            UpdateButtons();
        }

        /// <summary>
        /// Closing the ingredients window also unticks the selected item; _selectedRecipe is left
        /// as it is.
        /// </summary>
        private void OnIngredientWindowClosed()
        {
            if(this._selectedViewer != null)
            {
                this._selectedViewer.Toggle.isOn = false;
                this._selectedViewer = null;
            }
        }

        private void UpdateButtons()
        {
            // Enabled only when a recipe is selected, CraftManager reports all its input items
            // available, and its station is in the reachable list.
            this._craftButton.interactable = this._selectedRecipe != null ? Instance.CraftManager.AllResourcesAvailable(this._player, this._selectedRecipe.InputItems) && this._craftingStations.Contains(this._selectedRecipe.CraftingStation) : false;
        }

        private void OnCraftClicked()
        {
            // The station check is repeated at click time so a recipe whose station is out of
            // reach is not crafted.
            if (this._selectedRecipe != null && this._craftingStations.Contains(this._selectedRecipe.CraftingStation))
            {
                Instance.CraftManager.Craft(this._player, this._selectedRecipe, Instance);
            }
        }

        /// <summary>
        /// Hand crafting is always included, and tutorial worlds also get the workbench and
        /// furnace. The loops scan a 7×5 tile box around the player (x offsets −3 to 3, y offsets
        /// −2 to 2) and add each distinct Main-layer station once. If both a sawmill and a furnace
        /// are found, the sawmill is dropped from the list.
        /// </summary>
        private List<CraftingStation> GetCraftingStations()
        {
            var stations = new List<CraftingStation>();

            stations.Add(CraftingStation.ByHand);

            if(Instance.World.WorldData.IsTutorial)
            {
                stations.Add(CraftingStation.Workbench);
                stations.Add(CraftingStation.Furnace);
            }

            for (int i = -3; i <= 3; ++i)
            {
                for (int j = -2; j <= 2; ++j)
                {
                    var tileData = Instance.World.GetTileData(new Vector2i(this._player.CurrentPosWorld.x + i, this._player.CurrentPosWorld.y + j));
                    if (tileData.TileSettings(ChunkletLayer.Main).CraftingStation != CraftingStation.None)
                    {
                        if (!stations.Contains(tileData.TileSettings(ChunkletLayer.Main).CraftingStation))
                            stations.Add(tileData.TileSettings(ChunkletLayer.Main).CraftingStation);
                    }
                }
            }

            if(stations.Contains(CraftingStation.Sawmill) && stations.Contains(CraftingStation.Furnace))
            {
                stations.Remove(CraftingStation.Sawmill);
            }
                        
            return stations;
        }

        private void LoadRecipes()
        {
           // Refreshes the count of every recipe, across all stations, adding recipes that are not
           // yet in the dictionary.
           foreach(var recipe in Instance.CraftManager.GetRecipes(CraftingStation.All))
           {
                if (this._recipes.ContainsKey(recipe))
                {
                    this._recipes[recipe] = Instance.CraftManager.CheckOutputCount(this._player, recipe.InputItems);
                }
                else
                {
                    this._recipes.Add(recipe, Instance.CraftManager.CheckOutputCount(this._player, recipe.InputItems));
                }                           
            }
            // Keeps only the current category, then sorts reachable recipes first and larger
            // counts next. For example, a reachable recipe with count 0 comes before an
            // unreachable one with count 5. This order is the one passed to the craft viewer.
            this._recipes = this._recipes.Where(entry => entry.Key.ResultItem.Item.ItemCategory == this.ItemCategory).OrderByDescending(entry => this._craftingStations.Contains(entry.Key.CraftingStation)).ThenByDescending(t => t.Value).ToDictionary(t => t.Key, t => t.Value);
        }

        /// <summary>
        /// Failed crafts are ignored. On success, the list is rebuilt with the new counts, and the
        /// recipe still open in the ingredients viewer is selected again so the selection survives
        /// the refresh.
        /// </summary>
        private void OnCrafted(IRecipe recipe, bool success)
        {
            if (success)
            {
                StartCoroutine(ShowCraftResult(recipe));

                LoadRecipes();
                this._craftViewer.Show(this._recipes, this._craftingStations);

                if (this._ingredientsViewer.Recipe != null)
                {
                    this._craftViewer.SelectRecipe(this._ingredientsViewer.Recipe);
                }
            }
        }

        private IEnumerator ShowCraftResult(IRecipe recipe)
        {
            // The item shown is a fresh clone carrying the recipe's result count.
            Item item = ItemSet.GetItemClone(recipe.ResultItem.Item.ItemId, recipe.ResultItem.Count);
            var craftResult = Instance.PoolManager.GetSelectedItemViewer();
            _craftResults.Add(craftResult);

            craftResult.transform.SetParent(this.transform, false);
            craftResult.transform.position = this._craftButton.transform.position;

            craftResult.Init(item, false);
            craftResult.ShowCount(true);
            craftResult.DisableBackground();

            // The added Canvas overrides sorting at order 10 so the flying icon draws above the
            // window's other elements.
            var canvas = craftResult.gameObject.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 10;

            // Moves until the squared distance to the backpack is at most 0.5, a real distance of
            // about 0.71, rather than waiting for exact arrival.
            while ((craftResult.transform.position - this._backpackRectTransform.position).sqrMagnitude > 0.5f)
            {
                float step = this._flyingSpeed * Time.deltaTime;

                craftResult.transform.position = Vector3.MoveTowards(craftResult.transform.position, this._backpackRectTransform.position, step);

                yield return null;
            }

            DisposeCraftResult(craftResult);
            _craftResults.Remove(craftResult);

            yield return null;
        }

        /// <summary>
        /// Destroys the Canvas added in ShowCraftResult before pooling, so a reused viewer does not
        /// keep its sorting override; null entries are skipped.
        /// </summary>
        private void DisposeCraftResult(SelectedItemViewer viewer)
        {
            if (viewer != null)
            {
                Destroy(viewer.gameObject.GetComponent<Canvas>());
                viewer.Dispose();
                Instance.PoolManager.Put(viewer);
            }
        }
    }
}
