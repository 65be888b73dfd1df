using System.Linq;
using NUnit.Framework;
using Terraria.Client.GUI;
using Terraria.Enums;
using Utilities;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;

namespace Terraria.Tests.TileEntities
{
    public class TileEntitiesTests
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

        [OneTimeTearDown]
        public void Leave()
        {
            _session.Dispose();
        }

        [TearDown]
        public void KeepOnlyStartKitAndNoExceptions()
        {
            _session.CloseInventory();
            foreach (Item item in Player.Backpack.Items.Where(i => i != null && i.ItemId != ItemId.CopperPickaxe && i.ItemId != ItemId.WoodenSword).ToList())
            {
                Player.Backpack.RemoveItem(item, item.StackCount, true);
            }

            string[] exceptions = _session.Exceptions.ToArray();
            _session.Exceptions.Clear();
            Assert.IsEmpty(exceptions);
        }

        [Test]
        public void DoorOpensAsThePlayerWalksIntoItAndClosesBehindHim()
        {
            Vector2i door = BuildDoorInTunnel(_session.GoToBuildSite(9));
            Assert.AreEqual(ItemId.WoodenDoorClosed, Tile(door).TileId);

            _session.WalkToColumn(door.x - 1);
            _session.StepUntil(() => Tile(door + new Vector2i(1, 1)).TileId == ItemId.WoodenDoorOpened, "the door open");
            _session.Walk(-1, 60);
            _session.StepUntil(() => Tile(door).TileId == ItemId.WoodenDoorClosed, "the door closed");
            Assert.AreEqual(ItemId.Air, Tile(door + new Vector2i(1, 1)).TileId);
        }

        [Test]
        public void ChestTakesWoodThroughItsWindowAndCannotBeDugWhileItHoldsItems()
        {
            Vector2i chest = _session.GoToBuildSite(9) + new Vector2i(-3, 0);
            _session.Place(ItemId.Chest_forest_1, chest);
            _session.Give(ItemId.Wood, 5, 10);

            _session.TapWith(ItemId.WoodenSword, chest);
            Assert.IsTrue(GameSession.Find<ChestWindow>().IsOpen);
            _session.Tap<ChestWindow>("_putAllButton");
            Assert.AreEqual(0, _session.Count(ItemId.Wood));

            _session.TapSlot(_session.Shown<ChestWindow>(ItemId.Wood));
            _session.Tap<ChestWindow>("_getButton");
            Assert.AreEqual(5, _session.Count(ItemId.Wood));
            _session.Give(ItemId.Stone, 3, 10);
            _session.Tap<ChestWindow>("_putAllButton");
            _session.CloseInventory();

            _session.Hold(ItemId.CopperPickaxe);
            _session.Press(chest, () => false, 120);
            _session.Press(chest + Vector2i.Down, () => false, 120);
            Assert.AreEqual(ItemId.Chest_forest_1, Tile(chest).TileId);
            Assert.IsTrue(Tile(chest + Vector2i.Down).TileSettings(ChunkletLayer.Main).IsCollider);

            _session.TapWith(ItemId.WoodenSword, chest);
            _session.Tap<ChestWindow>("_getAllButton");
            Assert.AreEqual(3, _session.Count(ItemId.Stone));
            _session.CloseInventory();
            _session.Hold(ItemId.CopperPickaxe);
            _session.Press(chest, () => Tile(chest).TileId == ItemId.Air);
            _session.WalkOverDrops();
            Assert.AreEqual(1, _session.Count(ItemId.Chest_forest_1));
        }

        [Test]
        public void CampfireGivesCozyFireNearbyUntilThePlayerWalksAway()
        {
            Vector2i feet = _session.GoToBuildSite(40) + new Vector2i(-16, 0);
            _session.TeleportTo(feet);
            Assert.IsFalse(HasCozyFire);
            _session.Place(ItemId.Campfire, feet + new Vector2i(-2, 0));
            Assert.IsTrue(HasCozyFire);

            _session.Walk(1, 20);
            Assert.IsTrue(HasCozyFire);
            ETCJoystick joystick = Player.PlayerHud.MovementJoystick;
            joystick.axisX.axisValue = 1;
            _session.StepUntil(() => !HasCozyFire, "the buff gone", 900);
            joystick.axisX.axisValue = 0;
            Assert.Greater(Player.CurrentPosWorld.x - feet.x, 25);
        }

