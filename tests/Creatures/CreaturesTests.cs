using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using Terraria.Client.GUI;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace Terraria.Tests.Creatures
{
    public class CreatureSpawnTests
    {
        private static readonly EntityId[] ForestSurfaceDay =
        {
            EntityId.SlimeForest, EntityId.Pig, EntityId.Cow, EntityId.Sheep, EntityId.Chicken, EntityId.Rabbit, EntityId.Butterfly,
            EntityId.Crow, EntityId.Duck, EntityId.Bug, EntityId.Worm, EntityId.Fox, EntityId.Raccoon
        };

        private static readonly EntityId[] ForestSurfaceNight =
        {
            EntityId.ZombieForest, EntityId.ZombieFemale, EntityId.ZombieGroom, EntityId.ZombieBride, EntityId.ZombieNurse, EntityId.ZombieTourist,
            EntityId.ZombiePincushion, EntityId.ZombieTwiggiy, EntityId.ZombieBald, EntityId.ZombieBlood, EntityId.BatForest, EntityId.Hound, EntityId.SlimeForest
        };

        [Test]
        public void CreaturesSpawnAroundThePlayerByTimeOfDay()
        {
            using (var session = GameSession.StartMenu())
            {
                session.EnterNewWorld();
                Assert.IsFalse(Main.Instance.DayNightManager.IsNight);
                List<EntityId> day = session.SpawnedWithin(9000);
                CollectionAssert.IsSubsetOf(day.Distinct(), ForestSurfaceDay);

                session.ReenterAt(14000);
                Assert.IsTrue(Main.Instance.DayNightManager.IsNight);
                List<EntityId> night = session.SpawnedWithin(9000);
                CollectionAssert.IsSubsetOf(night.Distinct(), ForestSurfaceNight);
                CollectionAssert.IsNotSubsetOf(night.Distinct(), ForestSurfaceDay);
                Assert.IsEmpty(session.Exceptions);
            }
        }
    }

    public class CreaturesTests
    {
        private GameSession _session;

        private IPlayerClient Player => _session.Player;

        [OneTimeSetUp]
        public void EnterWorld()
        {
            _session = GameSession.StartMenu();
            _session.EnterNewWorld();
            Main.Instance.SpawnManager.DisableTickSpawn = true;
            _session.StepUntil(() => Player.Backpack.GetItemCount(ItemId.WoodenSword) > 0, "start kit in the backpack");
            _session.RemoveCreatures();
        }

        [OneTimeTearDown]
        public void Leave()
        {
            _session.Dispose();
        }

        [TearDown]
        public void RemoveCreatures()
        {
            _session.RemoveCreatures();
        }

        [Test]
        public void SlimeSpawnedBesideThePlayerMoves()
        {
            LivingCreature slime = _session.SpawnBeside(EntityId.SlimeForest, 6);
            Vector2 start = slime.TrPosition;

            _session.StepUntil(() => Mathf.Abs(slime.TrPosition.x - start.x) > 1f, "the slime moved", 1500);
            Assert.IsEmpty(_session.Exceptions);
        }

        [Test]
        public void HostileClimbingAStepToThePlayerHurtsAndPushesHimBack()
        {
            _session.MakeStepDown(7, 8);
            float ground = Player.TrPosition.y;
            float health = Player.StatsController.Health;
            LivingCreature zombie = _session.SpawnBeside(EntityId.ZombieForest, 8);
            Vector2 before = Player.TrPosition;
            _session.StepUntil(() =>
            {
                before = Player.TrPosition;
                return Player.StatsController.Health < health;
            }, "the player hurt by the zombie");

            Assert.GreaterOrEqual(zombie.TrPosition.y, ground - 0.1f, "the zombie sank into the step");
            float away = Mathf.Sign(Player.Bounds.center.x - zombie.Bounds.center.x);
            _session.Step(10);
            Assert.Greater((Player.TrPosition.x - before.x) * away, 0.3f, "pushed back");
            Assert.IsEmpty(_session.Exceptions);
        }

        [Test]
        public void SwordKillsSlimeAndThePlayerPicksUpItsLoot()
        {
            _session.TakeInHand(ItemId.WoodenSword);
            int coins = Player.Backpack.GetItemCount(ItemId.GoldenCoin);
            LivingCreature slime = _session.SpawnBeside(EntityId.SlimeForest, 2);

            _session.HoldAttack(slime, () => !slime.StatsController.IsAlive);
            Assert.IsFalse(GameSession.Creatures.Contains(slime));
            _session.StepUntil(() => Player.Backpack.GetItemCount(ItemId.GoldenCoin) > coins, "the slime's coins picked up");
            Assert.IsEmpty(_session.Exceptions);
        }

        [Test]
        public void HundredSlimesKilledOnTheSurfaceSpawnMegaSlime()
        {
            _session.TakeInHand(ItemId.WoodenSword);
            List<EntityId> bosses = Main.Instance.World.WorldData.BossesInWorld;
            Player.PlayerData.KilledEntities[EntityId.SlimeForest] = 98;
            KillSlimeBeside();
            Assert.IsFalse(bosses.Contains(EntityId.MegaSlime), "a boss after 99 slimes");

            for (int i = 0; i < 10 && !bosses.Contains(EntityId.MegaSlime); i++)
            {
                KillSlimeBeside();
            }

            Assert.IsTrue(GameSession.Creatures.Any(c => c.EntityId == EntityId.MegaSlime && c.Behavior == EntityBehavior.Boss));
            Assert.IsEmpty(_session.Exceptions);
        }

        [Test]
        public void ArrowFromTheBowFliesAndDamagesWhatItHits()
        {
            Player.Backpack.AddItem(ItemSet.GetItemClone(ItemId.WoodenBow, 1), 1);
            Player.Backpack.AddItem(ItemSet.GetItemClone(ItemId.WoodenArrow, 5), 5);
            _session.TakeInHand(ItemId.WoodenBow);
            LivingCreature zombie = _session.SpawnBeside(EntityId.ZombieForest, 8);
            float health = zombie.StatsController.Health;
            _session.Step(30);

            Player.PlayerController.OnClicked(zombie.Bounds.max);
            Assert.AreEqual(4, Player.Backpack.GetItemCount(ItemId.WoodenArrow));
            _session.StepUntil(() => zombie.StatsController.Health < health, "the zombie hit by the arrow", 300);
            Assert.IsEmpty(_session.Exceptions);
        }

        [Test]
        public void PlayerAtZeroHealthDiesAndRespawnsAtTheSpawnPointWithFullHealth()
        {
            Vector2i spawn = Main.Instance.World.WorldData.SpawnPositions[Player.PlayerId].RespawnPosition;
            _session.Walk(-1, 60);
            Assert.AreNotEqual(spawn, Player.CurrentPosWorld);

            Player.ReceiveDamage(null, Vector2.zero, DamageType.Falling, 1000, 0);
            Assert.IsFalse(Player.StatsController.IsAlive);
            _session.Step();
            _session.Tap<DeathWindow>("_respawnButton");

            _session.StepUntil(() => Player.StatsController.IsAlive, "the player respawned", 120);
            Assert.AreEqual(Player.StatsController.MaxHealth, Player.StatsController.Health);
            Assert.AreEqual(spawn, Player.CurrentPosWorld);
            Assert.IsEmpty(_session.Exceptions);
        }

        private void KillSlimeBeside()
        {
            LivingCreature slime = _session.SpawnBeside(EntityId.SlimeForest, 2);
            _session.HoldAttack(slime, () => !slime.StatsController.IsAlive);
        }
    }
}
