/*
 * Names the two views item info can use; FromBackpack is zero.
 */
namespace Terraria.Enums
{
    public enum InfoView
    {
        FromBackpack,
        AboveHotbar,
    }
}
