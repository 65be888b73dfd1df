/*
 * Wall tile that keeps every base wall rule, digs with the stone sound, and uses the same color as
 * the base wall.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class StoneWallTileSettings : WallTileSettings
    {
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override Color32 Color => new Color32(52, 52, 52, 0);
    }
}
