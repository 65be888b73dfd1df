/*
 * A mushroom reuses the herb settings but turns off light emission and sets its own colour.
 */
namespace WELDAZO.Terraria.Tiles
{
    using UnityEngine;

    public class MushroomTileSettings : HerbTileSettings
    {
        public override bool IsLightSource => false;
        public override Color32 Color => new Color32(r: 182, g: 175, b: 130, a: 0);
    }
}
