/*
 * Wall settings that dig with the stone sound, count as naturally generated and report
 * IsDestroyable as false, inheriting everything else from WallTileSettings.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class BedrockWallTileSettings : WallTileSettings
    {
        public BedrockWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override bool IsNaturallyGenerated => true;
        public override bool IsDestroyable => false;
    }
}
