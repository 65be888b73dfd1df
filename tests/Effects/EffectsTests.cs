/*
 * Play tests for effects on the player in a shared world: healing potion and mushroom under potion
 * sickness, crystal heart max-health increases, effects kept across a save and reload, burning
 * beside hellstone, and obsidian skin in lava. Each test starts with an emptied backpack and reset
 * effects because the world carries over between tests. Items are given into hotbar slots and the
 * tests expect selecting a slot to use its item. Results are read from the player's stats and
 * effect manager and from the HUD timer labels and slot marks.
 */
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.Entities;

namespace Terraria.Tests.Effects
{
    public class EffectsTests : WorldFixture
    {
        private PlayerStatsController Stats => Player.PlayerStatsController;

        [SetUp]
        public void Clear()
        {
            // Reset before every test, since the fixture's world and player persist between tests.
            Session.EmptyBackpack();
            Session.ClearEffects();
        }

        [Test]
        public void HealingPotionHealsAndItsSicknessRefusesMushroomUntilItEnds()
        {
            // The third argument matches the slot selected later; 40 damage first gives the potion
            // something to heal.
            Session.Give(ItemId.LesserHealingPotion, 50, 4);
            Session.Give(ItemId.Mushroom, 50, 5);
            Session.Hurt(40);

            Session.SelectHotbarSlot(4);

            // One potion must heal fully, start sickness shown as 1:00 with an icon, and cross
            // both the potion and the mushroom slot.
            Assert.AreEqual(Stats.MaxHealth, Stats.Health);
            Assert.AreEqual(49, Session.Count(ItemId.LesserHealingPotion));
            Assert.IsTrue(Player.EffectManager.HasEffect(BuffId.PotionSickness));
            Assert.AreEqual(new[] { "1:00" }, Session.ShownEffectTimes());
            Assert.IsNotNull(GameSession.Find<EffectViewer>().GetComponentsInChildren<Image>().Single(i => i.name == "_icon").sprite);
            Assert.IsTrue(Session.SlotCrossed(4) && Session.SlotCrossed(5));

            Session.Hurt(40);
            float hurt = Stats.Health;
            // While sick, the mushroom is refused: none is used and health stays within 1 of its
            // hurt value.
            Session.SelectHotbarSlot(5);
            Assert.AreEqual(50, Session.Count(ItemId.Mushroom));
            Assert.AreEqual(hurt, Stats.Health, 1);

            // Up to 4000 frames for the sickness to run out, then one more frame before the HUD is
            // read.
            Session.StepUntil(() => !Player.EffectManager.HasEffect(BuffId.PotionSickness), "sickness over", 4000);
            Session.Step();
            Assert.IsEmpty(Session.ShownEffectTimes());
            Assert.IsFalse(Session.SlotCrossed(4) || Session.SlotCrossed(5));
            Session.Hurt(40);
            hurt = Stats.Health;
            Session.SelectHotbarSlot(5);
            Assert.AreEqual(49, Session.Count(ItemId.Mushroom));
            // After sickness ends, one mushroom is eaten and heals about 15, within 1.
            Assert.AreEqual(hurt + 15, Stats.Health, 1);
        }

        [Test]
        public void CrystalHeartRaisesMaxHealthByThirtyOnceUpToTheCap()
        {
            float startMax = Stats.MaxHealth;
            Session.Give(ItemId.CrystalHeart, 10, 3);

            Session.SelectHotbarSlot(3);

            // The first heart adds 30 to max health and leaves health at the new max.
            Assert.AreEqual(startMax + 30, Stats.MaxHealth);
            Assert.AreEqual(Stats.MaxHealth, Stats.Health);
            Assert.AreEqual(9, Session.Count(ItemId.CrystalHeart));
            // Leaving and reentering checks that the raised max was saved.
            Session.ExitToMenu();
            Session.ReenterWorld();
            Assert.AreEqual(startMax + 30, Stats.MaxHealth);

            // Hearts are used until the cap, at most nine more, with five frames between uses.
            for (int i = 0; i < 9 && Stats.MaxHealth < Constants.MaxPlayerHealth; i++)
            {
                Session.SelectHotbarSlot(3);
                Session.Step(5);
            }

            // At the cap and full health, using a heart changes nothing. After 40 damage one is
            // used and health ends 10 below the cap, so it restored 30.
            int left = Session.Count(ItemId.CrystalHeart);
            Session.SelectHotbarSlot(3);
            Assert.AreEqual(Constants.MaxPlayerHealth, Stats.MaxHealth);
            Assert.AreEqual(left, Session.Count(ItemId.CrystalHeart));
            Session.Hurt(40);
            Session.SelectHotbarSlot(3);
            Assert.AreEqual(Constants.MaxPlayerHealth, Stats.MaxHealth);
            Assert.AreEqual(Constants.MaxPlayerHealth - 10, Stats.Health, 1);
            Assert.AreEqual(left - 1, Session.Count(ItemId.CrystalHeart));
        }

