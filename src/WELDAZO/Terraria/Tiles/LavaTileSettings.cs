/*
 * Lava is a transparent, non-solid liquid that still blocks building, glows between brightness 10
 * and 50, can levitate, is not destroyed after falling and is drawn in the water submesh.
 * CanBuild, used with the Lava build manager, decides from a cell's current contents in the given
 * layer whether lava may be placed there.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Tiles
{
    public class LavaTileSettings : TileSettings
    {
        public LavaTileSettings()
        {
        }

        public override bool IsCollider => false;

        public override bool IsColliderForBuild => true;

        public override bool IsTransparent => true;

        public override Color32 Color => new Color32(255, 0, 0, 0);

        public override bool IsLightSource => true;

        public override float BrightnessLow => 10f;

        public override float BrightnessHigh => 50f;

        public override bool CanLevitate => true;

        public override bool DestroyAfterFall => false;

        public override BuildManagerType BuildManagerType => BuildManagerType.Lava;

        public override bool MultipleTiles => true;

        public override Submesh Submesh => Submesh.Water;

        public override bool CanBuild(Vector2i worldPos, ItemId itemId, MoveDirection faceDirection, ChunkletLayer layer, WorldDatas.IWorld world, out TileData[] oldBlocks, out Dictionary<Vector2i, ItemId> buildCandidates, out List<Vector2i> ground)
        {
            // On rejection oldBlocks stays null, while buildCandidates and ground come back empty.
            oldBlocks = null;
            buildCandidates = new Dictionary<Vector2i, ItemId>();
            ground = new List<Vector2i>();
            var destroy = world.GetTileData(worldPos);

            // A cell whose current tile is a collider in this layer can never take lava.
            if (destroy.TileSettings(layer).IsCollider)
            {
                return false;
            }

            // Deep enough liquid blocks placement: water at depth 64 or more is rejected here.
            if (destroy.ContainsWater() && destroy.Depth >= 64f)
            {
                return false;
            }

            // Lava at depth 115.2 or more is rejected, so a lava cell at depth 100 still accepts
            // more.
            if (destroy.ContainsLava() && destroy.Depth >= 115.2f)
            {
                return false;
            }

            // The existing cell is recorded as the single old block, and worldPos becomes the only
            // candidate.
            oldBlocks = new TileData[] { destroy };
            buildCandidates.Add(worldPos, itemId);
            return true;
        }
    }
}
