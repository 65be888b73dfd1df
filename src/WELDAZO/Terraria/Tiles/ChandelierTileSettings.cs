/*
 * Settings for a 3×3 light-emitting chandelier that hangs from a solid tile. CanBuild replaces the
 * base check. It requires a collider directly above worldPos. It then scans a 3×3 block centred
 * horizontally on worldPos and extending downward, rejecting any cell that blocks building or
 * holds lava. One build candidate is proposed on the bottom row.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using UnityEngine;

using Utilities;

namespace WELDAZO.Terraria.Tiles {
    public class ChandelierTileSettings : BigTileSettings
    {
        public ChandelierTileSettings() {}

        public override byte SizeX => 3;
        public override byte SizeY => 3;
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => true;
        public override Color32 Color => new Color32(235, 166, 135, 0);
        public override bool IsLightSource => true;
        public override float BrightnessLow => 80.0f;
        public override float BrightnessHigh => 80.0f;
        public override Pivot Pivot => Pivot.Top;
        public override SoundType SoundDuringDigging => SoundType.DigMetal;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override bool CanBuild(Vector2i worldPos, ItemId itemId, MoveDirection faceDirection,
            ChunkletLayer layer, IWorld world, out TileData[] oldBlocks, out System.Collections.Generic.Dictionary<Vector2i, ItemId> buildCandidates, out System.Collections.Generic.List<Vector2i> ground) {
            oldBlocks = new TileData[SizeX * SizeY];
            buildCandidates = new System.Collections.Generic.Dictionary<Vector2i, ItemId>();
            ground = new System.Collections.Generic.List<Vector2i>();

            TileData tileData = world.GetTileData(worldPos + Vector2i.Up);
            if (!tileData.TileSettings(ChunkletLayer.Main).IsCollider) {
                return false;
            }

            for (int x = 0; x < SizeX; x++) {
                for (int y = 0; y < SizeY; y++) {
                    // Offsets run from x -1 to +1 and from y 0 down to -2 relative to worldPos.
                    // Only the Main layer is consulted, whatever layer is passed in.
                    tileData = world.GetTileData(worldPos + Vector2i.Left + new Vector2i(x, -y));
                    if (tileData.TileSettings(ChunkletLayer.Main).IsColliderForBuild || tileData.ContainsLava()) {
                        return false;
                    }
                    // Cells are stored in row-major order, y * SizeX + x, even though the loops
                    // run column first.
                    oldBlocks[y * SizeX + x] = tileData;
                }
            }

            // The candidate sits one column to the side opposite the facing, on the bottom row.
            // Facing Right puts it left of worldPos, and any other facing puts it to the right, so
            // worldPos (10, 20) facing Right gives (9, 18).
            Vector2i directionOffset = faceDirection == MoveDirection.Right ? Vector2i.Left : Vector2i.Right;
            buildCandidates.Add(worldPos + directionOffset + Vector2i.Down * (SizeY - 1), itemId);
            return true;
        }
    }
}
