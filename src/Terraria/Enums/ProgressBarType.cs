/*
 * Names the ways a progress bar is drawn; None is the default.
 */
namespace Terraria.Enums
{
    public enum ProgressBarType
    {
        None,
        Filled,
        Tiled,
    }
}
