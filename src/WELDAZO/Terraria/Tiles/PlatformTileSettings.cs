/*
 * Settings for a wooden platform tile whose CanBuild override makes placement easier. A platform
 * can go into any cell that is not occupied for building and holds no lava, as long as one of its
 * four neighbours is already a wooden platform or the cell has a wall behind it. Otherwise the
 * decision and all three out values come from the base TileSettings.CanBuild. Because platforms
 * are transparent, do not collide for movement and are centre-pivoted, a row can be built out
 * sideways from one anchored piece.
 */
namespace WELDAZO.Terraria.Tiles
{
    using System.Collections.Generic;
    using global::Terraria.Enums;
    using UnityEngine;
    using global::Utilities;
    using WorldDatas;
    using Client.Sound;
    using Mesh;

    public class PlatformTileSettings : TileSettings
    {
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override Color32 Color => new Color32(r: 191, g: 142, b: 111, a: 0);
        public override bool IsTransparent => true;
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override Submesh Submesh => Submesh.NonColliders;
        public override Pivot Pivot => Pivot.Center;

        public override bool CanBuild(Vector2i worldPos, ItemId itemId, MoveDirection faceDirection, ChunkletLayer layer, IWorld world, out TileData[] oldBlocks, out Dictionary<Vector2i, ItemId> buildCandidates, out List<Vector2i> ground)
        {
            // The out values start empty, so the early rejection for an occupied or lava cell
            // returns no candidates.
            buildCandidates = new Dictionary<Vector2i, ItemId>();
            oldBlocks = null;
            ground = new List<Vector2i>();

            var existTileData = world.GetTileData(worldPos);

            // The check uses the settings of the existing tile on the requested layer, not the
            // platform's own settings.
            if (existTileData.TileSettings(layer).IsColliderForBuild || existTileData.ContainsLava())
            {
                return false;
            }
            
            // Any one of these conditions is enough. For example, a cell just to the right of an
            // existing platform passes through the Left check. An empty cell with a non-Air wall
            // passes even when no platform is nearby.
            if (world.GetTileData(worldPos + Vector2i.Left).TileId == ItemId.WoodenPlatform
                || world.GetTileData(worldPos + Vector2i.Right).TileId == ItemId.WoodenPlatform
                || world.GetTileData(worldPos + Vector2i.Up).TileId == ItemId.WoodenPlatform
                || world.GetTileData(worldPos + Vector2i.Down).TileId == ItemId.WoodenPlatform
                || world.GetTileData(worldPos).WallId != ItemId.Air)
            {
                buildCandidates.Add(worldPos, itemId);
                // The old block is read from the world again at the same cell as existTileData.
                oldBlocks = new[]
                {
                    world.GetTileData(worldPos)
                };

                return true;
            }

            // The base call overwrites oldBlocks, buildCandidates and ground, so the collections
            // made above are dropped on this path and the base results are passed through
            // unchanged.
            if (base.CanBuild(worldPos, itemId, faceDirection, layer, world, out oldBlocks, out buildCandidates, out ground))
            {
                return true;
            }

            return false;
        }
    }
}
