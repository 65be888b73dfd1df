/*
 * Liquid tests that dig pits beside a fixed origin, pour water or lava from buckets through the
 * player's Build action, and step frames until depths stop changing. DigPit clears a floor row and
 * the row above it and checks that walls close the pit. Pour puts the bucket in hand and builds at
 * a cell. Settle waits until both rows stay unchanged across thirty consecutive comparisons. Each
 * test uses its own x offset from _origin, so no two pits overlap.
 */
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using Utilities;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using Vector2 = UnityEngine.Vector2;

namespace Terraria.Tests.Liquids
{
    public class LiquidsTests : WorldFixture
    {
        /// <summary>
        /// Player position after the world has run 60 frames; every pit and drop is placed relative
        /// to it.
        /// </summary>
        private Vector2i _origin;

        [OneTimeSetUp]
        public void FindOrigin()
        {
            Session.Step(60);
            _origin = Player.CurrentPosWorld;
        }

        [Test]
        public void PouredWaterSpreadsAlongThePitFloorAndKeepsItsAmount()
        {
            Vector2i[] floor = DigPit(-3);
            int buckets = Session.Count(ItemId.Bucket);

            // A poured bucket puts depth 128 into the cell above floor[1] and turns the water
            // bucket back into an empty one.
            Pour(ItemId.WaterBucket, floor[1] + Vector2i.Up);
            Assert.AreEqual(128, Tile(floor[1] + Vector2i.Up).Depth);
            Assert.IsFalse(floor.Any(cell => Tile(cell).ContainsLiquid));
            Assert.AreEqual(0, Session.Count(ItemId.WaterBucket));
            Assert.AreEqual(buckets + 1, Session.Count(ItemId.Bucket));

            Settle(floor);
            Assert.IsTrue(floor.All(cell => Tile(cell).ContainsWater() && !Tile(cell + Vector2i.Up).ContainsLiquid));
            // After settling, the 128 is spread over the floor cells. The tolerance is
            // floor.Length / 2, which is 1 for width 3 by integer division.
            Assert.That(floor.Sum(cell => Tile(cell).Depth), Is.EqualTo(128).Within(floor.Length / 2));
        }

        [Test]
        public void BucketScoopsTheWaterBack()
        {
            Vector2i[] floor = DigPit(-7);
            Pour(ItemId.WaterBucket, floor[1]);
            Settle(floor);
            int before = floor.Sum(cell => Tile(cell).Depth);
            int buckets = Session.Count(ItemId.Bucket);

            Session.Hold(ItemId.Bucket);
            // Scoop takes the hold time by ref; 1 is passed, and the call must succeed.
            float holdTime = 1;
            Assert.IsTrue(Player.PlayerController.Scoop(floor[1], ref holdTime, true));

            Assert.AreEqual(1, Session.Count(ItemId.WaterBucket));
            Assert.AreEqual(buckets - 1, Session.Count(ItemId.Bucket));
            Assert.IsFalse(Tile(floor[1]).ContainsLiquid);
            // Exactly one full bucket, depth 128, leaves the pit's water total, and floor[1]
            // itself ends up empty.
            Assert.AreEqual(before - 128, floor.Where(cell => Tile(cell).ContainsWater()).Sum(cell => Tile(cell).Depth));
        }

        [Test]
        public void WaterBucketIsRefusedOnAFullWaterTile()
        {
            // Pit of width 1 at x -20, so the poured water cannot spread and the cell stays full
            // at 128.
            Vector2i hole = DigPit(-20, 1)[0];
            Pour(ItemId.WaterBucket, hole);
            Settle(new[] { hole });

            Session.Hold(ItemId.WaterBucket);
            // Building into a full water tile is refused, leaving the bucket and the depth
            // unchanged.
            Assert.IsFalse(Player.PlayerController.Build(hole, MoveDirection.Right));

            Assert.AreEqual(1, Session.Count(ItemId.WaterBucket));
            Assert.AreEqual(128, Tile(hole).Depth);
        }

