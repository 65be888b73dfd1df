/*
 * Classifies consumable items; None is zero, the default value.
 */
namespace Terraria.Enums
{
    public enum ConsumableType
    {
        None,
        Potion,
        Debuff,
        Instant
    }
}
