/*
 * Wall that digs with the wood sound and reports color (88, 61, 46, 0), the same color as the dirt
 * and cave walls.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class PlankedWallTileSettings : WallTileSettings
    {
        public PlankedWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override Color32 Color => new Color32(88, 61, 46, 0);
    }
}
