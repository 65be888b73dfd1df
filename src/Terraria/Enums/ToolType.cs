/*
 * Names the tool kinds, with None as the zero default value.
 */
namespace Terraria.Enums
{
    public enum ToolType
    {
        None,
        Pickaxe,
        Hammer, 
        EmptyBucket, 
        Umbrella, 
        FullBucket
    }
}
