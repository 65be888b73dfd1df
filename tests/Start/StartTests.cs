/*
 * Checks that, once the fixture reaches the menu, the menu window exists, the item table answers
 * lookups and the workbench has recipes.
 */
using NUnit.Framework;
using Terraria.Enums;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace Terraria.Tests.Start
{
    public class StartTests : MenuFixture
    {
        [Test]
        public void SplashLoadsMenuWithItemTableAndRecipes()
        {
            Assert.IsTrue(Main.Instance.MenuInitialized);
            Assert.IsNotNull(GameSession.Find<MainMenuWindow>());
            Assert.AreEqual(ItemCategory.Furniture, ItemSet.GetItem(ItemId.Workbench).ItemCategory);
            // The largest short value is used as an id expected to have no item, so the clone
            // lookup must return null.
            Assert.IsNull(ItemSet.GetItemClone((ItemId)short.MaxValue));
            Assert.IsNotEmpty(Main.Instance.CraftManager.GetRecipes(CraftingStation.Workbench));
        }
    }
}
