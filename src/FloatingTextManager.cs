/*
 * Turns item drops and damage numbers into floating text labels taken from the pool of the
 * injected main instance. Both entry points format a string and then go through
 * ShowFloatingCombatText.
 */
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;

public class FloatingTextManager : IFloatingTextManager
{
    private readonly IMainInstance _mainInstance;

    public FloatingTextManager(IMainInstance mainInstance)
    {
        _mainInstance = mainInstance;
    }

    public void ShowFloatingDropText(Item item, Vector3 worldPos, Color color)
    {
        string name = item.GetDescription(true, false);
        // A stack of more than one gets its count appended, so a stack of 5 shows as "name (5)".
        ShowFloatingCombatText(item.StackCount > 1 ? $"{name} ({item.StackCount})" : name, worldPos, color);
    }

    public void ShowDamageText(int value, Vector3 worldPos, Color color)
    {
        ShowFloatingCombatText(value.ToString(), worldPos, color);
    }

    /// <summary>
    /// Returns the label so the caller can keep it, for example to add damage with
    /// UpdateDamageValue or to subscribe to Disposed.
    /// </summary>
    public FloatingCombatText ShowFloatingCombatText(string text, Vector3 worldPos, Color color)
    {
        FloatingCombatText floatingText = _mainInstance.PoolManager.GetFloatingCombatText();
        floatingText.Show(text, worldPos, color);
        return floatingText;
    }
}
