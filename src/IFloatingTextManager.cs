using WELDAZO.Terraria.Items;
using UnityEngine;

/// <summary>
/// All positions passed here are world positions, not screen positions.
/// </summary>
public interface IFloatingTextManager
{
    /// <summary>
    /// Shows floating drop text.
    /// </summary>
    /// <param name="item">Item.</param>
    /// <param name="worldPos">World position of the text.</param>
    /// <param name="color">Color of the text.</param>
    void ShowFloatingDropText(Item item, Vector3 worldPos, Color color);

    /// <summary>
    /// Shows damage text.
    /// </summary>
    /// <param name="value">Amount of the damage.</param>
    /// <param name="worldPos">World position of the text.</param>
    /// <param name="color">Color of the text.</param>
    void ShowDamageText(int value, Vector3 worldPos, Color color);

    /// <summary>
    /// Shows floating text.
    /// </summary>
    /// <param name="text">Text.</param>
    /// <param name="worldPos">World position of the text.</param>
    /// <param name="color">Color of the text.</param>
    FloatingCombatText ShowFloatingCombatText(string text, Vector3 worldPos, Color color);
}
