using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine.SceneManagement;
using Utilities;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;

namespace Terraria.Tests.World
{
    public class EnterWorldTests
    {
        private GameSession _session;

        [SetUp]
        public void SetUp()
        {
            _session = GameSession.StartMenu();
        }

        [TearDown]
        public void TearDown()
        {
            _session.Dispose();
        }

        [Test]
        public void NewWorldPutsPlayerOnGround()
        {
            _session.EnterNewWorld();
            _session.Step(600);

            Assert.IsEmpty(_session.Exceptions);
            Vector2i feet = _session.Player.CurrentPosWorld;
            Assert.IsTrue(Main.Instance.World.GetTileData(feet + Vector2i.Down).TileSettings(ChunkletLayer.Main).IsCollider);
        }

        [Test]
        public void LeavingSavesAndReenteringLoadsSameTilesAndPosition()
        {
            _session.EnterNewWorld();
            _session.Walk(1, 60);
            _session.Step(60);
            Vector2i position = _session.Player.CurrentPosWorld;
            Vector2i dug = position + new Vector2i(3, -1);
            Assert.AreNotEqual(Main.Instance.World.WorldData.WorldSpawnPosition, position);
            Assert.IsTrue(Main.Instance.World.GetTileData(dug).TileSettings(ChunkletLayer.Main).IsCollider);
            Main.Instance.World.UpdateBlock(dug, TileSet.Air, ChunkletLayer.Main, true, false, true);
            (ItemId, ItemId)[] tiles = Snapshot();

            _session.ExitToMenu();
            Assert.AreEqual(1, SceneManager.GetActiveScene().buildIndex);
            _session.ReenterWorld();

            Assert.IsEmpty(_session.Exceptions);
            Assert.AreEqual(position, _session.Player.CurrentPosWorld);
            Assert.AreEqual(ItemId.Air, Main.Instance.World.GetTileData(dug).TileId);
            Assert.AreEqual(tiles, Snapshot());
        }

        private static (ItemId, ItemId)[] Snapshot()
        {
            return Main.Instance.World.Chunks.OrderBy(c => c.WorldPos.x)
                .SelectMany(c => Enumerable.Range(0, 32 * 1184).Select(i => c.GetTile(new Vector2i(i % 32, i / 32))))
                .Select(t => (t.TileId, t.WallId))
                .ToArray();
        }
    }
}
