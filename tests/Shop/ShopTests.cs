/*
 * Tests for the guide, the shop, the quest journal and achievement reporting. ShopTests and
 * QuestTests build their fixture with a guide, talk to NPCs or open the journal through the HUD,
 * and close any window left open after each test. AchievementTests signs in with the excavator id
 * before start and checks the step values seen by PlayGamesPlatform.Instance. Coin amounts are
 * checked as GoldenCoin counts in the backpack against BuyPrice, SellPrice and quest rewards.
 */
using System.Linq;
using GooglePlayGames;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Client.Localization;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Quests;

namespace Terraria.Tests.Shop
{
    public class ShopTests : WorldFixture
    {
        public ShopTests() : base(guide: true)
        {
        }

        [TearDown]
        public void CloseWindows()
        {
            // FindObjectOfType returns null when no GuideWindow exists, hence the null check
            // before IsOpen.
            GuideWindow guide = Object.FindObjectOfType<GuideWindow>();
            if (guide != null && guide.IsOpen)
            {
                Session.Tap(guide, "_closeButton");
            }

            Session.CloseInventory();
        }

        [Test]
        public void GuideTellsTipsFromTheTableAndThePotionSellerPraisesHisPotions()
        {
            // Every tip shown must be one of the Description entries of the English tips table.
            string[] tips = Resources.Load<TipsLocalization>("Localization/English/Tips").DataArray.Select(d => d.Description).ToArray();

            GuideWindow window = Session.TalkTo(EntityId.Guide);
            string tip = GameSession.Label(window, "_tipText");
            CollectionAssert.Contains(tips, tip);
            // The next-tip button must show another table tip that differs from the first.
            Session.Tap(window, "_nextTipButton");
            CollectionAssert.Contains(tips, GameSession.Label(window, "_tipText"));
            Assert.AreNotEqual(tip, GameSession.Label(window, "_tipText"));
            Session.Tap(window, "_closeButton");
            Assert.IsFalse(window.IsOpen);

            window = Session.TalkTo(EntityId.PotionSeller);
            // The potion seller shows one fixed line instead of a table tip, and its next-tip
            // button is not active.
            Assert.AreEqual("Potions! Fresh potions! Have a look at my stock.", GameSession.Label(window, "_tipText"));
            Assert.IsFalse(Session.Active<GuideWindow>("_nextTipButton"));
        }

        [Test]
        public void PotionSellerSellsAPotionForItsPriceAndRefusesWhenCoinsRunShort()
        {
            int price = ItemSet.GetItem(ItemId.LesserHealingPotion).BuyPrice;
            // Gives one and a half prices in coins: price 10 gives 15. After one purchase, price/2
            // = 5 remain, which is below the price, so the buy button must then be inactive.
            Session.Give(ItemId.GoldenCoin, price + price / 2);
            int potions = Session.Count(ItemId.LesserHealingPotion);

            Session.Tap(Session.TalkTo(EntityId.PotionSeller), "_shopButton");
            Session.TapSlot(Session.Shown<ShopWindow>(ItemId.LesserHealingPotion));
            Session.Tap<ShopWindow>("_buyButton");
            Assert.AreEqual(potions + 1, Session.Count(ItemId.LesserHealingPotion));
            Assert.AreEqual(price / 2, Session.Count(ItemId.GoldenCoin));

            Assert.IsFalse(Session.Active<ShopWindow>("_buyButton"), "buying with too few coins");
        }

        [Test]
        public void SellingThePickaxeAsksForConfirmationThenAddsItsSellPriceInCoins()
        {
            int coins = Session.Count(ItemId.GoldenCoin);
            // Single fails unless exactly one copper pickaxe is in the backpack. Its BackpackId
            // selects the slot, and the object keeps SellPrice readable after the sale.
            Item pickaxe = Player.Backpack.Items.Single(i => i != null && i.ItemId == ItemId.CopperPickaxe);
            Session.OpenInventory();
            Session.TapSlot(Session.BackpackSlot(pickaxe.BackpackId));

            Session.Tap<BackpackWindow>("_sellButton");
            // Declining the confirmation keeps the pickaxe; the sale only goes through on yes.
            Session.Tap<ConfirmWindow>("_noButton");
            Assert.AreEqual(1, Session.Count(ItemId.CopperPickaxe));

            Session.Tap<BackpackWindow>("_sellButton");
            Session.Tap<ConfirmWindow>("_yesButton");

            Assert.AreEqual(0, Session.Count(ItemId.CopperPickaxe));
            Assert.AreEqual(coins + pickaxe.SellPrice, Session.Count(ItemId.GoldenCoin));
            // With the slot emptied by the sale, the sell button must be inactive.
            Assert.IsFalse(Session.Active<BackpackWindow>("_sellButton"));
        }
    }

    public class QuestTests : WorldFixture
    {
        public QuestTests() : base(guide: true)
        {
        }

        [TearDown]
        public void CloseJournal()
        {
            // Closes the journal with its back button when a test leaves it open; the kill-quest
            // test also calls this directly.
            QuestWindow window = Object.FindObjectOfType<QuestWindow>();
            if (window != null && window.IsOpen)
            {
                Session.Tap(window, "_backButton");
            }
        }

