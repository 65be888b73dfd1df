/*
 * Describes a solid, opaque blue brick tile by overriding base-class properties. It blocks
 * movement, uses the regular build manager and the stone digging sound, and is flagged as
 * naturally generated and as supporting multiple tiles.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using UnityEngine;
using Terraria.Enums;

namespace WELDAZO.Terraria.Tiles
{
    public class BlueBrickTileSettings : TileSettings
    {
        public override bool IsCollider => true;
        public override bool IsTransparent => false;
        public override Color32 Color => new Color32(66, 84, 109, 0);
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override bool MultipleTiles => true;
        public override bool IsNaturallyGenerated => true;
    }
}