        [Test]
        public void WaterPouredOnCampfirePutsItOutAndNoneIsBuiltOnTheWetSpot()
        {
            Vector2i feet = _session.GoToBuildSite(9);
            _session.Fill(feet + new Vector2i(-5, 0), feet + new Vector2i(-5, 3), TileSet.GetTile(ItemId.Dirt));
            _session.Fill(feet + new Vector2i(5, 0), feet + new Vector2i(5, 3), TileSet.GetTile(ItemId.Dirt));
            Vector2i fire = feet + new Vector2i(2, 0);
            _session.Place(ItemId.Campfire, fire);
            Assert.IsTrue(HasCozyFire);

            _session.Hold(ItemId.WaterBucket);
            Assert.IsTrue(Player.PlayerController.Build(fire + new Vector2i(0, 3), MoveDirection.Right));
            _session.StepUntil(() => Tile(fire).TileId == ItemId.Air && !HasCozyFire, "the campfire out");

            _session.StepUntil(() => Tile(fire).ContainsWater(), "the water on the spot");
            _session.Hold(ItemId.Campfire);
            Assert.IsFalse(Player.PlayerController.Build(fire, MoveDirection.Right), "a campfire built in water");
        }

        [Test]
        public void DugCampfireStopsWarmingAndWarmsAgainWhenRebuilt()
        {
            Vector2i feet = _session.GoToBuildSite(9);
            Vector2i fire = feet + new Vector2i(2, 0);
            _session.Place(ItemId.Campfire, fire);
            _session.Hold(ItemId.CopperPickaxe);
            _session.Press(fire, () => Tile(fire).TileId == ItemId.Air);
            _session.StepUntil(() => !HasCozyFire, "the buff gone");

            _session.WalkOverDrops();
            _session.TeleportTo(feet);
            _session.Place(ItemId.Campfire, fire);
            _session.Walk(-1, 10);
            Assert.IsTrue(HasCozyFire);
        }

        [Test]
        public void SleepingInBedMovesTheRespawnPointThere()
        {
            Vector2i bed = _session.GoToBuildSite(11) + new Vector2i(2, 0);
            _session.Place(ItemId.Bed, bed);
            _session.TapWith(ItemId.WoodenSword, bed);
            Vector2i respawn = World.WorldData.SpawnPositions[Player.PlayerId].RespawnPosition;
            Assert.AreEqual(ItemId.Bed, Tile(respawn).TileId);
            Assert.LessOrEqual(Vector2i.Distance(respawn, bed), 2);

            _session.Walk(-1, 30);
            Player.ReceiveDamage(null, UnityEngine.Vector2.zero, DamageType.Falling, 1000, 0);
            _session.Step();
            _session.Tap<DeathWindow>("_respawnButton");
            _session.StepUntil(() => Player.StatsController.IsAlive, "the player respawned", 300);
            _session.StepUntil(() => Player.CurrentPosWorld == respawn, "the player in bed");
        }

        [Test]
        public void SwordCutsCobwebIntoTheBackpack()
        {
            Vector2i web = _session.GoToBuildSite(9) + new Vector2i(2, 0);
            _session.Place(ItemId.Cobweb, web);
            int cobwebs = _session.Count(ItemId.Cobweb);

            _session.Hold(ItemId.WoodenSword);
            _session.Press(web, () => Tile(web).TileId == ItemId.Air, 120);
            Assert.AreEqual(ItemId.Air, Tile(web).TileId);
            _session.WalkOverDrops();
            Assert.AreEqual(cobwebs + 1, _session.Count(ItemId.Cobweb));
        }

