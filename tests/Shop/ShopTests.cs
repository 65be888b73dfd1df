using System.Linq;
using GooglePlayGames;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Client.Localization;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Quests;
using WELDAZO.Terraria.ServiceLocator;

namespace Terraria.Tests.Shop
{
    public class ShopTests
    {
        private GameSession _session;

        [OneTimeSetUp]
        public void EnterWorld()
        {
            _session = GameSession.StartMenu();
            _session.EnterNewWorld();
            Main.Instance.SpawnManager.DisableTickSpawn = true;
            _session.StepUntil(() => _session.Count(ItemId.WoodenSword) == 1, "starting kit added");
        }

        [OneTimeTearDown]
        public void Leave()
        {
            _session.Dispose();
        }

        [TearDown]
        public void CloseWindows()
        {
            GuideWindow guide = Object.FindObjectOfType<GuideWindow>();
            if (guide != null && guide.IsOpen)
            {
                _session.Tap(guide, "_closeButton");
            }

            _session.CloseInventory();
            string[] exceptions = _session.Exceptions.ToArray();
            _session.Exceptions.Clear();
            Assert.IsEmpty(exceptions);
        }

        [Test]
        public void GuideTellsTipsFromTheTableAndThePotionSellerPraisesHisPotions()
        {
            string[] tips = Resources.Load<TipsLocalization>("Localization/English/Tips").DataArray.Select(d => d.Description).ToArray();

            GuideWindow window = _session.TalkTo(EntityId.Guide);
            string tip = GameSession.Label(window, "_tipText");
            CollectionAssert.Contains(tips, tip);
            _session.Tap(window, "_nextTipButton");
            CollectionAssert.Contains(tips, GameSession.Label(window, "_tipText"));
            Assert.AreNotEqual(tip, GameSession.Label(window, "_tipText"));
            _session.Tap(window, "_closeButton");
            Assert.IsFalse(window.IsOpen);

            window = _session.TalkTo(EntityId.PotionSeller);
            Assert.AreEqual("Potions! Fresh potions! Have a look at my stock.", GameSession.Label(window, "_tipText"));
            Assert.IsFalse(_session.Active<GuideWindow>("_nextTipButton"));
        }

        [Test]
        public void PotionSellerSellsAPotionForItsPriceAndRefusesWhenCoinsRunShort()
        {
            int price = ItemSet.GetItem(ItemId.LesserHealingPotion).BuyPrice;
            _session.Give(ItemId.GoldenCoin, price + price / 2);
            int potions = _session.Count(ItemId.LesserHealingPotion);

            _session.Tap(_session.TalkTo(EntityId.PotionSeller), "_shopButton");
            _session.TapSlot(_session.Shown<ShopWindow>(ItemId.LesserHealingPotion));
            _session.Tap<ShopWindow>("_buyButton");
            Assert.AreEqual(potions + 1, _session.Count(ItemId.LesserHealingPotion));
            Assert.AreEqual(price / 2, _session.Count(ItemId.GoldenCoin));

            Assert.IsFalse(_session.Active<ShopWindow>("_buyButton"), "buying with too few coins");
        }

        [Test]
        public void SellingThePickaxeAddsItsSellPriceInCoins()
        {
            int coins = _session.Count(ItemId.GoldenCoin);
            Item pickaxe = _session.Player.Backpack.Items.Single(i => i != null && i.ItemId == ItemId.CopperPickaxe);

            _session.OpenInventory();
            _session.TapSlot(_session.BackpackSlot(pickaxe.BackpackId));
            _session.Tap<BackpackWindow>("_sellButton");
            _session.Tap<ConfirmWindow>("_yesButton");

            Assert.AreEqual(0, _session.Count(ItemId.CopperPickaxe));
            Assert.AreEqual(coins + pickaxe.SellPrice, _session.Count(ItemId.GoldenCoin));
        }
    }
}

namespace Terraria.Tests.Shop
{
    public class QuestTests
    {
        private GameSession _session;

        [OneTimeSetUp]
        public void EnterWorld()
        {
            _session = GameSession.StartMenu();
            _session.EnterNewWorld();
            Main.Instance.SpawnManager.DisableTickSpawn = true;
        }

        [OneTimeTearDown]
        public void Leave()
        {
            _session.Dispose();
        }

        [Test]
        public void GuideQuestCompletesOnTheTenthOrePickedUpSurvivesReentryAndPaysItsReward()
        {
            QuestJournal journal = _session.Player.QuestJournal;
            CollectionAssert.AreEqual(new[] { 0, 1, 2 }, journal.Quests.Select(q => q.Id), "the Guide's quests in a new journal");
            IQuest silverOre = journal.Quests[0];
            var completed = new System.Collections.Generic.List<IQuest>();
            journal.QuestCompleted += completed.Add;

            _session.PickUp(ItemId.SilverOre, 9);
            Assert.AreEqual(9, silverOre.CurrentProgress);
            Assert.IsFalse(silverOre.Completed);
            _session.PickUp(ItemId.SilverOre, 1);
            Assert.IsTrue(silverOre.Completed);
            CollectionAssert.Contains(completed, silverOre);

            _session.ExitToMenu();
            _session.ReenterWorld();
            journal = _session.Player.QuestJournal;
            CollectionAssert.AreEqual(new[] { 0, 1, 2 }, journal.Quests.Select(q => q.Id), "the journal after re-entering");
            Assert.IsTrue(journal.Quests[0].Completed);
            Assert.AreEqual(10, journal.Quests[1].TotalProgress);

            _session.Tap<PlayerHud>("_questJournalButton");
            QuestBannerView banner = Object.FindObjectsOfType<QuestBannerView>().Single(b => b.Quest?.Id == 0);
            Assert.AreEqual("Collect 10 Silver Ore", GameSession.Label(banner, "_headerText"));
            _session.Tap(banner, "_rewardButton");
            Assert.AreEqual(1, _session.Count(ItemId.SilverPickaxe));
            CollectionAssert.AreEqual(new[] { 1, 2 }, journal.Quests.Select(q => q.Id));
            Assert.IsEmpty(_session.Exceptions);
        }
    }

    public class AchievementTests
    {
        private const string Excavator = "ACHIEVEMENT_ID_EXCAVATOR";

        private GameSession _session;

        [OneTimeSetUp]
        public void EnterWorld()
        {
            Social.SignIn(Excavator);
            PlayGamesPlatform.Instance.IncrementCalls.Clear();
            _session = GameSession.StartMenu();
            Main.Instance.GuideSpawn = false;
            _session.EnterNewWorld();
            Main.Instance.SpawnManager.DisableTickSpawn = true;
            _session.StepUntil(() => _session.Count(ItemId.CopperPickaxe) == 1, "starting kit added");
        }

        [OneTimeTearDown]
        public void Leave()
        {
            _session.Dispose();
            Social.SignOut();
        }

        [Test]
        public void DiggingBlocksAdvancesTheDigAchievementReportedToThePlatform()
        {
            Vector2i feet = _session.GoToFlatGround(5);
            _session.TakeInHand(ItemId.CopperPickaxe);
            foreach (int dx in new[] { 1, 2 })
            {
                Vector2i ground = feet + new Vector2i(dx, -1);
                _session.Press(ground, () => Main.Instance.World.GetTileData(ground).TileId == ItemId.Air);
            }

            _session.StepUntil(() => PlayGamesPlatform.Instance.IncrementCalls.Contains((Excavator, 2)), "the dig progress reported");
            Assert.IsEmpty(_session.Exceptions);
        }
    }
}