        [Test]
        public void LavaPouredBesideADropDestroysIt()
        {
            Vector2i dropCell = _origin + new Vector2i(12, -1);
            // The drop is spawned one unit above dropCell and is taken as the last entry in the
            // manager's list. After it lands and 30 more frames pass, it must rest on dropCell.
            Main.Instance.DropManager.Drop(ItemSet.GetItemClone(ItemId.Wood, 1), new Vector2(dropCell.x, dropCell.y + 1));
            Drop drop = Main.Instance.DropManager.Items.Last();
            Session.StepUntil(() => drop.State == ItemGOState.Idle, "drop landed");
            Session.Step(30);
            Assert.AreEqual(dropCell, drop.CurrentPosWorld);
            Assert.IsTrue(Main.Instance.DropManager.Items.Contains(drop));

            // Lava poured two cells to the right has to reach the drop; the test waits until the
            // manager no longer lists it, then lava must fill its cell.
            Pour(ItemId.LavaBucket, dropCell + new Vector2i(2, 0));

            Session.StepUntil(() => !Main.Instance.DropManager.Items.Contains(drop), "drop burnt");
            Assert.IsTrue(Tile(dropCell).ContainsLava());
        }

        [Test]
        public void LavaMeetingWaterLeavesObsidian()
        {
            Vector2i[] floor = DigPit(3);
            Pour(ItemId.WaterBucket, floor[1]);
            Settle(floor);

            // Lava poured above settled water. floor[1] must turn into ObsidianOre, and after
            // settling, no floor cell holds lava and no liquid stays above the floor.
            Pour(ItemId.LavaBucket, floor[1] + Vector2i.Up);

            Session.StepUntil(() => Tile(floor[1]).TileId == ItemId.ObsidianOre, "obsidian");
            Settle(floor);
            Assert.IsFalse(floor.Any(cell => Tile(cell).ContainsLava() || Tile(cell + Vector2i.Up).ContainsLiquid));
        }

        [Test]
        public void SettledWaterStaysAfterReenteringTheWorld()
        {
            Vector2i[] floor = DigPit(-11);
            Pour(ItemId.WaterBucket, floor[0]);
            Settle(floor);
            // Depths are copied before leaving the world and compared cell by cell after re-entry
            // and 60 frames.
            byte[] depths = floor.Select(cell => Tile(cell).Depth).ToArray();

            Session.ExitToMenu();
            Session.ReenterWorld();
            Session.Step(60);

            Assert.IsTrue(floor.All(cell => Tile(cell).ContainsWater()));
            Assert.AreEqual(depths, floor.Select(cell => Tile(cell).Depth).ToArray());
        }

        private Vector2i[] DigPit(int centerX, int width = 3)
        {
            // Floor cells run from centerX - width/2 for width cells, two below _origin. For
            // centerX -3 and width 3, that is x -4, -3 and -2 relative to the origin.
            Vector2i[] floor = Enumerable.Range(centerX - width / 2, width).Select(x => _origin + new Vector2i(x, -2)).ToArray();
            foreach (Vector2i cell in floor.Concat(floor.Select(cell => cell + Vector2i.Up)))
            {
                Main.Instance.World.UpdateBlock(cell, TileSet.Air, ChunkletLayer.Main, true, false, true);
            }

            // The tiles just outside each end of the floor must be colliders so the liquid is held
            // in.
            Assert.IsTrue(Tile(floor[0] + Vector2i.Left).TileSettings().IsCollider && Tile(floor.Last() + Vector2i.Right).TileSettings().IsCollider);
            Session.Step(2);
            return floor;
        }

        private void Pour(ItemId bucket, Vector2i worldPos)
        {
            Session.Hold(bucket);
            Assert.IsTrue(Player.PlayerController.Build(worldPos, MoveDirection.Right));
        }

        private void Settle(Vector2i[] floor)
        {
            // Samples the depths of both rows each frame. still counts consecutive samples equal
            // to the previous one and resets to 0 on any change, so the wait ends after 31
            // identical samples in a row.
            byte[] last = null;
            int still = 0;
            Session.StepUntil(() =>
            {
                byte[] depths = floor.Concat(floor.Select(cell => cell + Vector2i.Up)).Select(cell => Tile(cell).Depth).ToArray();
                still = last != null && depths.SequenceEqual(last) ? still + 1 : 0;
                last = depths;
                return still >= 30;
            }, "settled");
        }
    }
}
