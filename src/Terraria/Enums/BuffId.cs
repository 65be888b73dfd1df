/*
 * Identifies each buff kind; None is zero, the default value.
 */
namespace Terraria.Enums
{
    public enum BuffId
    {
        None,
        PotionSickness,
        OnFire,
        ObsidianSkin,
        CozyFire,
        Burning,
        ManaRegeneration
    }
}
