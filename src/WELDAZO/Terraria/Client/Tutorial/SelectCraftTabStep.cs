/*
 * Completes when the inventory craft window switches to the chosen item category tab.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Client.GUI;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class SelectCraftTabStep : TutorialStepBase
    {
        private ItemCategory _crafTab;
        public SelectCraftTabStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description, ItemCategory craftTab) : base(tutorialController, tutorialUiTarget, description)
        {
            _crafTab = craftTab;
        }

        public override void Start()
        {
            base.Start();
            GameUI.Instance.InventoryWindow.CraftWindow.CraftTabChanged += OnCraftTabChanged;
        }

        public override void Skip()
        {
            GameUI.Instance.InventoryWindow.CraftWindow.CraftTabChanged -= OnCraftTabChanged;
            base.Skip();
        }

        private void OnCraftTabChanged(ItemCategory itemCategory)
        {
            // Changes to any other tab are ignored, and the handler stays subscribed until the
            // chosen tab is picked or Skip runs.
            if (itemCategory == _crafTab)
            {
                GameUI.Instance.InventoryWindow.CraftWindow.CraftTabChanged -= OnCraftTabChanged;
                RaiseComplete();
            }
        }
    }
}
