/*
 * Tutorial step that makes sure the backpack holds at least the candidate item's stack count by
 * adding only the shortfall, then reports completion at once.
 */
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class AddToBackpackStep : TutorialStepBase
    {
        private Item _addCandidate;

        public AddToBackpackStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description, Item item) : base(tutorialController, tutorialUiTarget, description)
        {
            _addCandidate = item;
        }

        public override void Start()
        {
            int currentBackpackCount = TutorialController.Player.Backpack.GetItemCount(_addCandidate.ItemId);
            int stackCount = _addCandidate.StackCount;

            if (currentBackpackCount > 0)
            {
                // Example: a stack of 10 with 4 already held adds 6; with 12 held the result is -2
                // and nothing is added.
                stackCount -= currentBackpackCount;
            }

            if (stackCount > 0)
            {
                TutorialController.Player.Backpack.AddItem(_addCandidate, stackCount, OriginOfItem.Generated, -1);
            }

            // Completes whether or not anything was added.
            RaiseComplete();
        }
    }
}
