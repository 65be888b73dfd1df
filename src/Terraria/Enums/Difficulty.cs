/*
 * Names the game difficulty levels, with None as the zero default.
 */
namespace Terraria.Enums
{
    public enum Difficulty
    {
        None,
        Easy,
        Normal,
        Hard
    }
}
