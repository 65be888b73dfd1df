/*
 * Builds tile entities on flat sites prepared by the session and checks their behaviour through
 * the player's own inputs. It covers a door opening and closing as the player passes, and a chest
 * storing items and resisting digging while it holds any. It also covers the campfire's CozyFire
 * effect by distance, water and removal, a bed setting the respawn point, and TNT's fuse and
 * blast. Finally it checks that chest, door and campfire state survive a save and reload. Each
 * test starts from GoToBuildSite, whose returned spot is the player's feet.
 */
using NUnit.Framework;
using Terraria.Client.GUI;
using Terraria.Enums;
using Utilities;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;

namespace Terraria.Tests.TileEntities
{
    public class TileEntitiesTests : BuildFixture
    {
        [Test]
        public void DoorOpensAsThePlayerWalksIntoItAndClosesBehindHim()
        {
            // The open door reaches into the cell at door + (1, 1), which is air while the door is
            // closed. That cell is used below to tell the two states apart.
            Vector2i door = BuildDoorInTunnel(Session.GoToBuildSite(9));
            Assert.AreEqual(ItemId.WoodenDoorClosed, Tile(door).TileId);

            Session.WalkToColumn(door.x - 1);
            Session.StepUntil(() => Tile(door + new Vector2i(1, 1)).TileId == ItemId.WoodenDoorOpened, "the door open");
            // Walking left for 60 frames takes the player back out of the doorway, and the door
            // must then close by itself.
            Session.Walk(-1, 60);
            Session.StepUntil(() => Tile(door).TileId == ItemId.WoodenDoorClosed, "the door closed");
            Assert.AreEqual(ItemId.Air, Tile(door + new Vector2i(1, 1)).TileId);
        }

        [Test]
        public void ChestTakesWoodThroughItsWindowAndCannotBeDugWhileItHoldsItems()
        {
            // The chest stands three columns left of the player, close enough to tap without
            // moving.
            Vector2i chest = Session.GoToBuildSite(9) + new Vector2i(-3, 0);
            Session.Place(ItemId.Chest_forest_1, chest);
            Session.Give(ItemId.Wood, 5, 10);

            Session.TapWith(ItemId.WoodenSword, chest);
            Assert.IsTrue(GameSession.Find<ChestWindow>().IsOpen);
            // Put-all moves the backpack's wood into the chest. Selecting the wood slot shown in
            // the chest and pressing get must return all five.
            Session.Tap<ChestWindow>("_putAllButton");
            Assert.AreEqual(0, Session.Count(ItemId.Wood));

            Session.TapSlot(Session.Shown<ChestWindow>(ItemId.Wood));
            Session.Tap<ChestWindow>("_getButton");
            Assert.AreEqual(5, Session.Count(ItemId.Wood));
            Session.Give(ItemId.Stone, 3, 10);
            Session.Tap<ChestWindow>("_putAllButton");
            Session.CloseInventory();

            // With stone left inside, 120 frames of digging on the chest and on the tile it rests
            // on must change neither: the chest stays and its support is still a collider.
            Session.TakeInHand(ItemId.CopperPickaxe);
            Session.Press(chest, () => false, 120);
            Session.Press(chest + Vector2i.Down, () => false, 120);
            Assert.AreEqual(ItemId.Chest_forest_1, Tile(chest).TileId);
            Assert.IsTrue(Tile(chest + Vector2i.Down).TileSettings(ChunkletLayer.Main).IsCollider);

            // Once get-all has emptied it, the chest can be dug and must be picked up as exactly
            // one chest item.
            Session.TapWith(ItemId.WoodenSword, chest);
            Session.Tap<ChestWindow>("_getAllButton");
            Assert.AreEqual(3, Session.Count(ItemId.Stone));
            Session.CloseInventory();
            Session.Dig(chest);
            Session.WalkOverDrops();
            Assert.AreEqual(1, Session.Count(ItemId.Chest_forest_1));
        }

