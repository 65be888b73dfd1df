/*
 * Settings for a bottle placed as a tile, which also serves as the PlacedBottle crafting station.
 * The CanBuild override limits where the bottle can go. The target cell must not be occupied for
 * building and must hold no lava. The cell directly below must hold a wooden platform, wooden
 * table, workbench or bookcase. When these hold, the target cell becomes the only build candidate
 * and its current tile becomes the only old block. The ground list is returned empty on every
 * path.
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

    public class PlacedBottleTileSettings : TileSettings
    {
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => true;
        public override Color32 Color => new Color32(r: 133, g: 213, b: 247, a: 0);
        public override SoundType SoundDuringDigging => SoundType.DigGlass;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override bool MultipleTiles => false;
        public override bool NeedColliderUnder => true;
        public override CraftingStation CraftingStation => CraftingStation.PlacedBottle;
        public override Submesh Submesh => Submesh.NonColliders;
        public override Pivot Pivot => Pivot.Bottom;

        public override bool CanBuild(Vector2i worldPos, ItemId itemId, MoveDirection faceDirection, ChunkletLayer layer, IWorld world, out TileData[] oldBlocks, out Dictionary<Vector2i, ItemId> buildCandidates, out List<Vector2i> ground)
        {
            // The out values are set first, so every early return gives a null oldBlocks and empty
            // collections.
            oldBlocks = null;
            buildCandidates = new Dictionary<Vector2i, ItemId>();
            ground = new List<Vector2i>();

            var tile = world.GetTileData(worldPos);
            
            // A cell that counts as a build collider on the requested layer rejects placement, and
            // so does a cell with lava.
            if (tile.TileSettings(layer).IsColliderForBuild || tile.ContainsLava())
            {
                return false;
            }
            
            var under = world.GetTileData(worldPos + Vector2i.Down);

            // Only the cell at worldPos + Down is checked. For example, a bottle over a workbench
            // passes, while a bottle over plain ground returns false.
            if (under.TileId == ItemId.WoodenPlatform
                || under.TileId == ItemId.WoodenTable
                || under.TileId == ItemId.Workbench
                || under.TileId == ItemId.Bookcase)
            {
                buildCandidates.Add(worldPos, itemId);
            }
            else
            {
                return false;
            }

            // The bottle replaces exactly one tile, the one that was in the target cell before.
            oldBlocks = new[]
            {
                tile
            };

            return true;
        }
    }
}
