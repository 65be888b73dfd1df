/*
 * Selects an interpolation curve: linear, parabolic or minimum; Linear is zero.
 */
namespace Terraria.Enums
{
    public enum InterpolationType
    {
        Linear, Parabolic, Min
    }
}
