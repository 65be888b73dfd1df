/*
 * Describes a closed 1-by-3 door that is solid, center-anchored and placed through the door build
 * manager. CanBuild first requires collider tiles one cell below the build position and three
 * cells above it, and only then defers to the base placement check. Its loot is a single
 * WoodenDoorOpened item.
 */
using System.Collections.Generic;
using Terraria.Enums;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Tiles
{
    public class WoodenDoorClosedTileSettings : BigTileSettings
    {
        public override byte SizeX => 1;
        public override byte SizeY => 3;
        /// <summary>
        /// Of the tiles shown, this is the only one whose IsCollider is true.
        /// </summary>
        public override bool IsCollider => true;
        public override bool IsColliderForBuild => true;
        public override Pivot Pivot => Pivot.Center;
        public override bool IsTransparent => true;
        public override bool NeedColliderUnder => true;
        public override bool CanLevitate => false;
        public override Color32 Color => new Color32(119, 105, 79, 0);
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override BuildManagerType BuildManagerType => BuildManagerType.Door;

        public override bool CanBuild(Vector2i worldPos, ItemId itemId, MoveDirection faceDirection, ChunkletLayer layer, IWorld world,
            out TileData[] oldBlocks, out Dictionary<Vector2i, ItemId> buildCandidates, out List<Vector2i> ground)
        {
            // Out parameters must be assigned before the early return. On failure a caller sees
            // these empty collections and a null oldBlocks; on success base.CanBuild overwrites
            // all three.
            buildCandidates = new Dictionary<Vector2i, ItemId>();
            ground = new List<Vector2i>();

            TileData bottom = world.GetTileData(worldPos + Vector2i.Down);
            // Both neighbours are read in the layer passed in, so a collider in a different layer
            // does not satisfy the check.
            TileData top = world.GetTileData(worldPos + Vector2i.Up * 3);

            // Failing either side rejects placement outright, and the base size and ground checks
            // never run.
            if (!bottom.TileSettings(layer).IsCollider || !top.TileSettings(layer).IsCollider)
            {
                oldBlocks = null;
                return false;
            }

            return base.CanBuild(worldPos, itemId, faceDirection, layer, world, out oldBlocks, out buildCandidates, out ground);
        }

        /// <summary>
        /// Being expression-bodied, this builds a new LootData on every read. Its one entry relies
        /// on the LootItem defaults for count and probability.
        /// </summary>
        protected override LootData Loot => new LootData(new LootItem[] { new LootItem(ItemId.WoodenDoorOpened, LootType.Common) });
    }
}
