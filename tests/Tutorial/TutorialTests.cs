/*
 * Plays the tutorial from the menu with simulated touches and checks every step text in order,
 * then checks the skip button and the leave-area warning. Each action is followed by Expect or a
 * waiting helper, so a failure points at the step that did not advance. Positions are fixed world
 * coordinates rather than ones derived from the player. A finished or skipped tutorial must clear
 * IsTutorial both in the live world and in the saved copy.
 */
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.ServiceLocator;

namespace Terraria.Tests.Tutorial
{
    public class TutorialTests : MenuFixture
    {
        [Test]
        public void EachStepAdvancesOnItsActionUntilTheTutorialIsFinished()
        {
            Session.EnterTutorial();
            Session.Expect(UIText.Tutorial0);
            Session.TapDescription();
            Session.Expect(UIText.Tutorial1);
            Session.PushUntil(Vector2.right, UIText.Tutorial2);
            Session.PushUntil(Vector2.up, UIText.Tutorial36);
            Session.PushUntil(Vector2.right, UIText.Tutorial3);
            Session.PushUntil(Vector2.right, UIText.Tutorial4);
            Session.PushUntil(new Vector2(-1, 1), UIText.Tutorial5);
            // The hand hint must already show when step 5 appears. The player then moves up-left
            // until left of column 2133 before the screen is held.
            Assert.IsTrue(Session.Tutorial.Hand.gameObject.activeSelf, "no hand showing where to tap");
            Session.PushMovementJoystick(new Vector2(-1, 1), () => Player.CurrentPosWorld.x < 2133);
            Session.HoldScreen(new Vector2(Screen.width * 0.5f, Screen.height * 0.8f), 30);
            Session.Expect(UIText.Tutorial6);
            Session.MoveDigJoystick(Vector2.up, 5);
            Session.Expect(UIText.Tutorial7);
            Session.TakeInHand(ItemId.WoodenSword);
            Session.Expect(UIText.Tutorial8);
            // Exactly one forest slime must exist, since Single throws otherwise. The fight runs
            // while step 8 is shown.
            Session.FightWhile(GameSession.Creatures.Single(c => c.EntityId == EntityId.SlimeForest), UIText.Tutorial8);
            Session.WalkOverDrops();
            Session.Expect(UIText.Tutorial10);
            Session.TakeInHand(ItemId.CopperPickaxe);
            Session.Expect(UIText.Tutorial11);
            Assert.IsTrue(Session.Tutorial.Arrow.gameObject.activeSelf, "no arrow at the tree");

            Session.TeleportTo(new Vector2i(2146, 957));
            // HoldTile with a UIText keeps acting on the tile until that step's text appears, so
            // each hold proves the action was accepted.
            Session.HoldTile(new Vector2i(2148, 958), UIText.Tutorial12);
            Session.WalkToColumn(2137);
            Session.HoldTile(new Vector2i(2138, 951), UIText.Tutorial13);
            Session.OpenInventory();
            Session.Expect(UIText.Tutorial14);
            Session.TapToggle(Session.Inventory, "_craftToggle");
            Session.Craft(ItemId.WoodenPlatform);
            // Closing the inventory before the platform is in the hotbar sends the tutorial back
            // to step 13. Moving it to slot 2 and closing again reaches step 17.
            Session.Expect(UIText.CloseRecipeWindow);
            Session.CloseRecipe();
            Session.Expect(UIText.Tutorial15);
            Session.CloseInventory();
            Session.Expect(UIText.Tutorial13);
            Session.OpenInventory();
            Session.MoveToHotbar(ItemId.WoodenPlatform, 2);
            Session.Expect(UIText.Tutorial15);
            Session.CloseInventory();
            Session.Expect(UIText.Tutorial17);
            Session.TakeInHand(ItemId.WoodenPlatform);
            Session.Expect(UIText.Tutorial18);
            // Platforms are placed by holding a tile until one remains. The last one, placed on
            // the next tile, must advance the tutorial to step 13.
            Session.HoldTile(new Vector2i(2139, 952), () => Session.Count(ItemId.WoodenPlatform) == 1);
            Session.HoldTile(new Vector2i(2140, 952), UIText.Tutorial13);

            Session.OpenCraft();
            Session.Craft(ItemId.Workbench);
            Session.CloseRecipe();
            Session.CloseInventory();
            Session.Expect(UIText.Tutorial21);
            Session.HoldTile(new Vector2i(2137, 952), UIText.Tutorial13);
            Session.OpenCraft();
            Session.Craft(ItemId.Torch);
            Session.CloseRecipe();
            // The furnace is crafted straight after the torch with the craft window still open.
            Session.Craft(ItemId.Furnace);
            Session.CloseRecipe();
            Session.Expect(UIText.Tutorial25);
            Session.TapToggle(GameSession.Find<CraftWindow>(), "_armorToggle");
            Session.Craft(ItemId.WoodenChestplate);
            Session.CloseRecipe();
            Session.Expect(UIText.Tutorial27);
            Session.TapToggle(Session.Inventory, "_backpackToggle");
            Session.Equip(ItemId.WoodenChestplate);
            Session.Expect(UIText.Tutorial29);
            Session.TapToggle(Session.Inventory, "_equipmentToggle");
            Session.Expect(UIText.Tutorial15);
            Session.CloseInventory();
            Session.Expect(UIText.Tutorial10);
            Session.TakeInHand(ItemId.CopperPickaxe);
            Session.Expect(UIText.Tutorial30);

            // Two joystick pushes bring the player to column 2181. The tiles at rows 956, 955 and
            // 954 of column 2182 are then dug in that order, the first two counted by the dirt in
            // the backpack.
            Session.PushMovementJoystick(new Vector2(1, 1), () => Player.CurrentPosWorld.x > 2142);
            Session.PushMovementJoystick(Vector2.right, () => Player.CurrentPosWorld.x >= 2181);
            Session.HoldTile(new Vector2i(2182, 956), () => Session.Count(ItemId.Dirt) > 0);
            Session.HoldTile(new Vector2i(2182, 955), () => Session.Count(ItemId.Dirt) > 1);
            Session.HoldTile(new Vector2i(2182, 954), UIText.Tutorial31);
            Session.TakeInHand(ItemId.Furnace);
            Session.Expect(UIText.Tutorial32);
            Session.PushMovementJoystick(Vector2.left, () => Player.CurrentPosWorld.x <= 2170);
            Session.HoldTile(new Vector2i(2166, 957), UIText.Tutorial33);
            Session.PushUntil(Vector2.left, UIText.Tutorial13);
            Session.OpenCraft();
            Session.Craft(ItemId.CopperBar);
            // After the copper bar recipe is chosen, the craft button is tapped once more before
            // closing.
            Session.Tap<CraftWindow>("_craftButton");
            Session.CloseRecipe();
            Session.CloseInventory();
            Session.Expect(UIText.Tutorial35);
            Session.TapDescription();

            // Finishing must turn off IsTutorial, remove the tutorial controller and persist the
            // change, which SavedWorld checks after leaving to the menu.
            Assert.IsFalse(Main.Instance.World.WorldData.IsTutorial);
            // Compared with == so that a destroyed Unity object also counts as gone.
            Assert.IsTrue(Player.TutorialController == null, "the tutorial overlay is still up");
            Assert.IsFalse(Session.SavedWorld().IsTutorial);
        }

