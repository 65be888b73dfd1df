/*
 * Completes when the player holds an item with the given ItemId. If it is already selected, the
 * step ends at once; if it has a hotbar slot, the arrow points at that slot. Otherwise a
 * MoveItemToHotbarStep runs first, and the same two checks repeat when it completes. Skip removes
 * the hand-change handler and skips the sub-step if one was made.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;

namespace WELDAZO.Terraria.Client.Tutorial
{


    public class TakeInHandStep : TutorialStepBase
    {
        private Item _conditionItem;

        private MoveItemToHotbarStep _subStep;

        public TakeInHandStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description, Item condition) : base(tutorialController, tutorialUiTarget, description)
        {
            _conditionItem = condition;
        }

        public override void Start()
        {

            Item item = TutorialController.Player.PlayerHud.HotbarViewer.SelectedItem();

            if (item != null && item.ItemId == _conditionItem.ItemId)
            {
                RaiseComplete();
            }
            else
            {

                // The arrow sits at the top pivot of the hotbar slot. Description text is set only
                // on this path and after the sub-step.
                var itemViewer = TutorialController.Player.PlayerHud.HotbarViewer.GetSlot(_conditionItem.ItemId);

                if (itemViewer != null)
                {
                    UITarget = new UITargetData() {Rect = itemViewer.rectTransform(), Pivot = Pivot.Top};
                    TutorialController.Player.ItemInHandChanged += OnItemInHandChaged;
                    SetupArrow();
                    TutorialController.DescriptionText.text = Description;
                }
                else
                {
                    _subStep = new MoveItemToHotbarStep(TutorialController, TutorialUITarget.None, "Move platform to hotbar and select it", _conditionItem);

                    _subStep.StepCompleted += () =>
                    {

                        // Read again because the hotbar selection may have changed while the
                        // sub-step ran.
                        item = TutorialController.Player.PlayerHud.HotbarViewer.SelectedItem();

                        if (item != null && item.ItemId == _conditionItem.ItemId)
                        {
                            RaiseComplete();
                        }
                        else
                        {
                            var viewer = TutorialController.Player.PlayerHud.HotbarViewer.GetSlot(_conditionItem.ItemId);

                            if (viewer != null)
                            {
                                UITarget = new UITargetData() { Rect = viewer.rectTransform(), Pivot = Pivot.Top };
                                SetupArrow();
                                TutorialController.DescriptionText.text = Description;
                            }

                            // Subscribed even when no slot is found, so selecting the item by
                            // other means still completes the step.
                            TutorialController.Player.ItemInHandChanged += OnItemInHandChaged;
                        } 
                    };
                    _subStep.Start();
                }
            }
        }

        public override void Skip()
        {
            TutorialController.Player.ItemInHandChanged -= OnItemInHandChaged;

            if (_subStep != null)
            {
                _subStep.Skip();
            }

            base.Skip();
        }


        private void OnItemInHandChaged(Item oldItem, Item newItem)
        {
            // An empty hand reports null and is ignored, so only a held item is compared.
            if (newItem == null)
            {
                return;
            }

            if (newItem.ItemId == _conditionItem.ItemId)
            {
                TutorialController.Player.ItemInHandChanged -= OnItemInHandChaged;
                RaiseComplete();
            }
        }
    }
}
