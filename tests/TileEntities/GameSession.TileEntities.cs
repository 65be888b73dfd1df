/*
 * Helpers that prepare ground and drive building for the tile-entity tests. GoToBuildSite levels a
 * strip of dirt with clear rows over it and teleports the player there. It also advances the
 * shared _flatGroundX field, so each later call in the same session starts past the previous site.
 * Fill writes a rectangle of tiles, Place gives, holds and presses an item until a tile appears,
 * and TapWith sends a click and release with an item in hand.
 */
using System;
using NUnit.Framework;
using Terraria.Enums;
using Utilities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;

namespace Terraria.Tests
{
    public sealed partial class GameSession
    {
        /// <summary>
        /// Example: width 9 with x = 2120 levels columns 2120 to 2128, stores 2133 for the next
        /// site and stands the player at column 2124 on the ground row.
        /// </summary>
        public Vector2i GoToBuildSite(int width)
        {
            IWorld world = Main.Instance.World;
            int x = Math.Max(_flatGroundX, world.WorldData.WorldSpawnPosition.x + 10);
            // Fails before any tile is written if the chunk holding the far edge of the site is
            // not loaded.
            Assert.IsNotNull(world.GetChunk(new Vector2i(x + width, 0)), "the build site not loaded");
            int ground = Surface(world, x);
            // Rows ground-7 to ground-1 become dirt and rows ground to ground+6 become air, giving
            // a flat seven-row floor under seven clear rows.
            Fill(new Vector2i(x, ground - 7), new Vector2i(x + width - 1, ground - 1), TileSet.GetTile(ItemId.Dirt));
            Fill(new Vector2i(x, ground), new Vector2i(x + width - 1, ground + 6), TileSet.Air);
            // The four-column gap keeps the next site's fill away from this site's tiles.
            _flatGroundX = x + width + 4;
            var spot = new Vector2i(x + width / 2, ground);
            TeleportTo(spot);
            return spot;
        }

        public void Fill(Vector2i from, Vector2i to, TileData tile)
        {
            // Both corners are inclusive, so (0,0) to (1,2) writes six tiles.
            for (int x = from.x; x <= to.x; x++)
            {
                for (int y = from.y; y <= to.y; y++)
                {
                    Main.Instance.World.UpdateBlock(new Vector2i(x, y), tile, ChunkletLayer.Main, true, false, true);
                }
            }

            // Two frames are stepped once after the whole rectangle, not after each tile.
            Step(2);
        }

        public void Place(ItemId itemId, Vector2i worldPos)
        {
            Give(itemId, 1);
            Hold(itemId);
            // Presses for at most 30 frames and stops as soon as the tile is no longer air. The
            // assert then turns a timeout into a failure that names the item.
            Press(worldPos, () => Main.Instance.World.GetTileData(worldPos).TileId != ItemId.Air, 30);
            Assert.AreNotEqual(ItemId.Air, Main.Instance.World.GetTileData(worldPos).TileId, $"{itemId} not built");
        }

        public void TapWith(ItemId inHand, Vector2i worldPos)
        {
            TakeInHand(inHand);
            // Click and release go to the same world point with no frame between them. A single
            // frame is stepped afterwards.
            Player.PlayerController.OnClicked(worldPos.ToV2());
            Player.PlayerController.OnRelease(worldPos.ToV2());
            Step();
        }

        public void TeleportTo(Vector2i spot)
        {
            Player.Teleport(spot);
            // Waits until the player reports exactly this tile, then runs ten more frames before
            // returning.
            StepUntil(() => Player.CurrentPosWorld == spot, $"the player at {spot}");
            Step(10);
        }
    }
}
