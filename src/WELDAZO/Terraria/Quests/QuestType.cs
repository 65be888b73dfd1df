/*
 * Byte-backed quest kinds with explicit codes 0 to 3; None is the default.
 */
namespace WELDAZO.Terraria.Quests
{
    public enum QuestType : byte
    {
        None = 0x00,
        Collect = 0x01,
        Kill = 0x02,
        Craft = 0x03
    }
}
