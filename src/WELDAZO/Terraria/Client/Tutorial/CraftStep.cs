/*
 * Guides the player through crafting an item and then closing the recipe window. Start listens for
 * crafts and for inventory selection. One frame later, it points the arrow at the inventory cell
 * holding the condition item and asks the player to tap it. Selecting that cell runs base.Start to
 * show the step's own hint. Crafted result counts are deducted from the condition. When it reaches
 * zero, a nested OpenWindowStep is started, and this step completes when that nested step
 * completes.
 */
using System.Linq;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Crafting;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class CraftStep : TutorialStepBase
    {
        /// <summary>
        /// StackCount on this Item is reduced in place as crafts happen.
        /// </summary>
        private Item _condition;

        public CraftStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description, Item condition) 
            : base(tutorialController, tutorialUiTarget, description)
        {
            _condition = condition;
        }

        public override void Start()
        {
            TutorialController.MainInstance.CraftManager.OnCraft += OnItemCrafted;

            GameUI.Instance.InventoryWindow.GridController.Selected += OnViewerSelected;

            // The lookup is deferred one frame, and nothing is pointed at if no viewer then holds
            // the condition item.
            Utils.SkipFrames(1, () =>
            {
                var viewer = GameUI.Instance.InventoryWindow.GridController.ItemsViewers.FirstOrDefault(v =>
                {
                    return v.Item != null && v.Item.ItemId == _condition.ItemId;
                });
                if (viewer != null)
                {
                    TutorialController.DescriptionText.text = Main.Instance.LocalizationController.GetDescription(UIText.TapHere);
                    UITarget = new UITargetData() { Pivot = Pivot.Bottom, Rect = viewer.rectTransform() };
                    SetupArrow();
                }

            });
        }

        public override void Skip()
        {
            TutorialController.MainInstance.CraftManager.OnCraft -= OnItemCrafted;
            GameUI.Instance.InventoryWindow.GridController.Selected -= OnViewerSelected;
            base.Skip();
        }

        private void OnViewerSelected(SelectedItemViewer viewer, bool selected)
        {
            if (selected && viewer.Item != null && viewer.Item.ItemId == _condition.ItemId)
            {
                GameUI.Instance.InventoryWindow.GridController.Selected -= OnViewerSelected;
                // The step's own description and UI target appear only after the matching cell is
                // selected. Before that, only the tap hint shows.
                base.Start();
            }
        }

        private void OnItemCrafted(IRecipe recipe, bool success)
        {
            if (_condition.IsSameItem(recipe.ResultItem.Item))
            {
                // The full result count is subtracted per craft. A goal of 5 with a recipe
                // yielding 3 goes 5, 2, -1, completing on the second craft.
                _condition.StackCount -= recipe.ResultItem.Count;
                if (_condition.StackCount <= 0)
                {
                    TutorialController.MainInstance.CraftManager.OnCraft -= OnItemCrafted;
                    // Completion is handed to a nested step that waits for the ingredients window
                    // to be closed. RaiseComplete fires from that step's StepCompleted.
                    var closeWindowStep = new OpenWindowStep(TutorialController, TutorialUITarget.CloseIngridientsButton,
                        Main.Instance.LocalizationController.GetDescription(UIText.CloseRecipeWindow), typeof(IngredientsViewer), false);
                    closeWindowStep.StepCompleted += () =>
                    {
                        RaiseComplete();
                    };
                    closeWindowStep.Start();
                }
            }
        }
    }
}