        [Test]
        public void GuideQuestCompletesOnTheTenthOrePickedUpSurvivesReentryAndPaysItsReward()
        {
            QuestJournal journal = Player.QuestJournal;
            // A new journal holds quests with ids 0, 1 and 2, and quest 0 is the silver ore one.
            CollectionAssert.AreEqual(new[] { 0, 1, 2 }, journal.Quests.Select(q => q.Id), "the Guide's quests in a new journal");
            IQuest silverOre = journal.Quests[0];
            var completed = new System.Collections.Generic.List<IQuest>();
            // Records QuestCompleted events so the test can check the event fired for the finished
            // quest.
            journal.QuestCompleted += completed.Add;

            Session.PickUp(ItemId.SilverOre, 9);
            Assert.AreEqual(9, silverOre.CurrentProgress);
            Assert.IsFalse(silverOre.Completed);
            // Progress follows the picked-up ore: 9 leave it open, the tenth completes it.
            Session.PickUp(ItemId.SilverOre, 1);
            Assert.IsTrue(silverOre.Completed);
            CollectionAssert.Contains(completed, silverOre);

            Session.ExitToMenu();
            Session.ReenterWorld();
            // Read again after re-entry, so the assertions check the journal as loaded from the
            // save.
            journal = Player.QuestJournal;
            CollectionAssert.AreEqual(new[] { 0, 1, 2 }, journal.Quests.Select(q => q.Id), "the journal after re-entering");
            Assert.IsTrue(journal.Quests[0].Completed);
            Assert.AreEqual(10, journal.Quests[1].TotalProgress);

            Session.Tap<PlayerHud>("_questJournalButton");
            // The banner is found by quest id 0. Taking its reward gives one silver pickaxe and
            // removes the quest, leaving ids 1 and 2.
            QuestBannerView banner = Object.FindObjectsOfType<QuestBannerView>().Single(b => b.Quest?.Id == 0);
            Assert.AreEqual("Collect 10 Silver Ore", GameSession.Label(banner, "_headerText"));
            Session.Tap(banner, "_rewardButton");
            Assert.AreEqual(1, Session.Count(ItemId.SilverPickaxe));
            CollectionAssert.AreEqual(new[] { 1, 2 }, journal.Quests.Select(q => q.Id));
        }

        [Test]
        public void ReplacedQuestBecomesAKillQuestThatCountsThePlayersKillsAndPaysCoins()
        {
            QuestJournal journal = Player.QuestJournal;
            Session.Tap<PlayerHud>("_questJournalButton");
            QuestBannerView banner = Object.FindObjectsOfType<QuestBannerView>().First(b => b.Quest is CollectQuest);
            Session.Tap(banner, "_replaceButton");
            // After replacing the first collect quest, the journal holds exactly one KillQuest,
            // whose single reward item is golden coins.
            KillQuest quest = journal.Quests.OfType<KillQuest>().Single();
            Item reward = quest.Reward.Single();
            Assert.AreEqual(ItemId.GoldenCoin, reward.ItemId);
            Button replace = Object.FindObjectsOfType<QuestBannerView>().First(b => b.Quest is CollectQuest)
                .GetComponentsInChildren<Button>(true).Single(b => b.name == "_replaceButton");
            // After one replacement, the remaining collect quest's replace button is hidden.
            Assert.IsFalse(replace.gameObject.activeSelf, "a second replacement within four hours");

            for (int kill = 0; kill < quest.TotalProgress; kill++)
            {
                // One kill per unit of TotalProgress. Each required creature is spawned beside the
                // player and takes ten times its maximum health as player damage, so the kill is
                // credited to the quest.
                Assert.IsFalse(quest.Completed);
                LivingCreature creature = Session.SpawnBeside(quest.NecessaryEntity.Key, 3);
                creature.ReceiveDamage(Player, Vector2.left, DamageType.Player, creature.StatsController.MaxHealth * 10, 0f);
            }

            Assert.IsTrue(quest.Completed);
            // Coins are read before collecting. The reward passes through a
            // FinishingRewardedVideoWindow, whose collect button must add reward.StackCount coins
            // and drop the quest from the journal.
            int coins = Session.Count(ItemId.GoldenCoin);
            CloseJournal();
            Session.Tap<PlayerHud>("_questJournalButton");
            banner = Object.FindObjectsOfType<QuestBannerView>().Single(b => b.Quest == quest);
            Session.Tap(banner, "_rewardButton");
            var rewardWindow = GameSession.Find<FinishingRewardedVideoWindow>();
            Session.Tap(rewardWindow, "_collectButton");
            Assert.AreEqual(coins + reward.StackCount, Session.Count(ItemId.GoldenCoin));
            CollectionAssert.DoesNotContain(journal.Quests, quest);
            // Waits for the reward window to close on its own after collecting.
            Session.StepUntil(() => !rewardWindow.IsOpen, "reward window closed after the coins flew");
        }
    }

    public class AchievementTests : BuildFixture
    {
        /// <summary>
        /// Achievement id used both to sign in and to match the reported step calls.
        /// </summary>
        private const string Excavator = "ACHIEVEMENT_ID_EXCAVATOR";

        [OneTimeTearDown]
        public void SignOut()
        {
            // Ends the sign-in made in BeforeStart.
            Social.SignOut();
        }

        [Test]
        public void DiggingBlocksAdvancesTheDigAchievementReportedToThePlatform()
        {
            Vector2i feet = Session.GoToFlatGround(5);
            Session.Dig(feet + new Vector2i(1, -1));
            Session.Dig(feet + new Vector2i(2, -1));

            // After two digs, a steps value of 2 must be reported, and after the third a value of
            // 3, so the running total is sent each time, not the increment.
            Session.StepUntil(() => PlayGamesPlatform.Instance.SetStepsCalls.Contains((Excavator, 2)), "the dig progress reported");
            Session.Dig(feet + new Vector2i(3, -1));

            Session.StepUntil(() => PlayGamesPlatform.Instance.SetStepsCalls.Contains((Excavator, 3)), "the whole dig progress reported again");
        }

        protected override void BeforeStart()
        {
            // Signs in ahead of the fixture's start, using the achievement id the test later looks
            // for.
            Social.SignIn(Excavator);
        }
    }
}
