/*
 * Completes once the backpack holds at least the condition item's StackCount of that item,
 * re-checking on every backpack add or update. The arrow is given the world target but left
 * disabled in Start. Events for other item IDs are ignored.
 */
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;
using UnityEngine;
using UnityEngine.UI;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class DropStep : TutorialStepBase
    {
        private Vector2 _targetPos;
        private Item _conditionItem;

        public DropStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description, Item conditionItem, Vector2 targetPos)
            : base(tutorialController, tutorialUiTarget, description)
        {
            _conditionItem = conditionItem;
            _targetPos = targetPos;
        }

        public override void Start()
        {
            TutorialController.DescriptionText.text = Description;

            TutorialController.Player.Backpack.ItemAdded += OnItemStatusChanged;
            TutorialController.Player.Backpack.ItemUpdated += OnItemStatusChanged;

            TutorialController.Arrow.SetWorldTarget(_targetPos);
            // The target is stored, but the arrow stays hidden for this step.
            TutorialController.Arrow.Disable();
        }

        public override void Skip()
        {
            TutorialController.Player.Backpack.ItemAdded -= OnItemStatusChanged;
            TutorialController.Player.Backpack.ItemUpdated -= OnItemStatusChanged;
            base.Skip();
        }

        private void OnItemStatusChanged(Item item, OriginOfItem origin)
        {
            CheckComplete(item);
        }

        private void CheckComplete(Item item)
        {
            if (item.ItemId != _conditionItem.ItemId)
            {
                return;
            }
            TutorialController.Arrow.Disable();

            // The whole backpack count is compared, not the amount in this one event. A goal of 3
            // with 3 already held completes on the next matching event.
            var backpackItemStackCount = TutorialController.Player.Backpack.GetItemCount(item);
            if (backpackItemStackCount < _conditionItem.StackCount)
            {
                return;
            }
            TutorialController.Player.Backpack.ItemAdded -= OnItemStatusChanged;
            TutorialController.Player.Backpack.ItemUpdated -= OnItemStatusChanged;

            RaiseComplete();
        }
    }
}
