/*
 * Iron bars are a solid, opaque tile that blocks movement and building, digs with the metal sound
 * and uses the regular build manager. Like the hellstone bar, they require a collider underneath
 * and do not set MultipleTiles.
 */
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Tiles
{
    public class IronBarTileSettings : TileSettings
    {
        public IronBarTileSettings()
        {
        }

        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override bool IsTransparent => false;

        public override Color32 Color => new Color32(140, 101, 80, 0);

        public override bool NeedColliderUnder => true;

        public override SoundType SoundDuringDigging => SoundType.DigMetal;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
    }
}
