/*
 * Wall tile that keeps every base wall rule but digs with the wood sound and has its own map
 * color.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class WoodWallTileSettings : WallTileSettings
    {
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override Color32 Color => new Color32(73, 51, 36, 0);
    }
}
