/*
 * Red ice block settings override only collision, the build manager and MultipleTiles, so color,
 * sound and transparency come from TileSettings.
 */
using Terraria.Enums;
namespace WELDAZO.Terraria.Tiles
{
    public class RedIceBlockTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override bool MultipleTiles => true;
    }
}
