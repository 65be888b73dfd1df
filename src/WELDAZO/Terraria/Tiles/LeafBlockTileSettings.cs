/*
 * The placeable leaf block collides for both movement and building, uses the green shared with
 * herbs and leaves, digs with the grass sound and sets MultipleTiles. Its loot is replaced with a
 * LootData built from null.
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
    public class LeafBlockTileSettings : TileSettings
    {
        public LeafBlockTileSettings()
        {
        }

        public override bool IsCollider => true;

        public override bool IsColliderForBuild => true;

        public override Color32 Color => new Color32(27, 197, 109, 0);

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override SoundType SoundDuringDigging => SoundType.DigGrass;

        public override bool MultipleTiles => true;

        protected override LootData Loot => new LootData(null);
    }
}
