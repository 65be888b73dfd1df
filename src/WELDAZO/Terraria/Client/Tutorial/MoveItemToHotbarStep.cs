/*
 * Guides the player to put a given item on the hotbar in three stages: open the backpack, select
 * the item and turn on the swap toggle, then close the backpack. Each stage runs as an
 * OpenWindowStep or as an event handler. Skip unsubscribes both handlers and skips the first
 * sub-step. If the hotbar already has a slot for the item, Start completes at once without showing
 * anything.
 */
using System.Linq;
using Terraria.Enums;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class MoveItemToHotbarStep : TutorialStepBase
    {
        /// <summary>
        /// Compared by ItemId only, against both backpack viewers and hotbar slots.
        /// </summary>
        private Item _targetItem;
        private OpenWindowStep _subStep;


        public MoveItemToHotbarStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description, Item targetItem) : base(tutorialController, tutorialUiTarget, description)
        {
            _targetItem = targetItem;
        }

        public override void Start()
        {
            if (!CheckComplete())
            {
                _subStep = new OpenWindowStep(TutorialController, TutorialUITarget.InventoryButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial13), typeof(BackpackWindow), true);
                _subStep.StepCompleted += () =>
                {
                    TutorialController.Player.Backpack.ItemsSwaped += OnItemSwaped;

                    GameUI.Instance.InventoryWindow.GridController.Selected += OnViewerSelected;

                    // Runs one frame after the open event. If no grid viewer holds the item, the
                    // text and arrow stay as the sub-step left them.
                    Utils.SkipFrames(1, () =>
                    {
                        var viewer = GameUI.Instance.InventoryWindow.GridController.ItemsViewers.FirstOrDefault(v => v.Item != null && v.Item.ItemId == _targetItem.ItemId);

                        if (viewer != null)
                        {
                            TutorialController.DescriptionText.text = Main.Instance.LocalizationController.GetDescription(UIText.TapHereSwap);
                            UITarget = new UITargetData() {Rect = viewer.rectTransform(), Pivot = Pivot.Bottom};
                            SetupArrow();
                        }
                    });
                };
                _subStep.Start();
            }
            else
            {
                RaiseComplete();
            }
        }

        public override void Skip()
        {
            // Removing a handler that was never added does nothing in C#, so Skip works from any
            // stage.
            TutorialController.Player.Backpack.ItemsSwaped -= OnItemSwaped;
            GameUI.Instance.InventoryWindow.GridController.Selected -= OnViewerSelected;

            if (_subStep != null)
            {
                _subStep.Skip();
            }
            base.Skip();
        }

        private void OnViewerSelected(SelectedItemViewer viewer, bool selected)
        {
            if (selected && viewer.Item != null && viewer.Item.ItemId == _targetItem.ItemId)
            {
                GameUI.Instance.InventoryWindow.GridController.Selected -= OnViewerSelected;
                // The cast to the nullable type makes FirstOrDefault return null when no
                // SwapToggle target is registered, instead of a default struct with a null Rect.
                UITarget = TutorialController.UITargetDatas.Where(p => p.TutorialUiTarget == TutorialUITarget.SwapToggle).Cast<UITargetData?>().FirstOrDefault();
                SetupArrow();

                if (UITarget != null)
                {
                    var toggle = UITarget.Value.Rect.gameObject.GetComponent<Toggle>();

                    if (toggle != null)
                    {
                        // Acts only when the toggle turns on. It then points at the third grid
                        // viewer (ElementAt(2) throws if there are fewer than three) and removes
                        // every listener on the toggle, so it fires once.
                        toggle.onValueChanged.AddListener(b =>
                        {
                            if (b)
                            {
                                var targetViewer = GameUI.Instance.InventoryWindow.GridController.ItemsViewers.ElementAt(2);
                                if (targetViewer != null)
                                {
                                    UITarget = new UITargetData() {Rect = targetViewer.rectTransform(), Pivot = Pivot.Bottom};
                                    SetupArrow();
                                }
                                TutorialController.DescriptionText.text = Main.Instance.LocalizationController.GetDescription(UIText.TapThere);
                                toggle.onValueChanged.RemoveAllListeners();
                            }
                        });
                    }
                }
            }
        }

        private void OnItemSwaped(Item arg1, Item arg2)
        {
            // Every swap triggers a hotbar check. Swaps that leave the item out of the hotbar are
            // ignored, and the handler stays subscribed.
            if (CheckComplete())
            {
                TutorialController.Player.Backpack.ItemsSwaped -= OnItemSwaped;

                // The last stage waits for the BackpackWindow to close (isOpen false) and forwards
                // its completion to RaiseComplete.
                var subStep = new OpenWindowStep(TutorialController, TutorialUITarget.CloseInventoryButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial15), typeof(BackpackWindow), false);
                subStep.StepCompleted += RaiseComplete;
                subStep.Start();
            }
        }

        private bool CheckComplete()
        {
            return TutorialController.Player.PlayerHud.HotbarViewer.GetSlot(_targetItem.ItemId) != null;
        }
    }
}
