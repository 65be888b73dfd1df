using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;

namespace Terraria.Tests.Building
{
    public class BuildingTests
    {
        private GameSession _session;

        private static IWorld World => Main.Instance.World;

        private IPlayerClient Player => _session.Player;

        [OneTimeSetUp]
        public void EnterWorld()
        {
            _session = GameSession.StartMenu();
            Main.Instance.GuideSpawn = false;
            _session.EnterNewWorld();
            Main.Instance.SpawnManager.DisableTickSpawn = true;
            _session.StepUntil(() => Player.Backpack.GetItemCount(ItemId.WoodenSword) > 0, "start kit in the backpack");
        }

        [TearDown]
        public void KeepOnlyStartKit()
        {
            foreach (Item item in Player.Backpack.Items.Where(i => i != null && i.ItemId != ItemId.CopperPickaxe && i.ItemId != ItemId.WoodenSword).ToList())
            {
                Player.Backpack.RemoveItem(item, item.StackCount);
            }
        }

        [OneTimeTearDown]
        public void Leave()
        {
            _session.Dispose();
        }

        [Test]
        public void DigWithPickaxeLeavesAirAndDropLandsInBackpack()
        {
            Vector2i feet = _session.GoToFlatGround(5);
            _session.TakeInHand(ItemId.CopperPickaxe);
            Vector2i ground = feet + new Vector2i(1, -1);
            int dirt = Player.Backpack.GetItemCount(ItemId.Dirt);

            int frames = _session.Press(ground, () => World.GetTileData(ground).TileId == ItemId.Air);
            Assert.AreEqual(ItemId.Air, World.GetTileData(ground).TileId);
            _session.StepUntil(() => Player.Backpack.GetItemCount(ItemId.Dirt) == dirt + 1, "the dropped Dirt picked up");

            float hold = 240;
            Assert.IsFalse(Player.PlayerController.Destroy(ground, ref hold), "the dug tile dug again");
            Vector2i far = feet + new Vector2i(0, -20);
            ItemId farTile = World.GetTileData(far).TileId;
            _session.Press(far, () => false, frames * 2);
            Assert.AreEqual(farTile, World.GetTileData(far).TileId, "a dig 20 tiles away");
            Assert.IsEmpty(_session.Exceptions);
        }

        [Test]
        public void DigJoystickDigsTheBlockItPointsAt()
        {
            Vector2i feet = _session.GoToFlatGround(5);
            _session.TakeInHand(ItemId.CopperPickaxe);
            List<Vector2i> below = new[] { -1, 0, 1 }.Select(x => feet + new Vector2i(x, -1)).ToList();
            int dirt = Player.Backpack.GetItemCount(ItemId.Dirt);

            _session.PushDigJoystick(new Vector2(0, -1), () => below.Any(p => World.GetTileData(p).TileId == ItemId.Air));
            Assert.AreEqual(1, below.Count(p => World.GetTileData(p).TileId == ItemId.Air));
            _session.StepUntil(() => Player.Backpack.GetItemCount(ItemId.Dirt) == dirt + 1, "the dropped Dirt picked up");
            Assert.IsEmpty(_session.Exceptions);
        }

        [Test]
        public void BuildStoneTakesItFromBackpackAndRefusesTakenOrUnsupportedTiles()
        {
            Vector2i feet = _session.GoToFlatGround(5);
            Player.Backpack.AddItem(ItemSet.GetItemClone(ItemId.Stone, 10), 10);
            _session.TakeInHand(ItemId.Stone);
            Vector2i beside = feet + new Vector2i(-2, 0);

            _session.Press(beside, () => World.GetTileData(beside).TileId != ItemId.Air, 30);
            Assert.AreEqual(ItemId.Stone, World.GetTileData(beside).TileId);
            Assert.AreEqual(9, Player.Backpack.GetItemCount(ItemId.Stone));

            Assert.IsFalse(Player.PlayerController.Build(beside, MoveDirection.Left), "built on a taken tile");
            Assert.IsFalse(Player.PlayerController.Build(feet + new Vector2i(2, 3), MoveDirection.Right), "built in the air");
            Assert.AreEqual(9, Player.Backpack.GetItemCount(ItemId.Stone));
            Assert.IsEmpty(_session.Exceptions);
        }

