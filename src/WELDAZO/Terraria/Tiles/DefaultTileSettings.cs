/*
 * Tile settings that change only the base defaults, and only to report that the tile has no
 * collision.
 */
namespace WELDAZO.Terraria.Tiles
{
    public class DefaultTileSettings : TileSettings
    {
        public override bool IsCollider => false;
    }
}
