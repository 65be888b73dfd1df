using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using Utilities;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using Constants = Terraria.Constants;

namespace Terraria.Tests.Effects
{
    public class EffectsTests
    {
        private GameSession _session;

        private PlayerStatsController Stats => _session.Player.PlayerStatsController;

        [OneTimeSetUp]
        public void EnterWorld()
        {
            _session = GameSession.StartMenu();
            _session.EnterNewWorld();
            _session.StepUntil(() => _session.Count(ItemId.WoodenSword) == 1, "starting kit added");
        }

        [OneTimeTearDown]
        public void Leave()
        {
            _session.Dispose();
        }

        [SetUp]
        public void Clear()
        {
            _session.EmptyBackpack();
            _session.ClearEffects();
        }

        [TearDown]
        public void NoExceptions()
        {
            string[] exceptions = _session.Exceptions.ToArray();
            _session.Exceptions.Clear();
            Assert.IsEmpty(exceptions);
        }

        [Test]
        public void HealingPotionHealsAndItsSicknessRefusesMushroomUntilItEnds()
        {
            _session.Give(ItemId.LesserHealingPotion, 50, 4);
            _session.Give(ItemId.Mushroom, 50, 5);
            _session.Hurt(40);

            _session.SelectHotbarSlot(4);

            Assert.AreEqual(Stats.MaxHealth, Stats.Health);
            Assert.AreEqual(49, _session.Count(ItemId.LesserHealingPotion));
            Assert.IsTrue(_session.Player.EffectManager.HasEffect(BuffId.PotionSickness));
            Assert.AreEqual(new[] { "1:00" }, _session.ShownEffectTimes());
            Assert.IsTrue(_session.SlotCrossed(4) && _session.SlotCrossed(5));

            _session.Hurt(40);
            float hurt = Stats.Health;
            _session.SelectHotbarSlot(5);
            Assert.AreEqual(50, _session.Count(ItemId.Mushroom));
            Assert.AreEqual(hurt, Stats.Health, 1);

            _session.StepUntil(() => !_session.Player.EffectManager.HasEffect(BuffId.PotionSickness), "sickness over", 4000);
            _session.Step();
            Assert.IsEmpty(_session.ShownEffectTimes());
            Assert.IsFalse(_session.SlotCrossed(4) || _session.SlotCrossed(5));
            _session.Hurt(40);
            hurt = Stats.Health;
            _session.SelectHotbarSlot(5);
            Assert.AreEqual(49, _session.Count(ItemId.Mushroom));
            Assert.AreEqual(hurt + 15, Stats.Health, 1);
        }

        [Test]
        public void CrystalHeartRaisesMaxHealthByThirtyOnceUpToTheCap()
        {
            float startMax = Stats.MaxHealth;
            _session.Give(ItemId.CrystalHeart, 10, 3);

            _session.SelectHotbarSlot(3);

            Assert.AreEqual(startMax + 30, Stats.MaxHealth);
            Assert.AreEqual(Stats.MaxHealth, Stats.Health);
            Assert.AreEqual(9, _session.Count(ItemId.CrystalHeart));
            _session.ExitToMenu();
            _session.ReenterWorld();
            Assert.AreEqual(startMax + 30, Stats.MaxHealth);

            for (int i = 0; i < 9 && Stats.MaxHealth < Constants.MaxPlayerHealth; i++)
            {
                _session.SelectHotbarSlot(3);
                _session.Step(5);
            }

            int left = _session.Count(ItemId.CrystalHeart);
            _session.SelectHotbarSlot(3);
            Assert.AreEqual(Constants.MaxPlayerHealth, Stats.MaxHealth);
            Assert.AreEqual(left, _session.Count(ItemId.CrystalHeart));
            _session.Hurt(40);
            _session.SelectHotbarSlot(3);
            Assert.AreEqual(Constants.MaxPlayerHealth, Stats.MaxHealth);
            Assert.AreEqual(Constants.MaxPlayerHealth - 10, Stats.Health, 1);
            Assert.AreEqual(left - 1, _session.Count(ItemId.CrystalHeart));
        }