        [Test]
        public void CampfireGivesCozyFireNearbyUntilThePlayerWalksAway()
        {
            // A 40-column site with the player sixteen columns left of its centre leaves 35
            // levelled columns to the right for walking away from the campfire.
            Vector2i feet = Session.GoToBuildSite(40) + new Vector2i(-16, 0);
            Session.TeleportTo(feet);
            Assert.IsFalse(HasCozyFire);
            Session.Place(ItemId.Campfire, feet + new Vector2i(-2, 0));
            Assert.IsTrue(HasCozyFire);

            Session.Walk(1, 20);
            Assert.IsTrue(HasCozyFire);
            // Pushes right for up to 900 frames until the effect drops. The effect must not end
            // before the player is more than 25 columns past the starting column.
            Session.PushMovementJoystick(UnityEngine.Vector2.right, () => !HasCozyFire, 900);
            Assert.Greater(Player.CurrentPosWorld.x - feet.x, 25);
        }

        [Test]
        public void WaterPouredOnCampfirePutsItOutAndNoneIsBuiltOnTheWetSpot()
        {
            Vector2i feet = Session.GoToBuildSite(9);
            // Dirt columns five tiles either side of the player, four rows tall, wall in the water
            // poured later.
            Session.Fill(feet + new Vector2i(-5, 0), feet + new Vector2i(-5, 3), TileSet.GetTile(ItemId.Dirt));
            Session.Fill(feet + new Vector2i(5, 0), feet + new Vector2i(5, 3), TileSet.GetTile(ItemId.Dirt));
            Vector2i fire = feet + new Vector2i(2, 0);
            Session.Place(ItemId.Campfire, fire);
            Assert.IsTrue(HasCozyFire);

            Session.Hold(ItemId.WaterBucket);
            // The bucket is used through PlayerController.Build three rows above the campfire, and
            // Build must report success.
            Assert.IsTrue(Player.PlayerController.Build(fire + new Vector2i(0, 3), MoveDirection.Right));
            Session.StepUntil(() => Tile(fire).TileId == ItemId.Air && !HasCozyFire, "the campfire out");

            // The campfire goes first. The test then waits for the water itself to reach that
            // tile, and a campfire built there must be refused.
            Session.StepUntil(() => Tile(fire).ContainsWater(), "the water on the spot");
            Session.Hold(ItemId.Campfire);
            Assert.IsFalse(Player.PlayerController.Build(fire, MoveDirection.Right), "a campfire built in water");
        }

        [Test]
        public void DugCampfireStopsWarmingAndWarmsAgainWhenRebuilt()
        {
            Vector2i feet = Session.GoToBuildSite(9);
            Vector2i fire = feet + new Vector2i(2, 0);
            Session.Place(ItemId.Campfire, fire);
            Session.Dig(fire);
            Session.StepUntil(() => !HasCozyFire, "the buff gone");

            // After collecting the dropped campfire the player returns to the same feet tile, so
            // the rebuilt fire sits where the first one was. The short walk left must not take the
            // player out of range.
            Session.WalkOverDrops();
            Session.TeleportTo(feet);
            Session.Place(ItemId.Campfire, fire);
            Session.Walk(-1, 10);
            Assert.IsTrue(HasCozyFire);
        }

        [Test]
        public void SleepingInBedMovesTheRespawnPointThere()
        {
            Vector2i bed = Session.GoToBuildSite(11) + new Vector2i(2, 0);
            Session.Place(ItemId.Bed, bed);
            Session.TapWith(ItemId.WoodenSword, bed);
            // The respawn point is read from the player's entry in SpawnPositions. It may be any
            // bed tile within two tiles of the placement point.
            Vector2i respawn = Main.Instance.World.WorldData.SpawnPositions[Player.PlayerId].RespawnPosition;
            Assert.AreEqual(ItemId.Bed, Tile(respawn).TileId);
            Assert.LessOrEqual(Vector2i.Distance(respawn, bed), 2);

            Session.Walk(-1, 30);
            // The player is hurt for 1000 only after walking away from the bed, so reaching the
            // respawn point proves the respawn moved the player back into it.
            Session.Hurt(1000);
            Session.Step();
            Session.Tap<DeathWindow>("_respawnButton");
            Session.StepUntil(() => Player.StatsController.IsAlive, "the player respawned", 300);
            Session.StepUntil(() => Player.CurrentPosWorld == respawn, "the player in bed");
            Session.StepUntil(() => UnityEngine.Object.FindObjectOfType<DeathWindow>() == null, "the death window closed");
        }

