using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using Utilities;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;

namespace Terraria.Tests.World
{
    public class PotTests : WorldFixture
    {
        [Test]
        public void NearestPotToTheSpawnBreaksUnderTheSwordIntoLoot()
        {
            Vector2i spawn = Main.Instance.World.WorldData.WorldSpawnPosition;
            Vector2i pot = Enumerable.Range(1, 100).Select(d => spawn + new Vector2i(-d, 0))
                .First(p => Tile(p).TileSettings(ChunkletLayer.Main) is PotTileSettings);
            Session.WalkToColumn(pot.x + 1);
            int items = Player.Backpack.Items.Count(i => i != null);

            Session.Dig(pot, ItemId.WoodenSword, 120);
            Assert.AreEqual(ItemId.Air, Tile(pot).TileId);
            Session.WalkOverDrops();
            Assert.Greater(Player.Backpack.Items.Count(i => i != null), items);
        }
    }
}