        [Test]
        public void SwordBreaksPotIntoLoot()
        {
            Vector2i pot = _session.GoToBuildSite(9) + new Vector2i(2, 0);
            Assert.IsTrue(Main.Instance.BuildManager.Build(null, MoveDirection.Right, pot, TileSet.GetTile(ItemId.Pot_forest_2), true, true));
            int items = Player.Backpack.Items.Count(i => i != null);

            _session.Hold(ItemId.WoodenSword);
            _session.Press(pot, () => Tile(pot).TileId == ItemId.Air, 120);
            Assert.AreEqual(ItemId.Air, Tile(pot).TileId);
            _session.WalkOverDrops();
            Assert.Greater(Player.Backpack.Items.Count(i => i != null), items);
        }

        [Test]
        public void TntUsedBlowsUpTheDirtItsBlastOvercomesAfterTheFuse()
        {
            Vector2i tnt = _session.GoToBuildSite(9) + new Vector2i(0, -4);
            Assert.IsTrue(new TntTileSettings().Use(Player, tnt, Tile(tnt), Main.Instance));

            _session.Step(60);
            Assert.AreEqual(ItemId.Dirt, Tile(tnt).TileId, "exploded before the fuse burnt");
            _session.StepUntil(() => Tile(tnt).TileId == ItemId.Air, "the explosion", 400);
            Assert.AreEqual(ItemId.Air, Tile(tnt + new Vector2i(1, 1)).TileId);
            Assert.AreEqual(ItemId.Dirt, Tile(tnt + new Vector2i(2, 0)).TileId, "dirt past its blast resistance");
        }

        [Test]
        public void WorldReenteredKeepsChestDoorAndCampfireState()
        {
            Vector2i feet = _session.GoToBuildSite(9);
            Vector2i chest = feet + new Vector2i(-3, 0);
            _session.Place(ItemId.Chest_forest_1, chest);
            _session.Place(ItemId.Campfire, feet + new Vector2i(2, 0));
            _session.Give(ItemId.Wood, 5, 10);
            _session.TapWith(ItemId.WoodenSword, chest);
            _session.Tap<ChestWindow>("_putAllButton");
            _session.CloseInventory();
            Vector2i door = BuildDoorInTunnel(_session.GoToBuildSite(9));
            _session.WalkToColumn(door.x - 1);
            _session.StepUntil(() => Tile(door + new Vector2i(1, 1)).TileId == ItemId.WoodenDoorOpened, "the door open");

            _session.ExitToMenu();
            _session.ReenterWorld();
            Main.Instance.SpawnManager.DisableTickSpawn = true;

            Assert.AreEqual(ItemId.WoodenDoorOpened, Tile(door + new Vector2i(1, 1)).TileId);
            _session.Walk(-1, 60);
            _session.StepUntil(() => Tile(door).TileId == ItemId.WoodenDoorClosed, "the door closed");
            _session.TeleportTo(feet);
            Assert.IsTrue(HasCozyFire);
            _session.TapWith(ItemId.WoodenSword, chest);
            _session.Tap<ChestWindow>("_getAllButton");
            Assert.AreEqual(5, _session.Count(ItemId.Wood));
        }

        private bool HasCozyFire => Player.EffectManager.HasEffect(BuffId.CozyFire);

        private Vector2i BuildDoorInTunnel(Vector2i feet)
        {
            _session.Fill(feet + new Vector2i(-3, -5), feet + new Vector2i(-2, -1), TileSet.Air);
            _session.Fill(feet + new Vector2i(-1, -5), feet + new Vector2i(3, -3), TileSet.Air);
            Vector2i door = feet + new Vector2i(2, -5);
            _session.Place(ItemId.WoodenDoorOpened, door);
            _session.TeleportTo(feet + new Vector2i(-3, -5));
            return door;
        }

        private static TileData Tile(Vector2i worldPos)
        {
            return World.GetTileData(worldPos);
        }
    }
}
