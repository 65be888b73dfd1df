/*
 * The lava wall is a naturally generated wall that cannot be destroyed, uses the stone dig sound
 * and has its own color. Its inherited loot is replaced with a LootData built from null.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class LavaWallTileSettings : WallTileSettings
    {
        public LavaWallTileSettings()
        {
        }

        public override SoundType SoundDuringDigging => SoundType.DigStone;

        public override bool IsNaturallyGenerated => true;

        public override bool IsDestroyable => false;

        public override Color32 Color => new Color32(40, 37, 35, 0);

        protected override LootData Loot => new LootData(null);
    }
}