        [Test]
        public void HammerTakesDownWallOnlyWhenNoBlockCoversIt()
        {
            Vector2i feet = _session.GoToFlatGround(5);
            Player.Backpack.AddItem(ItemSet.GetItemClone(ItemId.WoodWall, 5), 5);
            Player.Backpack.AddItem(ItemSet.GetItemClone(ItemId.Dirt, 1), 1);
            Player.Backpack.AddItem(ItemSet.GetItemClone(ItemId.CopperHammer, 1), 1);
            Vector2i wall = feet + new Vector2i(-2, 0);
            _session.TakeInHand(ItemId.WoodWall);
            _session.Press(wall, () => World.GetTileData(wall).WallId != ItemId.Air, 30);
            Assert.AreEqual(ItemId.WoodWall, World.GetTileData(wall).WallId);
            Assert.IsFalse(Player.PlayerController.Build(wall, MoveDirection.Right), "a second wall on the tile");
            _session.TakeInHand(ItemId.Dirt);
            Assert.IsTrue(Player.PlayerController.Build(wall, MoveDirection.Right));

            _session.TakeInHand(ItemId.CopperHammer);
            float hold = 240;
            Assert.IsFalse(Player.PlayerController.Destroy(wall, ref hold), "a wall under a block hammered");
            _session.TakeInHand(ItemId.CopperPickaxe);
            _session.Press(wall, () => World.GetTileData(wall).TileId == ItemId.Air);
            _session.TakeInHand(ItemId.CopperHammer);
            _session.Press(wall, () => World.GetTileData(wall).WallId == ItemId.Air);

            Assert.AreEqual(ItemId.Air, World.GetTileData(wall).WallId);
            _session.StepUntil(() => Player.Backpack.GetItemCount(ItemId.WoodWall) == 5, "the wall back in the backpack");
            Assert.IsEmpty(_session.Exceptions);
        }

        [Test]
        public void WorkbenchSpansTwoTilesAndComesBackWhenItsGroundIsDug()
        {
            Vector2i feet = _session.GoToFlatGround(9);
            Player.Backpack.AddItem(ItemSet.GetItemClone(ItemId.Workbench, 1), 1);
            _session.TakeInHand(ItemId.Workbench);
            Vector2i spot = feet + new Vector2i(3, 0);

            _session.Press(spot, () => World.GetTileData(spot).TileId != ItemId.Air, 30);
            CollectionAssert.AreEqual(new[] { ItemId.Air, ItemId.Workbench, ItemId.Workbench, ItemId.Air },
                new[] { -1, 0, 1, 2 }.Select(x => World.GetTileData(spot + new Vector2i(x, 0)).TileId));
            Assert.AreEqual(0, Player.Backpack.GetItemCount(ItemId.Workbench));

            _session.TakeInHand(ItemId.CopperPickaxe);
            _session.Press(spot + Vector2i.Down, () => World.GetTileData(spot).TileId == ItemId.Air);
            Assert.AreEqual(ItemId.Air, World.GetTileData(spot + Vector2i.Right).TileId);
            _session.WalkOverDrops();
            Assert.AreEqual(1, Player.Backpack.GetItemCount(ItemId.Workbench));
            Assert.IsEmpty(_session.Exceptions);
        }

