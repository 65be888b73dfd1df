/*
 * Solid wood tile that collides for movement and building, uses the regular build manager and wood
 * sound, and keeps the base color.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;

namespace WELDAZO.Terraria.Tiles
{
    public class WoodTileSettings : TileSettings
    {
        public override bool IsCollider => true;
        public override bool IsColliderForBuild => true;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override bool MultipleTiles => true;
    }
}
