namespace WELDAZO.Terraria.Tiles
{
    using Loot;


    /// <summary>
    /// Herb settings with the light source turned off and loot built from a null item array.
    /// </summary>
    public class GreenGrassTileSettings : HerbTileSettings
    {
        public override bool IsLightSource => false;

        protected override LootData Loot => new LootData(null);
    }
}
