/*
 * Wall that digs with the metal sound and reports color (75, 32, 11, 0), keeping the inherited
 * naturally-generated flag and loot.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;
using Color = UnityEngine.Color;

namespace WELDAZO.Terraria.Tiles
{
    public class CopperBrickWallTileSettings : WallTileSettings
    {
        public CopperBrickWallTileSettings() { }
        public override SoundType SoundDuringDigging => SoundType.DigMetal;
        public override Color32 Color => new Color32(75, 32, 11, 0);
    }
}
