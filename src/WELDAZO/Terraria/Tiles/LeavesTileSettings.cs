/*
 * Tree leaves are transparent, bottom-pivoted tiles in the non-collider submesh. They do not block
 * movement but do block building, are managed by the Tree build manager and ignore lava.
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
    public class LeavesTileSettings : TileSettings
    {
        public LeavesTileSettings()
        {
        }

        /// <summary>
        /// A tile that is not a collider can still block building, because IsColliderForBuild is
        /// checked separately.
        /// </summary>
        public override bool IsCollider => false;

        public override bool IsColliderForBuild => true;

        public override bool IsTransparent => true;

        public override Color32 Color => new Color32(27, 197, 109, 0);

        public override Pivot Pivot => Pivot.Bottom;

        public override BuildManagerType BuildManagerType => BuildManagerType.Tree;

        public override SoundType SoundDuringDigging => SoundType.DigGrass;

        /// <summary>
        /// Each read returns a fresh empty array, so no tool type is listed for harvesting.
        /// </summary>
        public override ToolType[] HarvestTools => new ToolType[0];

        public override bool IsIgnoreLava => true;

        /// <summary>
        /// Breaking leaves yields one Wood loot entry, and the list is built anew on each read.
        /// </summary>
        protected override LootData Loot => new LootData(new LootItem[] {
            new LootItem(ItemId.Wood, LootType.Common, 1, 1, 1f),
        });

        public override Submesh Submesh => Submesh.NonColliders;
    }
}
