/*
 * Play-tests of digging, building and hammering. Each test first asks the session for a strip of
 * flat, open ground. It then acts through the player's controller or the session's press helpers,
 * and reads the world tiles and backpack counts back. The helpers step the game frame by frame, so
 * most actions are followed by a wait on a condition rather than a fixed delay. FindTree and
 * TreeTiles locate a standing tree and collect its trunk and leaf tiles for the felling test.
 */
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine;
using Utilities;

namespace Terraria.Tests.Building
{
    public class BuildingTests : BuildFixture
    {
        [Test]
        public void DigWithPickaxeLeavesAirAndDropLandsInBackpack()
        {
            // GoToFlatGround(5) returns the middle column of five level columns, on the row just
            // above the surface. ground is the solid surface tile one column right and one row
            // down, which the level check keeps at the same height.
            Vector2i feet = Session.GoToFlatGround(5);
            Vector2i ground = feet + new Vector2i(1, -1);
            int dirt = Session.Count(ItemId.Dirt);

            // The frame count of this dig is reused below. Pressing the far tile for twice as long
            // shows it stays untouched for a reason other than too short a press.
            int frames = Session.Dig(ground);
            Assert.AreEqual(ItemId.Air, Tile(ground).TileId);
            Session.StepUntil(() => Session.Count(ItemId.Dirt) == dirt + 1, "the dropped Dirt picked up");

            float hold = 240;
            // With the tile already Air, Destroy must refuse, even with a long hold passed in by
            // reference.
            Assert.IsFalse(Player.PlayerController.Destroy(ground, ref hold), "the dug tile dug again");
            // Twenty rows below the feet. The done check always answers false, so that press runs
            // for its whole budget of frames * 2.
            Vector2i far = feet + new Vector2i(0, -20);
            ItemId farTile = Tile(far).TileId;
            Session.Press(far, () => false, frames * 2);
            Assert.AreEqual(farTile, Tile(far).TileId, "a dig 20 tiles away");
        }

        [Test]
        public void DigJoystickDigsTheBlockItPointsAt()
        {
            Vector2i feet = Session.GoToFlatGround(5);
            Session.TakeInHand(ItemId.CopperPickaxe);
            // The tiles under the player's column and under its two neighbours. On five-wide flat
            // ground all three are solid surface.
            List<Vector2i> below = new[] { -1, 0, 1 }.Select(x => feet + new Vector2i(x, -1)).ToList();
            int dirt = Session.Count(ItemId.Dirt);

            // The joystick points straight down and is held until any of the three turns to Air.
            // The next line requires that only one of them did.
            Session.PushDigJoystick(new Vector2(0, -1), () => below.Any(p => Tile(p).TileId == ItemId.Air));
            Assert.AreEqual(1, below.Count(p => Tile(p).TileId == ItemId.Air));
            Session.StepUntil(() => Session.Count(ItemId.Dirt) == dirt + 1, "the dropped Dirt picked up");
        }

        [Test]
        public void BuildStoneTakesItFromBackpackAndRefusesTakenOrUnsupportedTiles()
        {
            Vector2i feet = Session.GoToFlatGround(5);
            Session.Give(ItemId.Stone, 10);
            Session.TakeInHand(ItemId.Stone);
            // Two columns left of the middle of the five-wide strip is its first column, at
            // surface height. So the tile is empty and wall-free, and it rests on ground.
            Vector2i beside = feet + new Vector2i(-2, 0);

            Session.Press(beside, () => Tile(beside).TileId != ItemId.Air, 30);
            Assert.AreEqual(ItemId.Stone, Tile(beside).TileId);
            // Ten Stone were given and one was spent, leaving 9. The two refused builds below must
            // leave it at 9.
            Assert.AreEqual(9, Session.Count(ItemId.Stone));

            Assert.IsFalse(Player.PlayerController.Build(beside, MoveDirection.Left), "built on a taken tile");
            // Column +2 is the strip's last column, and row +3 is the top of the four empty rows
            // checked above the surface. The row below is therefore empty too, and the tile has
            // nothing to stand on.
            Assert.IsFalse(Player.PlayerController.Build(feet + new Vector2i(2, 3), MoveDirection.Right), "built in the air");
            Assert.AreEqual(9, Session.Count(ItemId.Stone));
        }

