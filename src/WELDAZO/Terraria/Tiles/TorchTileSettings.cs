/*
 * Light-emitting, see-through tile that players pass through but that still blocks building, drawn
 * in the non-collider submesh with a bottom pivot. Placement runs in two steps: CanBuild checks
 * the target cell and its neighbours and fills the out parameters, then BuildBlock consumes those
 * old blocks, picks a decor variant from neighbouring colliders and writes the tile through
 * SetBlock. BuildBlock does nothing unless it receives the non-empty oldBlocks that a successful
 * CanBuild produces.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Tiles
{
    public class TorchTileSettings : TileSettings
    {
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => true;
        public override Pivot Pivot => Pivot.Bottom;
        public override bool IsLightSource => true;
        public override Color32 Color => new Color32(253, 221, 3, 0);
        public override float BrightnessLow => 100f;
        public override float BrightnessHigh => 100f;
        public override BuildManagerType BuildManagerType => BuildManagerType.Torch;
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override Submesh Submesh => Submesh.NonColliders;

        public TorchTileSettings() { }

        public override bool CanBuild(
            Vector2i worldPos, 
            ItemId itemId, 
            MoveDirection faceDirection, 
            ChunkletLayer layer, 
            IWorld world, 
            out TileData[] oldBlocks, 
            out Dictionary<Vector2i, ItemId> buildCandidates, 
            out List<Vector2i> ground)
        {
            // The outputs are set before any check, so every rejected placement leaves oldBlocks
            // null and both collections empty.
            oldBlocks = null;
            buildCandidates = new Dictionary<Vector2i, ItemId>();
            ground = new List<Vector2i>();

            TileData tileData = world.GetTileData(worldPos);

            // The target cell is refused if its tile in the requested layer blocks building or
            // holds lava.
            if (tileData.TileSettings(layer).IsColliderForBuild || tileData.ContainsLava())
                return false;

            // Any other liquid in the cell refuses placement as well.
            if (tileData.ContainsLiquid)
                return false;

            // A torch needs support: a Main-layer collider to the left, right or below, or a
            // nonzero wall id in the cell; for example, open air with no wall and no such
            // neighbour fails, while a solid tile above alone does not count.
            if (!world.GetTileData(worldPos + Vector2i.Left).TileSettings(ChunkletLayer.Main).IsCollider && 
                !world.GetTileData(worldPos + Vector2i.Right).TileSettings(ChunkletLayer.Main).IsCollider && 
                !world.GetTileData(worldPos + Vector2i.Down).TileSettings(ChunkletLayer.Main).IsCollider && 
                (short)world.GetTileData(worldPos).WallId == 0)
            {
                return false;
            }

            // Only the target cell becomes a candidate, and the tile being replaced is returned as
            // the single old block.
            buildCandidates.Add(worldPos, itemId);
            oldBlocks = new[] { tileData };

            return true;
        }

        public override void BuildBlock(
            Vector2i worldPos, 
            TileData newTileData, 
            MoveDirection faceDirection, 
            TileData[] oldBlocks, 
            ChunkletLayer layer, 
            IWorld world, 
            EvolvedBlocks updated)
        {
            // Without old blocks the call writes nothing, so a torch is placed only after CanBuild
            // has succeeded.
            if (oldBlocks != null && oldBlocks.Length > 0)
            {
                // A left collider wins over a right one: decor id 1 for left, 2 for right,
                // otherwise newTileData keeps its current decor. Neighbours are tested in the
                // given layer, but the decor is written to the Main layer.
                if (world.GetTileData(worldPos + Vector2i.Left).TileSettings(layer).IsCollider)
                    newTileData.UpdateDecorId(1, ChunkletLayer.Main);
                else if (world.GetTileData(worldPos + Vector2i.Right).TileSettings(layer).IsCollider)
                    newTileData.UpdateDecorId(2, ChunkletLayer.Main);
                
                // The first old block is handed to SetBlock as the tile being replaced.
                SetBlock(worldPos, oldBlocks[0], newTileData, layer, world, updated);
            }
        }
    }
}
