/*
 * A herb tile that is the same as its base herb settings except that it is not a light source.
 */
namespace WELDAZO.Terraria.Tiles
{
    public class WaterleafTileSettings : HerbTileSettings
    {
        public override bool IsLightSource => false;
    }
}