        [Test]
        public void HammerTakesDownWallOnlyWhenNoBlockCoversIt()
        {
            Vector2i feet = Session.GoToFlatGround(5);
            Session.Give(ItemId.WoodWall, 5);
            Session.Give(ItemId.Dirt, 1);
            Session.Give(ItemId.CopperHammer, 1);
            // The wall is built first, then a Dirt block on the same tile. A wall and a block can
            // share a tile, while a second wall cannot.
            Vector2i wall = feet + new Vector2i(-2, 0);
            Session.TakeInHand(ItemId.WoodWall);
            Session.Press(wall, () => Tile(wall).WallId != ItemId.Air, 30);
            Assert.AreEqual(ItemId.WoodWall, Tile(wall).WallId);
            Assert.IsFalse(Player.PlayerController.Build(wall, MoveDirection.Right), "a second wall on the tile");
            Session.TakeInHand(ItemId.Dirt);
            Assert.IsTrue(Player.PlayerController.Build(wall, MoveDirection.Right));

            Session.TakeInHand(ItemId.CopperHammer);
            float hold = 240;
            // While the Dirt covers the wall, the hammer is refused.
            Assert.IsFalse(Player.PlayerController.Destroy(wall, ref hold), "a wall under a block hammered");
            // Dig puts the pickaxe in hand, so the hammer has to be taken again before the wall is
            // pressed.
            Session.Dig(wall);
            Session.TakeInHand(ItemId.CopperHammer);
            Session.Press(wall, () => Tile(wall).WallId == ItemId.Air);

            Assert.AreEqual(ItemId.Air, Tile(wall).WallId);
            // Five walls were given, one was placed and then hammered back. The count returns to 5
            // once the drop is picked up.
            Session.StepUntil(() => Session.Count(ItemId.WoodWall) == 5, "the wall back in the backpack");
        }

        [Test]
        public void WorkbenchSpansTwoTilesAndComesBackWhenItsGroundIsDug()
        {
            // Nine-wide ground puts the feet at its fifth column. spot, three columns to the
            // right, and the column after it both lie inside the strip, so the two-tile bench
            // fits.
            Vector2i feet = Session.GoToFlatGround(9);
            Vector2i spot = feet + new Vector2i(3, 0);

            Session.Place(ItemId.Workbench, spot);
            // The bench fills spot and the column to its right, with Air on either side.
            CollectionAssert.AreEqual(new[] { ItemId.Air, ItemId.Workbench, ItemId.Workbench, ItemId.Air },
                new[] { -1, 0, 1, 2 }.Select(x => Tile(spot + new Vector2i(x, 0)).TileId));
            Assert.AreEqual(0, Session.Count(ItemId.Workbench));

            Session.TakeInHand(ItemId.CopperPickaxe);
            // Digging the ground under the bench's left tile must bring the whole bench down, its
            // right tile included.
            Session.Press(spot + Vector2i.Down, () => Tile(spot).TileId == ItemId.Air);
            Assert.AreEqual(ItemId.Air, Tile(spot + Vector2i.Right).TileId);
            Session.WalkOverDrops();
            // The bench comes back as a single item, not one per tile.
            Assert.AreEqual(1, Session.Count(ItemId.Workbench));
        }

        [Test]
        public void ChairsFaceTheWayTheyAreBuilt()
        {
            Vector2i feet = Session.GoToFlatGround(9);
            Session.Give(ItemId.WoodenChair, 2);
            Session.TakeInHand(ItemId.WoodenChair);

            // One chair is built left of the player facing Left and one to the right facing Right.
            // Only the build direction differs, so the stored facing must differ too.
            Assert.IsTrue(Player.PlayerController.Build(feet + new Vector2i(-2, 0), MoveDirection.Left));
            Assert.IsTrue(Player.PlayerController.Build(feet + new Vector2i(3, 0), MoveDirection.Right));
            Assert.AreNotEqual(Tile(feet + new Vector2i(-2, 0)).FaceDirection, Tile(feet + new Vector2i(3, 0)).FaceDirection);
        }

