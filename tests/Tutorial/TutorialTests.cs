using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.ServiceLocator;

namespace Terraria.Tests.Tutorial
{
    public class TutorialTests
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
        public void EachStepAdvancesOnItsActionUntilTheTutorialIsFinished()
        {
            _session.EnterTutorial();
            _session.Expect(UIText.Tutorial0);
            _session.TapDescription();
            _session.Expect(UIText.Tutorial1);
            _session.PushUntil(Vector2.right, UIText.Tutorial2);
            _session.PushUntil(Vector2.up, UIText.Tutorial36);
            _session.PushUntil(Vector2.right, UIText.Tutorial3);
            _session.PushUntil(Vector2.right, UIText.Tutorial4);
            _session.PushUntil(new Vector2(-1, 1), UIText.Tutorial5);
            Assert.IsTrue(_session.Tutorial.Hand.gameObject.activeSelf, "no hand showing where to tap");
            _session.PushMovementJoystick(new Vector2(-1, 1), () => _session.Player.CurrentPosWorld.x < 2133);
            _session.HoldScreen(new Vector2(Screen.width * 0.5f, Screen.height * 0.8f), 30);
            _session.Expect(UIText.Tutorial6);
            _session.MoveDigJoystick(Vector2.up, 5);
            _session.Expect(UIText.Tutorial7);
            _session.TakeInHand(ItemId.WoodenSword);
            _session.Expect(UIText.Tutorial8);
            _session.FightWhile(GameSession.Creatures.Single(c => c.EntityId == EntityId.SlimeForest), UIText.Tutorial8);
            _session.WalkOverDrops();
            _session.Expect(UIText.Tutorial10);
            _session.TakeInHand(ItemId.CopperPickaxe);
            _session.Expect(UIText.Tutorial11);
            Assert.IsTrue(_session.Tutorial.Arrow.gameObject.activeSelf, "no arrow at the tree");

            _session.WalkToColumn(2146);
            _session.HoldTile(new Vector2i(2148, 958), UIText.Tutorial12);
            _session.WalkToColumn(2137);
            _session.HoldTile(new Vector2i(2138, 951), UIText.Tutorial13);
            _session.OpenInventory();
            _session.Expect(UIText.Tutorial14);
            _session.TapToggle(_session.Inventory, "_craftToggle");
            _session.Craft(ItemId.WoodenPlatform);
            _session.Expect(UIText.CloseRecipeWindow);
            _session.CloseRecipe();
            _session.Expect(UIText.Tutorial15);
            _session.CloseInventory();
            _session.Expect(UIText.Tutorial13);
            _session.OpenInventory();
            _session.MoveToHotbar(ItemId.WoodenPlatform, 2);
            _session.Expect(UIText.Tutorial15);
            _session.CloseInventory();
            _session.Expect(UIText.Tutorial17);
            _session.TakeInHand(ItemId.WoodenPlatform);
            _session.Expect(UIText.Tutorial18);
            _session.HoldTile(new Vector2i(2139, 952), () => _session.Player.Backpack.GetItemCount(ItemId.WoodenPlatform) == 1);
            _session.HoldTile(new Vector2i(2140, 952), UIText.Tutorial13);

            _session.OpenInventory();
            _session.TapToggle(_session.Inventory, "_craftToggle");
            _session.Craft(ItemId.Workbench);
            _session.CloseRecipe();
            _session.CloseInventory();
            _session.Expect(UIText.Tutorial21);
            _session.HoldTile(new Vector2i(2137, 952), UIText.Tutorial13);
            _session.OpenInventory();
            _session.TapToggle(_session.Inventory, "_craftToggle");
            _session.Craft(ItemId.Torch);
            _session.CloseRecipe();
            _session.Craft(ItemId.Furnace);
            _session.CloseRecipe();
            _session.Expect(UIText.Tutorial25);
            _session.TapToggle(GameSession.Find<CraftWindow>(), "_armorToggle");
            _session.Craft(ItemId.WoodenChestplate);
            _session.CloseRecipe();
            _session.Expect(UIText.Tutorial27);
            _session.TapToggle(_session.Inventory, "_backpackToggle");
            _session.TapSlot(_session.Shown<BackpackViewer>(ItemId.WoodenChestplate));
            _session.Tap<BackpackWindow>("_equipButton");
            _session.Expect(UIText.Tutorial29);
            _session.TapToggle(_session.Inventory, "_equipmentToggle");
            _session.Expect(UIText.Tutorial15);
            _session.CloseInventory();
            _session.Expect(UIText.Tutorial10);
            _session.TakeInHand(ItemId.CopperPickaxe);
            _session.Expect(UIText.Tutorial30);

            _session.PushMovementJoystick(new Vector2(1, 1), () => _session.Player.CurrentPosWorld.x > 2142);
            _session.PushMovementJoystick(Vector2.right, () => _session.Player.CurrentPosWorld.x >= 2181);
            _session.HoldTile(new Vector2i(2182, 956), () => _session.Player.Backpack.GetItemCount(ItemId.Dirt) > 0);
            _session.HoldTile(new Vector2i(2182, 955), () => _session.Player.Backpack.GetItemCount(ItemId.Dirt) > 1);
            _session.HoldTile(new Vector2i(2182, 954), UIText.Tutorial31);
            _session.TakeInHand(ItemId.Furnace);
            _session.Expect(UIText.Tutorial32);
            _session.PushMovementJoystick(Vector2.left, () => _session.Player.CurrentPosWorld.x <= 2170);
            _session.HoldTile(new Vector2i(2166, 957), UIText.Tutorial33);
            _session.PushUntil(Vector2.left, UIText.Tutorial13);
            _session.OpenInventory();
            _session.TapToggle(_session.Inventory, "_craftToggle");
            _session.Craft(ItemId.CopperBar);
            _session.Tap<CraftWindow>("_craftButton");
            _session.CloseRecipe();
            _session.CloseInventory();
            _session.Expect(UIText.Tutorial35);
            _session.TapDescription();

            Assert.IsFalse(Main.Instance.World.WorldData.IsTutorial);
            Assert.IsTrue(_session.Player.TutorialController == null, "the tutorial overlay is still up");
            CollectionAssert.IsEmpty(_session.Exceptions);
            Assert.IsFalse(_session.SavedWorld().IsTutorial);
        }

