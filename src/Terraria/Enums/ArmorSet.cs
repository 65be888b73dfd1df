/*
 * Names the material sets armor can belong to; None is zero.
 */
namespace Terraria.Enums
{
    public enum ArmorSet
    {
        None,
        Wood,
        Copper,
        Iron,
        Silver,
        Gold,
        Platinum
    }
}
