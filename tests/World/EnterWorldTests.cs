/*
 * Checks that a new world puts the player on solid ground, and that leaving saves and reentering
 * restores the player's position and every tile. Snapshot flattens the tile and wall ids of all
 * loaded chunks ordered by x, so two snapshots match only if the same chunks hold the same ids at
 * the same places.
 */
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine.SceneManagement;
using Utilities;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;

namespace Terraria.Tests.World
{
    public class EnterWorldTests : MenuFixture
    {
        [Test]
        public void NewWorldPutsPlayerOnGround()
        {
            Session.EnterNewWorld();
            Session.Step(600);

            Vector2i feet = Player.CurrentPosWorld;
            Assert.IsTrue(Tile(feet + Vector2i.Down).TileSettings(ChunkletLayer.Main).IsCollider);
        }

        [Test]
        public void LeavingSavesAndReenteringLoadsSameTilesAndPosition()
        {
            Session.EnterNewWorld();
            Session.Walk(1, 60);
            Session.Step(60);
            Vector2i position = Player.CurrentPosWorld;
            Vector2i dug = position + new Vector2i(3, -1);
            // The player must have moved off the spawn, so a restored position that merely reset
            // to the spawn would fail.
            Assert.AreNotEqual(Main.Instance.World.WorldData.WorldSpawnPosition, position);
            Assert.IsTrue(Tile(dug).TileSettings(ChunkletLayer.Main).IsCollider);
            // A solid tile three columns ahead and one row down is cleared directly through the
            // world before the snapshot, so the change must survive the save.
            Main.Instance.World.UpdateBlock(dug, TileSet.Air, ChunkletLayer.Main, true, false, true);
            (ItemId, ItemId)[] tiles = Snapshot();

            Session.ExitToMenu();
            Assert.AreEqual(1, SceneManager.GetActiveScene().buildIndex);
            Session.ReenterWorld();

            Assert.AreEqual(position, Player.CurrentPosWorld);
            Assert.AreEqual(ItemId.Air, Tile(dug).TileId);
            Assert.AreEqual(tiles, Snapshot());
        }

        private static (ItemId, ItemId)[] Snapshot()
        {
            // Index i reads column i % 32 and row i / 32 of the chunk, e.g. i = 65 reads (1, 2).
            // Tuples compare by value, so AreEqual checks every tile and wall id.
            return Main.Instance.World.Chunks.OrderBy(c => c.WorldPos.x)
                .SelectMany(c => Enumerable.Range(0, 32 * 1184).Select(i => c.GetTile(new Vector2i(i % 32, i / 32))))
                .Select(t => (t.TileId, t.WallId))
                .ToArray();
        }
    }
}
