/*
 * Hellstone bar blocks are a solid, opaque tile that blocks both movement and building, digs with
 * the stone sound and uses the regular build manager. Unlike the hellstone brick and hellstone
 * settings, it also requires a collider beneath it.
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
    internal class HellstoneBarTileSettings : TileSettings
    {
        public HellstoneBarTileSettings()
        {
        }

        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override Color32 Color => new Color32(142, 66, 66, 0);

        public override bool IsTransparent => false;

        public override bool NeedColliderUnder => true;

        public override SoundType SoundDuringDigging => SoundType.DigStone;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
    }
}