        [Test]
        public void ActiveEffectIsSavedWithThePlayerAndTicksOnAfterReentering()
        {
            _session.Give(ItemId.LesserHealingPotion, 50, 4);
            _session.Give(ItemId.Mushroom, 50, 5);
            _session.SelectHotbarSlot(4);
            _session.Step(60);
            int left = Sickness().Duration;
            Assert.Less(left, 1200);

            _session.ExitToMenu();
            _session.ReenterWorld();

            int loaded = Sickness().Duration;
            Assert.That(loaded, Is.InRange(1, left));
            Assert.AreEqual(1, _session.ShownEffectTimes().Length);
            Assert.IsTrue(_session.SlotCrossed(4) && _session.SlotCrossed(5));
            _session.SelectHotbarSlot(5);
            Assert.AreEqual(50, _session.Count(ItemId.Mushroom));
            _session.Step(30);
            Assert.Less(Sickness().Duration, loaded);
        }

        [Test]
        public void HellstoneBurnsThePlayerBesideItUntilHeWalksAway()
        {
            _session.Give(ItemId.Hellstone, 1, 3);
            _session.SelectHotbarSlot(3);
            Assert.IsTrue(_session.Player.PlayerController.Build(_session.Player.CurrentPosWorld + new Vector2i(-3, 0), MoveDirection.Left));

            _session.WalkUntil(-1, () => _session.Player.EffectManager.HasEffect(BuffId.Burning), "burning beside the hellstone");
            Assert.AreEqual(new[] { string.Empty }, _session.ShownEffectTimes());
            float health = Stats.Health;
            _session.Step(60);
            Assert.Less(Stats.Health, health);

            _session.WalkUntil(1, () => !_session.Player.EffectManager.HasEffect(BuffId.Burning), "away from the hellstone");
            _session.Step();
            Assert.IsEmpty(_session.ShownEffectTimes());
        }

        private Consumable Sickness()
        {
            return _session.Player.EffectManager.Effects.Single(e => e.Properties.BuffId == BuffId.PotionSickness);
        }
    }

    public class ObsidianSkinTests
    {
        private GameSession _session;

        [OneTimeSetUp]
        public void EnterWorld()
        {
            _session = GameSession.StartMenu();
            _session.EnterNewWorld();
            _session.StepUntil(() => _session.Count(ItemId.WoodenSword) == 1, "starting kit added");
        }

        [OneTimeTearDown]
        public void Leave()
        {
            _session.Dispose();
        }

        [Test]
        public void ObsidianSkinEndsOnFireAndKeepsHealthFullInLava()
        {
            PlayerStatsController stats = _session.Player.PlayerStatsController;
            IEffectManager effects = _session.Player.EffectManager;
            _session.Give(ItemId.ObsidianSkinPotion, 50, 4);
            _session.Give(ItemId.LesserHealingPotion, 50, 5);
            _session.Hold(ItemId.LavaBucket);
            Assert.IsTrue(_session.Player.PlayerController.Build(_session.Player.CurrentPosWorld + new Vector2i(10, 1), MoveDirection.Right));

            _session.WalkUntil(1, () => effects.HasEffect(BuffId.OnFire), "set on fire by the lava");
            Assert.Less(stats.Health, stats.MaxHealth);

            _session.SelectHotbarSlot(4);
            Assert.IsFalse(effects.HasEffect(BuffId.OnFire));
            Assert.AreEqual(49, _session.Count(ItemId.ObsidianSkinPotion));
            _session.SelectHotbarSlot(4);
            Assert.AreEqual(49, _session.Count(ItemId.ObsidianSkinPotion));
            _session.SelectHotbarSlot(5);
            Assert.AreEqual(stats.MaxHealth, stats.Health);

            _session.Step(90);
            Assert.IsTrue(_session.Player.LivingCreatureController.SurroundingController.IsInLava);
            Assert.AreEqual(stats.MaxHealth, stats.Health);
            Assert.IsFalse(effects.HasEffect(BuffId.OnFire) || effects.HasEffect(BuffId.Burning));
            Assert.IsEmpty(_session.Exceptions);
        }
    }
}
