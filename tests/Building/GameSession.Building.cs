/*
 * Input helpers for the building tests. Press plays a click, one hold per stepped frame and a
 * release on a tile through the player controller, and Dig builds on it. PushDigJoystick drives
 * the dig joystick in the same frame-by-frame way. GoToFlatGround, WalkOverDrops and Surface find
 * level ground and collect drops. _flatGroundX carries over between calls, so each GoToFlatGround
 * searches past the last strip it handed out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;

namespace Terraria.Tests
{
    public sealed partial class GameSession
    {
        /// <summary>
        /// Until the first GoToFlatGround this is 0, so the search starts at spawn x + 10 whenever
        /// that is positive.
        /// </summary>
        private int _flatGroundX;

        /// <summary>
        /// Frame 1 is the click itself. Each later frame steps the game and then reports the hold
        /// with its total time, frame * deltaTime. done is checked before each step: if it is
        /// already true, only the click and release happen and 1 is returned. If done never turns
        /// true, the loop stops at frameLimit and returns that number.
        /// </summary>
        public int Press(Vector2i tile, Func<bool> done, int frameLimit = 600)
        {
            PlayerController controller = Player.PlayerController;
            Vector2 position = tile.ToV2();
            controller.OnClicked(position);
            int frame = 1;
            for (; frame < frameLimit && !done(); frame++)
            {
                Step();
                controller.OnHold(position, frame * Time.deltaTime);
            }

            // One more step after the release lets its effect land before the caller checks the
            // world.
            controller.OnRelease(position);
            Step();
            return frame;
        }

        public int Dig(Vector2i tile, ItemId tool = ItemId.CopperPickaxe, int frameLimit = 600)
        {
            TakeInHand(tool);
            return Press(tile, () => Main.Instance.World.GetTileData(tile).TileId == ItemId.Air, frameLimit);
        }

        public void PushDigJoystick(Vector2 direction, Func<bool> done, int frameLimit = 600)
        {
            PlayerController controller = Player.PlayerController;
            for (int frame = 1; frame < frameLimit && !done(); frame++)
            {
                // Unlike Press, the input comes before the step of the same frame, and the
                // direction is scaled to length 1.
                controller.DigJoystick(direction.normalized, frame * Time.deltaTime);
                Step();
            }

            controller.OnRelease(Vector2.zero);
            Step();
        }

        public Vector2i GoToFlatGround(int width)
        {
            IWorld world = Main.Instance.World;
            // Example: after a strip at x = 100 of width 5, _flatGroundX is 109, leaving a
            // four-column gap before the next strip.
            int x = Math.Max(_flatGroundX, world.WorldData.WorldSpawnPosition.x + 10);
            for (int limit = x + 500; x < limit; x++)
            {
                int ground = Surface(world, x);
                // Every column of the strip must have the same surface height, plus four empty
                // rows (no tile, wall or liquid) from that height up.
                if (Enumerable.Range(x, width).All(c => Surface(world, c) == ground && Enumerable.Range(ground, 4)
                        .All(y => IsEmpty(world.GetTileData(new Vector2i(c, y))))))
                {
                    _flatGroundX = x + width + 4;
                    // The middle column: width 5 puts the player at x + 2.
                    var spot = new Vector2i(x + width / 2, ground);
                    TeleportTo(spot);
                    return spot;
                }
            }

            Assert.Fail("no flat ground");
            return default;
        }

        public void WalkOverDrops()
        {
            List<Drop> drops = Main.Instance.DropManager.Items;
            // Up to 20 rounds: wait for every drop to settle, walk to the first drop's column and
            // give 30 frames for pickup. Any drop still listed afterwards fails the test.
            for (int i = 0; i < 20 && drops.Count > 0; i++)
            {
                StepUntil(() => drops.All(d => d.State == ItemGOState.Idle), "the drops landed");
                if (drops.Count > 0)
                {
                    WalkToColumn(drops[0].CurrentPosWorld.x);
                    Step(30);
                }
            }

            Assert.IsEmpty(drops, "drops left lying");
        }

        private static bool IsEmpty(TileData tile)
        {
            return tile.TileId == ItemId.Air && tile.WallId == ItemId.Air && !tile.ContainsLiquid;
        }

        private static int Surface(IWorld world, int x)
        {
            // Scans down from two rows below the top while the tile underneath is not a collider.
            // It returns the row just above the highest collider, or 0 if none is found.
            int y = world.Size.y - 2;
            while (y > 0 && !world.GetTileData(new Vector2i(x, y - 1)).TileSettings(ChunkletLayer.Main).IsCollider)
            {
                y--;
            }

            return y;
        }
    }
}
