/*
 * Completes when the player equips an armor piece with the condition item's ID. Like the crafting
 * step, Start waits one frame, then points the arrow at the inventory cell holding that item with
 * a tap hint. Selecting that cell unsubscribes the selection handler and runs base.Start one
 * further frame later to show the step's own hint. Equip events that carry no new item are
 * ignored.
 */
using System.Linq;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class EquipArmorStep : TutorialStepBase
    {
        private Item _conditionItem;

        public EquipArmorStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description, Item conditionItem)
            : base(tutorialController, tutorialUiTarget, description)
        {
            _conditionItem = conditionItem;
        }

        public override void Start()
        {
            TutorialController.Player.Armor.ArmorEquiped += OnArmorEquiped;
            GameUI.Instance.InventoryWindow.GridController.Selected += OnViewerSelected;

            // Deferring one frame lets the inventory viewers hold their items before the search.
            // If no viewer has the item, no arrow is set.
            global::Utilities.Utils.SkipFrames(1, () =>
            {
                var viewer = GameUI.Instance.InventoryWindow.GridController.ItemsViewers.FirstOrDefault(v =>
                {
                    return v.Item != null && v.Item.ItemId == _conditionItem.ItemId;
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
            TutorialController.Player.Armor.ArmorEquiped -= OnArmorEquiped;
            GameUI.Instance.InventoryWindow.GridController.Selected -= OnViewerSelected;
            base.Skip();
        }

        private void OnViewerSelected(SelectedItemViewer viewer, bool selected)
        {
            if (selected && viewer.Item != null && viewer.Item.ItemId == _conditionItem.ItemId)
            {
                GameUI.Instance.InventoryWindow.GridController.Selected -= OnViewerSelected;
                // base.Start is deferred another frame after the selection instead of running
                // inside the selection handler.
                global::Utilities.Utils.SkipFrames(1, () =>
                {
                    base.Start();
                });
            }
        }

        /// <summary>
        /// Only the newly equipped item is checked. The replaced item and the third argument do not
        /// affect completion.
        /// </summary>
        private void OnArmorEquiped(Item old, Item newItem, bool arg3)
        {
            if (newItem != null)
            {
                if (newItem.ItemId == _conditionItem.ItemId)
                {
                    TutorialController.Player.Armor.ArmorEquiped -= OnArmorEquiped;
                    RaiseComplete();
                }
            }
        }
    }
}
