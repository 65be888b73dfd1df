/*
 * Looks for pots in the 100 columns left of the world spawn on the spawn's row and breaks them
 * with the sword one by one until a break adds loot. Loot is detected as a rise in the number of
 * occupied backpack slots, so an item that only stacks onto an existing slot does not count. The
 * test fails if no pot in range adds a slot.
 */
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
        public void PotsNearTheSpawnBreakUnderTheSwordIntoLoot()
        {
            Vector2i spawn = Main.Instance.World.WorldData.WorldSpawnPosition;
            int items = Player.Backpack.Items.Count(i => i != null);
            foreach (Vector2i pot in Enumerable.Range(1, 100).Select(d => spawn + new Vector2i(-d, 0))
                         .Where(p => Tile(p).TileSettings(ChunkletLayer.Main) is PotTileSettings))
            {
                Session.WalkToColumn(pot.x + 1);
                Session.Dig(pot, ItemId.WoodenSword, 120);
                Assert.AreEqual(ItemId.Air, Tile(pot).TileId);
                Session.WalkOverDrops();
                if (Player.Backpack.Items.Count(i => i != null) > items)
                {
                    return;
                }
            }

            Assert.Fail("no pot near the spawn dropped loot");
        }
    }
}
