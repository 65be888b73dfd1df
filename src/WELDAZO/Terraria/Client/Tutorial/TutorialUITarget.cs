/*
 * Identifiers for UI elements, each matched to a RectTransform through UITargetData; None, the
 * zero value, marks no target.
 */
namespace WELDAZO.Terraria.Client.Tutorial
{
    public enum TutorialUITarget
    {
        None,
        DescriptionButton,
        LeftJoystick,
        RightJoystick,
        InventoryButton,
        CraftTab,
        CraftButton,
        CloseInventoryButton,
        CloseIngridientsButton,
        EquipmentCategoryTab,
        InventoryTab,
        EquipButton,
        EquipmentTab,
        SwapToggle
    }
}