        [Test]
        public void SkipButtonEndsTheTutorialAndTheSavedWorldIsNoLongerATutorial()
        {
            _session.FirstPlay();
            _session.Expect(UIText.Tutorial0);

            _session.Tap(_session.Player.PlayerHud, "_skipTutorialButton");

            Assert.IsFalse(Main.Instance.World.WorldData.IsTutorial);
            Assert.IsTrue(_session.Player.TutorialController == null, "the tutorial overlay is still up");
            Assert.IsFalse(_session.Active<PlayerHud>("_skipTutorialButton"));
            Assert.AreEqual(1, _session.Count(ItemId.CopperPickaxe));
            Assert.AreEqual(1, _session.Count(ItemId.WoodenSword));
            _session.StepUntil(() => GameSession.Creatures.Any(c => c.EntityId != EntityId.Guide && c.EntityId != EntityId.PotionSeller), "creatures spawning after the tutorial");
            CollectionAssert.IsEmpty(_session.Exceptions);
            Assert.IsFalse(_session.SavedWorld().IsTutorial);
        }

        [Test]
        public void LeavingTheTutorialAreaWarnsThenSkipsIt()
        {
            _session.EnterTutorial();

            _session.PushUntil(Vector2.left, UIText.LeavingZone, 2400);
            _session.PushUntil(Vector2.right, UIText.Tutorial0);
            Assert.IsTrue(Main.Instance.World.WorldData.IsTutorial);
            _session.PushMovementJoystick(Vector2.left, () => !Main.Instance.World.WorldData.IsTutorial, 2400);

            Assert.IsTrue(_session.Player.TutorialController == null, "the tutorial overlay is still up");
            Assert.IsFalse(_session.Active<PlayerHud>("_skipTutorialButton"));
        }
    }
}
