/*
 * Holds shared constants; AIR is an alias for the air tile's item id.
 */
namespace WELDAZO.Terraria
{
    public static class GlobalConstants
    {
        public static class TileConstants
        {
            public const ItemId AIR = ItemId.Air;
        }
    }
}