        [Test]
        public void SwordCutsDaybloomIntoTheBackpack()
        {
            Vector2i feet = Session.GoToFlatGround(5);
            Session.Give(ItemId.Daybloom, 2);
            Session.TakeInHand(ItemId.Daybloom);
            // Two Daybloom are given and one is planted. After the sword cuts it and the drop is
            // collected, the count is back to 2.
            Vector2i plant = feet + new Vector2i(2, 0);
            Assert.IsTrue(Player.PlayerController.Build(plant, MoveDirection.Right));
            // A plant cannot stand on another plant.
            Assert.IsFalse(Player.PlayerController.Build(plant + Vector2i.Up, MoveDirection.Right), "a Daybloom on a Daybloom");

            Session.Dig(plant, ItemId.WoodenSword, 120);
            Assert.AreEqual(ItemId.Air, Tile(plant).TileId);
            Session.StepUntil(() => Session.Count(ItemId.Daybloom) == 2, "the cut Daybloom picked up");
        }

        [Test]
        public void DiggingTreeTrunkFellsTreeAndGivesWood()
        {
            // Ground one column wide only serves as a point to search from. The player then stands
            // two columns left of the trunk.
            Vector2i trunk = FindTree(Session.GoToFlatGround(1));
            List<Vector2i> tree = TreeTiles(trunk);
            Session.TeleportTo(trunk + new Vector2i(-2, 0));
            Session.TakeInHand(ItemId.CopperPickaxe);
            int wood = Session.Count(ItemId.Wood);
            float hold = 240;
            // The pickaxe must refuse a leaf tile.
            Assert.IsFalse(Player.PlayerController.Destroy(tree.First(p => Tile(p).TileId == ItemId.Leaves), ref hold), "leaves dug");

            // Digging the bottom trunk tile must clear every trunk and leaf tile that TreeTiles
            // found.
            Session.Dig(trunk, ItemId.CopperPickaxe, 1200);
            CollectionAssert.AreEqual(tree.Select(_ => ItemId.Air), tree.Select(p => Tile(p).TileId));
            Session.WalkOverDrops();
            // One Wood is expected per felled tile, leaves included.
            Assert.AreEqual(wood + tree.Count, Session.Count(ItemId.Wood));
        }

        /// <summary>
        /// Searches outward from the given column, one column left and then one right per step (the
        /// start column twice when dx is 0). It covers up to 300 columns each way and 20 rows above
        /// and below. It returns the lowest trunk tile: one with trunk above it and a collider
        /// below. Assert.Fail throws, so the default return is not reached.
        /// </summary>
        private static Vector2i FindTree(Vector2i from)
        {
            for (int dx = 0; dx < 300; dx++)
            {
                foreach (int x in new[] { from.x - dx, from.x + dx })
                {
                    for (int y = from.y - 20; y < from.y + 20; y++)
                    {
                        var position = new Vector2i(x, y);
                        if (Tile(position).TileId == ItemId.WoodTreeBlock &&
                            Tile(position + Vector2i.Up).TileId == ItemId.WoodTreeBlock &&
                            Tile(position + Vector2i.Down).TileSettings(ChunkletLayer.Main).IsCollider)
                        {
                            return position;
                        }
                    }
                }
            }

            Assert.Fail("no tree near the player");
            return default;
        }

        /// <summary>
        /// Collects every trunk and leaf tile in a box five columns wide, centred on the trunk, and
        /// 40 rows tall, starting at the trunk's bottom tile.
        /// </summary>
        private static List<Vector2i> TreeTiles(Vector2i trunk)
        {
            var tiles = new List<Vector2i>();
            for (int x = trunk.x - 2; x <= trunk.x + 2; x++)
            {
                for (int y = trunk.y; y < trunk.y + 40; y++)
                {
                    ItemId id = Tile(new Vector2i(x, y)).TileId;
                    if (id == ItemId.WoodTreeBlock || id == ItemId.Leaves)
                    {
                        tiles.Add(new Vector2i(x, y));
                    }
                }
            }

            return tiles;
        }
    }
}
