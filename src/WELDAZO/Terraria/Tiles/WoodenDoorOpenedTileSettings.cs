/*
 * Configures an open 2-by-3 wooden door and replaces the base placement check with its own.
 * CanBuild requires colliders directly below worldPos and three cells above it. It then walks the
 * footprint offsets from GetTiles: cells in worldPos's column are recorded as replaced with no
 * test, while cells in the other column must not be build colliders. On success only worldPos is
 * registered as a build candidate.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;
using Terraria.Enums;

namespace WELDAZO.Terraria.Tiles
{
    public class WoodenDoorOpenedTileSettings : BigTileSettings
	{
		/// <summary>
		/// This is a parameterless constructor that adds nothing beyond calling the base
		/// constructor.
		/// </summary>
		public WoodenDoorOpenedTileSettings() : base()
		{

		}

        public override byte SizeX => 2;
        public override byte SizeY => 3;
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override Pivot Pivot => Pivot.Center;
        public override bool IsTransparent => true;
        public override bool CanLevitate => false;
        public override Color32 Color => new Color32(119, 105, 79, 0);
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override BuildManagerType BuildManagerType => BuildManagerType.Door;
        public override bool CanBuild(Vector2i worldPos, ItemId itemId, MoveDirection faceDirection, ChunkletLayer layer, IWorld world, out TileData[] oldBlocks,  out Dictionary<Vector2i, ItemId> buildCandidates, out List<Vector2i> ground)
        {
            // Both collections are created first so they are non-null on every return path,
            // including the early failures.
            buildCandidates = new Dictionary<Vector2i, ItemId>();
            ground = new List<Vector2i>();
            var onGround =  world.GetTileData(worldPos + Vector2i.Down);
            // For worldPos at y = 10, these read y = 9 below and y = 13 above, leaving rows 10 to
            // 12 for the three-tall door.
            var onTop =  world.GetTileData(worldPos + Vector2i.Up * 3);
            // Both the floor and ceiling cells must be colliders in the given layer. Otherwise
            // oldBlocks is null and the empty collections are returned.
            if (!onGround.TileSettings(layer).IsCollider || !onTop.TileSettings(layer).IsCollider)
            {
                oldBlocks = null;
                return false;
            }
            // GetTiles supplies offsets relative to worldPos for the given facing, and each offset
            // is checked in order.
            var tiles = GetTiles(faceDirection);
            oldBlocks = new TileData[tiles.Length];
            for (byte i = 0; i < tiles.Length; i++)
            {
                var pos = worldPos + tiles[i];
                var oldTile = world.GetTileData(pos);
                // Cells in worldPos's own column are stored as replaced blocks without any
                // collider test.
                if (pos.x == worldPos.x)
                {
                    oldBlocks[i] = oldTile;
                }
                else
                {
                    // A cell in the other column that collides for building aborts the whole
                    // placement and discards the partly filled oldBlocks.
                    if(oldTile.TileSettings(layer).IsColliderForBuild)
                    {
                        oldBlocks = null;
                        return false;
                    }
                    oldBlocks[i] = oldTile;
                }
            }

            // Only the anchor cell is added as a candidate, and ground stays empty, even though
            // oldBlocks covers every footprint cell.
            buildCandidates.Add(worldPos, itemId);
            return true;
        }
    }
}
