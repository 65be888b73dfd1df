/*
 * Names the accessory kinds an item can have; None is zero, the default value.
 */
namespace Terraria.Enums
{
    public enum AccessoryType
    {
        None,
        BootsOfSpeed,
        RingOfRegeneration,
        RingOfDefence,
        RingOfAttack,
        RingOfHealth,
        RingOfDoubleJump,
        RingOfInvisibility
    }
}
