/*
 * Configures solid, opaque copper ore that collides for movement and building. It supports
 * multiple tiles and digs with the stone sound, not the metal sound used by the copper bar and
 * brick.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using UnityEngine;
using Terraria.Enums;

namespace WELDAZO.Terraria.Tiles
{
    public class CopperOreTileSettings : TileSettings
    {
        public override bool IsCollider => true;
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => false;
        public override SoundType SoundDuringDigging => SoundType.DigStone;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override Color32 Color => new Color32(150, 67, 22, 0);
        public override bool MultipleTiles => true;
    }
}
