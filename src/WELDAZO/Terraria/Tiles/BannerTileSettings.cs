/*
 * Settings for a 1×3 banner that hangs from a solid tile. CanBuild replaces the base multi-cell
 * check. It first requires a collider directly above worldPos. It then walks three cells downward,
 * rejecting the placement if any cell already blocks building or holds lava. The lowest cell
 * becomes the single build candidate.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Entities.Tiles;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using UnityEngine;

using Utilities;

namespace WELDAZO.Terraria.Tiles {
    public class BannerTileSettings : BigTileSettings
    {
        public BannerTileSettings() {}

        public override byte SizeX => 1;
        public override byte SizeY => 3;
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override Color32 Color => new Color32(13, 88, 130, 0);
        public override bool IsTransparent => true;
        public override Pivot Pivot => Pivot.Top;
        public override bool NeedColliderUnder => false;
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;


        public override bool CanBuild(Vector2i worldPos, ItemId itemId, MoveDirection faceDirection,
            ChunkletLayer layer, IWorld world, out TileData[] oldBlocks, out System.Collections.Generic.Dictionary<Vector2i, ItemId> buildCandidates, out System.Collections.Generic.List<Vector2i> ground) {
            oldBlocks = new TileData[SizeY];
            buildCandidates = new System.Collections.Generic.Dictionary<Vector2i, ItemId>();
            ground = new System.Collections.Generic.List<Vector2i>();
            
            // Only the Main layer is checked here, whatever layer the caller passes.
            TileData tileData = world.GetTileData(worldPos + Vector2i.Up);
            if (!tileData.TileSettings(ChunkletLayer.Main).IsCollider) {
                // On this path oldBlocks stays allocated but empty, whereas the base class sets it
                // to null.
                return false;
            }

            for (int y = 0; y < SizeY; y++) {
                tileData = world.GetTileData(worldPos + Vector2i.Down * y);
                if (tileData.TileSettings(ChunkletLayer.Main).IsColliderForBuild || tileData.ContainsLava()) {
                    return false;
                }
                oldBlocks[y] = tileData;
            }
            // The candidate is the lowest of the three checked cells, two steps below worldPos.
            buildCandidates.Add(worldPos + Vector2i.Down * (SizeY - 1), itemId);
            return true;
        }
    }
}