        [Test]
        public void TntUsedBlowsUpTheDirtItsBlastOvercomesAfterTheFuse()
        {
            // The TNT point is four rows into the levelled dirt. TntTileSettings.Use is called
            // directly on the dirt tile there rather than through an item.
            Vector2i tnt = Session.GoToBuildSite(9) + new Vector2i(0, -4);
            Assert.IsTrue(new TntTileSettings().Use(Player, tnt, Tile(tnt), Main.Instance));

            // After 60 frames the tile must still be dirt. It must then clear within 400 frames,
            // taking the diagonal neighbour with it but leaving dirt two columns away.
            Session.Step(60);
            Assert.AreEqual(ItemId.Dirt, Tile(tnt).TileId, "exploded before the fuse burnt");
            Session.StepUntil(() => Tile(tnt).TileId == ItemId.Air, "the explosion", 400);
            Assert.AreEqual(ItemId.Air, Tile(tnt + new Vector2i(1, 1)).TileId);
            Assert.AreEqual(ItemId.Dirt, Tile(tnt + new Vector2i(2, 0)).TileId, "dirt past its blast resistance");
        }

        [Test]
        public void WorldReenteredKeepsChestDoorAndCampfireState()
        {
            Vector2i feet = Session.GoToBuildSite(9);
            Vector2i chest = feet + new Vector2i(-3, 0);
            Session.Place(ItemId.Chest_forest_1, chest);
            Session.Place(ItemId.Campfire, feet + new Vector2i(2, 0));
            Session.Give(ItemId.Wood, 5, 10);
            Session.TapWith(ItemId.WoodenSword, chest);
            Session.Tap<ChestWindow>("_putAllButton");
            Session.CloseInventory();
            // This second GoToBuildSite lands past the chest site because the session advanced its
            // flat-ground column, so the door tunnel does not cut into the chest or campfire.
            Vector2i door = BuildDoorInTunnel(Session.GoToBuildSite(9));
            Session.WalkToColumn(door.x - 1);
            Session.StepUntil(() => Tile(door + new Vector2i(1, 1)).TileId == ItemId.WoodenDoorOpened, "the door open");

            // The door is left open before leaving. After reentry it must still read open and then
            // close once the player walks away, so door state comes back from the save.
            Session.ExitToMenu();
            Session.ReenterWorld();
            Main.Instance.SpawnManager.DisableTickSpawn = true;

            Assert.AreEqual(ItemId.WoodenDoorOpened, Tile(door + new Vector2i(1, 1)).TileId);
            Session.Walk(-1, 60);
            Session.StepUntil(() => Tile(door).TileId == ItemId.WoodenDoorClosed, "the door closed");
            // Teleporting back to the first site checks that the campfire's effect and the chest's
            // five wood survived the reload.
            Session.TeleportTo(feet);
            Assert.IsTrue(HasCozyFire);
            Session.TapWith(ItemId.WoodenSword, chest);
            Session.Tap<ChestWindow>("_getAllButton");
            Assert.AreEqual(5, Session.Count(ItemId.Wood));
        }

        /// <summary>
        /// True while the player carries the CozyFire effect, the only signal these tests use for a
        /// working campfire.
        /// </summary>
        private bool HasCozyFire => Player.EffectManager.HasEffect(BuffId.CozyFire);

        /// <summary>
        /// Carves a tunnel relative to the feet: two columns by five rows at x -3 to -2, and five
        /// columns by three rows at x -1 to 3, both from row -5. The door goes at (2, -5) and the
        /// player is placed at (-3, -5), so walking right leads into the door.
        /// </summary>
        private Vector2i BuildDoorInTunnel(Vector2i feet)
        {
            Session.Fill(feet + new Vector2i(-3, -5), feet + new Vector2i(-2, -1), TileSet.Air);
            Session.Fill(feet + new Vector2i(-1, -5), feet + new Vector2i(3, -3), TileSet.Air);
            Vector2i door = feet + new Vector2i(2, -5);
            Session.Place(ItemId.WoodenDoorOpened, door);
            Session.TeleportTo(feet + new Vector2i(-3, -5));
            return door;
        }
    }
}