        [Test]
        public void ChairsFaceTheWayTheyAreBuilt()
        {
            Vector2i feet = _session.GoToFlatGround(9);
            Player.Backpack.AddItem(ItemSet.GetItemClone(ItemId.WoodenChair, 2), 2);
            _session.TakeInHand(ItemId.WoodenChair);

            Assert.IsTrue(Player.PlayerController.Build(feet + new Vector2i(-2, 0), MoveDirection.Left));
            Assert.IsTrue(Player.PlayerController.Build(feet + new Vector2i(3, 0), MoveDirection.Right));
            Assert.AreNotEqual(World.GetTileData(feet + new Vector2i(-2, 0)).FaceDirection, World.GetTileData(feet + new Vector2i(3, 0)).FaceDirection);
            Assert.IsEmpty(_session.Exceptions);
        }

        [Test]
        public void SwordCutsDaybloomIntoTheBackpack()
        {
            Vector2i feet = _session.GoToFlatGround(5);
            Player.Backpack.AddItem(ItemSet.GetItemClone(ItemId.Daybloom, 2), 2);
            _session.TakeInHand(ItemId.Daybloom);
            Vector2i plant = feet + new Vector2i(2, 0);
            Assert.IsTrue(Player.PlayerController.Build(plant, MoveDirection.Right));
            Assert.IsFalse(Player.PlayerController.Build(plant + Vector2i.Up, MoveDirection.Right), "a Daybloom on a Daybloom");

            _session.TakeInHand(ItemId.WoodenSword);
            _session.Press(plant, () => World.GetTileData(plant).TileId == ItemId.Air, 120);
            Assert.AreEqual(ItemId.Air, World.GetTileData(plant).TileId);
            _session.StepUntil(() => Player.Backpack.GetItemCount(ItemId.Daybloom) == 2, "the cut Daybloom picked up");
            Assert.IsEmpty(_session.Exceptions);
        }

        [Test]
        public void DiggingTreeTrunkFellsTreeAndGivesWood()
        {
            Vector2i trunk = FindTree(_session.GoToFlatGround(1));
            List<Vector2i> tree = TreeTiles(trunk);
            Player.Teleport(trunk + new Vector2i(-2, 0));
            _session.StepUntil(() => Player.CurrentPosWorld == trunk + new Vector2i(-2, 0), "the player beside the tree");
            _session.TakeInHand(ItemId.CopperPickaxe);
            int wood = Player.Backpack.GetItemCount(ItemId.Wood);
            float hold = 240;
            Assert.IsFalse(Player.PlayerController.Destroy(tree.First(p => World.GetTileData(p).TileId == ItemId.Leaves), ref hold), "leaves dug");

            _session.Press(trunk, () => World.GetTileData(trunk).TileId == ItemId.Air, 1200);
            CollectionAssert.AreEqual(tree.Select(_ => ItemId.Air), tree.Select(p => World.GetTileData(p).TileId));
            _session.WalkOverDrops();
            Assert.AreEqual(wood + tree.Count, Player.Backpack.GetItemCount(ItemId.Wood));
            Assert.IsEmpty(_session.Exceptions);
        }

        private static Vector2i FindTree(Vector2i from)
        {
            for (int dx = 0; dx < 300; dx++)
            {
                foreach (int x in new[] { from.x - dx, from.x + dx })
                {
                    for (int y = from.y - 20; y < from.y + 20; y++)
                    {
                        var position = new Vector2i(x, y);
                        if (World.GetTileData(position).TileId == ItemId.WoodTreeBlock &&
                            World.GetTileData(position + Vector2i.Up).TileId == ItemId.WoodTreeBlock &&
                            World.GetTileData(position + Vector2i.Down).TileSettings(ChunkletLayer.Main).IsCollider)
                        {
                            return position;
                        }
                    }
                }
            }

            Assert.Fail("no tree near the player");
            return default;
        }

        private static List<Vector2i> TreeTiles(Vector2i trunk)
        {
            var tiles = new List<Vector2i>();
            for (int x = trunk.x - 2; x <= trunk.x + 2; x++)
            {
                for (int y = trunk.y; y < trunk.y + 40; y++)
                {
                    ItemId id = World.GetTileData(new Vector2i(x, y)).TileId;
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
