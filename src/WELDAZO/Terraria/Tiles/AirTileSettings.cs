/*
 * Settings for a tile that blocks nothing and is marked to ignore lava.
 */
namespace WELDAZO.Terraria.Tiles {
    public class AirTileSettings : TileSettings
    {
        public AirTileSettings() {}

        public override bool IsCollider => false;
        public override bool IsIgnoreLava => true;
    }
}
