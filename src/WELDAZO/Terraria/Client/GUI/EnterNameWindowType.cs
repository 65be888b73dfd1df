/*
 * Enum with two values, PlayerName and Worldname, for name entry.
 */
namespace WELDAZO.Terraria.Client.GUI
{
    public enum EnterNameWindowType
    {
        PlayerName,
        Worldname
    }
}
