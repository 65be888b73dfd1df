/*
 * The iron brick wall is a naturally generated wall that cannot be destroyed and plays the metal
 * dig sound.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class IronBrickWallTileSettings : WallTileSettings
    {
        public IronBrickWallTileSettings()
        {
        }

        public override SoundType SoundDuringDigging => SoundType.DigMetal;

        public override bool IsNaturallyGenerated => true;

        public override bool IsDestroyable => false;
    }
}