        [Test]
        public void ActiveEffectIsSavedWithThePlayerAndTicksOnAfterReentering()
        {
            Session.Give(ItemId.LesserHealingPotion, 50, 4);
            Session.Give(ItemId.Mushroom, 50, 5);
            Session.SelectHotbarSlot(4);
            Session.Step(60);
            int left = Sickness().Duration;
            // After 60 frames the remaining duration must have dropped below 1200.
            Assert.Less(left, 1200);

            Session.ExitToMenu();
            Session.ReenterWorld();

            int loaded = Sickness().Duration;
            // The loaded duration must be at least 1 and no more than before leaving, so it was
            // saved, not restarted.
            Assert.That(loaded, Is.InRange(1, left));
            Assert.AreEqual(1, Session.ShownEffectTimes().Length);
            // The reloaded sickness still crosses both slots, refuses the mushroom and keeps
            // counting down.
            Assert.IsTrue(Session.SlotCrossed(4) && Session.SlotCrossed(5));
            Session.SelectHotbarSlot(5);
            Assert.AreEqual(50, Session.Count(ItemId.Mushroom));
            Session.Step(30);
            Assert.Less(Sickness().Duration, loaded);
        }

        [Test]
        public void HellstoneBurnsThePlayerBesideItUntilHeWalksAway()
        {
            Session.Give(ItemId.Hellstone, 1, 3);
            Session.SelectHotbarSlot(3);
            // Build places the hellstone three columns left and returns whether it was placed.
            Assert.IsTrue(Player.PlayerController.Build(Player.CurrentPosWorld + new Vector2i(-3, 0), MoveDirection.Left));

            // Walking left until burning starts; its single viewer shows an empty time label,
            // meaning no countdown.
            Session.PushMovementJoystick(Vector2.left, () => Player.EffectManager.HasEffect(BuffId.Burning));
            Assert.AreEqual(new[] { string.Empty }, Session.ShownEffectTimes());
            float health = Stats.Health;
            Session.Step(60);
            Assert.Less(Stats.Health, health);

            // Walking right until burning ends; one more frame removes its viewer.
            Session.PushMovementJoystick(Vector2.right, () => !Player.EffectManager.HasEffect(BuffId.Burning));
            Session.Step();
            Assert.IsEmpty(Session.ShownEffectTimes());
        }

        private Consumable Sickness()
        {
            // Single fails unless exactly one active effect is potion sickness.
            return Player.EffectManager.Effects.Single(e => e.Properties.BuffId == BuffId.PotionSickness);
        }
    }

    public class ObsidianSkinTests : WorldFixture
    {
        [Test]
        public void ObsidianSkinEndsOnFireAndKeepsHealthFullInLava()
        {
            PlayerStatsController stats = Player.PlayerStatsController;
            IEffectManager effects = Player.EffectManager;
            Session.Give(ItemId.ObsidianSkinPotion, 50, 4);
            Session.Give(ItemId.LesserHealingPotion, 50, 5);
            Session.Hold(ItemId.LavaBucket);
            // The lava bucket places lava ten columns right and one up.
            Assert.IsTrue(Player.PlayerController.Build(Player.CurrentPosWorld + new Vector2i(10, 1), MoveDirection.Right));

            // Walking right until OnFire starts; by then the lava must have cost health.
            Session.PushMovementJoystick(Vector2.right, () => effects.HasEffect(BuffId.OnFire));
            Assert.Less(stats.Health, stats.MaxHealth);

            // The potion ends OnFire. A second use is refused while its effect lasts, keeping the
            // count at 49, and the healing potion then restores full health.
            Session.SelectHotbarSlot(4);
            Assert.IsFalse(effects.HasEffect(BuffId.OnFire));
            Assert.AreEqual(49, Session.Count(ItemId.ObsidianSkinPotion));
            Session.SelectHotbarSlot(4);
            Assert.AreEqual(49, Session.Count(ItemId.ObsidianSkinPotion));
            Session.SelectHotbarSlot(5);
            Assert.AreEqual(stats.MaxHealth, stats.Health);

            // Ninety frames in lava must cost no health and start neither fire effect.
            Session.Step(90);
            Assert.IsTrue(Player.LivingCreatureController.SurroundingController.IsInLava);
            Assert.AreEqual(stats.MaxHealth, stats.Health);
            Assert.IsFalse(effects.HasEffect(BuffId.OnFire) || effects.HasEffect(BuffId.Burning));
        }
    }
}