        [Test]
        public void SkipButtonEndsTheTutorialAndTheSavedWorldIsNoLongerATutorial()
        {
            Session.FirstPlay();
            Session.Expect(UIText.Tutorial0);

            // FirstPlay also lands in the tutorial, and the skip button must end it at once.
            Session.Tap(Player.PlayerHud, "_skipTutorialButton");

            Assert.IsFalse(Main.Instance.World.WorldData.IsTutorial);
            Assert.IsTrue(Player.TutorialController == null, "the tutorial overlay is still up");
            Assert.IsFalse(Session.Active<PlayerHud>("_skipTutorialButton"));
            // Skipping still leaves the player with exactly one pickaxe and one sword.
            Assert.AreEqual(1, Session.Count(ItemId.CopperPickaxe));
            Assert.AreEqual(1, Session.Count(ItemId.WoodenSword));
            // Creatures other than the Guide and the PotionSeller must start appearing once the
            // tutorial is over.
            Session.StepUntil(() => GameSession.Creatures.Any(c => c.EntityId != EntityId.Guide && c.EntityId != EntityId.PotionSeller), "creatures spawning after the tutorial");
            Assert.IsFalse(Session.SavedWorld().IsTutorial);
        }

        [Test]
        public void LeavingTheTutorialAreaWarnsThenSkipsIt()
        {
            Session.EnterTutorial();

            // Walking left for up to 2400 frames must raise the leaving-zone warning. Returning
            // right restores step 0 while the world is still a tutorial, and walking left again
            // must end it.
            Session.PushUntil(Vector2.left, UIText.LeavingZone, 2400);
            Session.PushUntil(Vector2.right, UIText.Tutorial0);
            Assert.IsTrue(Main.Instance.World.WorldData.IsTutorial);
            Session.PushMovementJoystick(Vector2.left, () => !Main.Instance.World.WorldData.IsTutorial, 2400);

            Assert.IsTrue(Player.TutorialController == null, "the tutorial overlay is still up");
            Assert.IsFalse(Session.Active<PlayerHud>("_skipTutorialButton"));
        }
    }
}
