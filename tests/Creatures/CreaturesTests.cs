/*
 * Two NUnit fixtures drive a running game session to check creature behaviour from start to
 * finish. CreatureSpawnTests enters a new world and checks that the creatures spawned by day, and
 * again at night, belong to the forest-surface list for that time. CreaturesTests runs in a world
 * with the guide enabled and clears creatures before the fixture and after every test. Each test
 * then spawns creatures beside the player and steps the game until the expected result appears:
 * movement, damage and knockback, loot pickup, a boss spawn, an arrow hit, or death and respawn. A
 * reflection helper counts handlers on private event fields.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NUnit.Framework;
using Terraria.Client.GUI;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.ServiceLocator;

namespace Terraria.Tests.Creatures
{
    public class CreatureSpawnTests : MenuFixture
    {
        /// <summary>
        /// Species allowed during the day check; SlimeForest is in both lists, so seeing it proves
        /// nothing about the time of day.
        /// </summary>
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
            Session.EnterNewWorld();
            Assert.IsFalse(Main.Instance.DayNightManager.IsNight);
            List<EntityId> day = Session.SpawnedWithin(9000);
            // Distinct makes repeated spawns of one species irrelevant, since the subset check
            // only needs each species once.
            CollectionAssert.IsSubsetOf(day.Distinct(), ForestSurfaceDay);

            // Re-entering at 14000 has to land at night, which the next assert confirms before
            // spawns are checked.
            Session.ReenterAt(14000);
            Assert.IsTrue(Main.Instance.DayNightManager.IsNight);
            List<EntityId> night = Session.SpawnedWithin(9000);
            CollectionAssert.IsSubsetOf(night.Distinct(), ForestSurfaceNight);
            // Because the lists share SlimeForest, this requires at least one night-only species;
            // a night that spawns only slimes fails here.
            CollectionAssert.IsNotSubsetOf(night.Distinct(), ForestSurfaceDay);
        }
    }

    public class CreaturesTests : WorldFixture
    {
        public CreaturesTests() : base(guide: true)
        {
        }

        /// <summary>
        /// Both attributes run it once before the fixture and after every test, so every test
        /// starts with no creatures.
        /// </summary>
        [OneTimeSetUp]
        [TearDown]
        public void RemoveCreatures()
        {
            Session.RemoveCreatures();
        }

        [Test]
        public void SlimeSpawnedBesideThePlayerMoves()
        {
            LivingCreature slime = Session.SpawnBeside(EntityId.SlimeForest, 6);
            Vector2 start = slime.TrPosition;

            // Passes once the slime is more than one unit horizontally from its spawn point; 1500
            // is the step limit given to StepUntil.
            Session.StepUntil(() => Mathf.Abs(slime.TrPosition.x - start.x) > 1f, "the slime moved", 1500);
        }

        [Test]
        public void DespawnedSlimeLeavesNoHandlerOnTheWorldOrTheDayAndNightUntilItSpawnsAgain()
        {
            LivingCreature slime = Session.SpawnBeside(EntityId.SlimeForest, 6);
            // Counts are taken while the slime is alive, so the asserts below can require Dispose
            // to remove exactly one handler from each of the three events.
            int players = Handlers(Main.Instance.World, "PlayerAdded").Length;
            int days = Handlers(Main.Instance.DayNightManager, "DayHasStarted").Length;
            int nights = Handlers(Main.Instance.DayNightManager, "NightHasStarted").Length;

            slime.Dispose();
            Assert.AreEqual(players - 1, Handlers(Main.Instance.World, "PlayerAdded").Length);
            Assert.AreEqual(days - 1, Handlers(Main.Instance.DayNightManager, "DayHasStarted").Length);
            Assert.AreEqual(nights - 1, Handlers(Main.Instance.DayNightManager, "NightHasStarted").Length);

            // The next spawn of the same species must return the disposed instance itself.
            Assert.AreSame(slime, Session.SpawnBeside(EntityId.SlimeForest, 6));
            var component = ((HostileEntity) slime).CollisionAttackComponent;
            // After reuse, the collision attack component must be subscribed to PlayerAdded once,
            // not twice.
            Assert.AreEqual(1, Handlers(Main.Instance.World, "PlayerAdded").Count(handler => handler.Target == component));
        }

        [Test]
        public void HostileClimbingAStepToThePlayerHurtsAndPushesHimBack()
        {
            // Builds a step that the zombie has to climb to reach the player.
            Session.MakeStepDown(7, 8);
            float ground = Player.TrPosition.y;
            float health = Player.StatsController.Health;
            LivingCreature zombie = Session.SpawnBeside(EntityId.ZombieForest, 8);
            Vector2 before = Player.TrPosition;
            Session.StepUntil(() =>
            {
                // Refreshed on every step until the hit, so it holds the player's position at the
                // moment of damage, and knockback is measured from there.
                before = Player.TrPosition;
                return Player.StatsController.Health < health;
            }, "the player hurt by the zombie");

            Assert.GreaterOrEqual(zombie.TrPosition.y, ground - 0.1f, "the zombie sank into the step");
            // away is +1 when the player is right of the zombie and -1 when left, so a push away
            // comes out positive: moving from x=10 to 10.5 with away=+1 gives 0.5, which passes
            // the 0.3 check.
            float away = Mathf.Sign(Player.Bounds.center.x - zombie.Bounds.center.x);
            Session.Step(10);
            Assert.Greater((Player.TrPosition.x - before.x) * away, 0.3f, "pushed back");
        }

        [Test]
        public void SwordKillsSlimeAndThePlayerPicksUpItsLoot()
        {
            Session.TakeInHand(ItemId.WoodenSword);
            int coins = Session.Count(ItemId.GoldenCoin);
            LivingCreature slime = Session.SpawnBeside(EntityId.SlimeForest, 2);

            Session.HoldAttack(slime, () => !slime.StatsController.IsAlive);
            // The dead slime must already be gone from the session's creature list when the attack
            // loop ends.
            Assert.IsFalse(GameSession.Creatures.Contains(slime));
            Session.StepUntil(() => Session.Count(ItemId.GoldenCoin) > coins, "the slime's coins picked up");
        }

        [Test]
        public void HundredSlimesKilledOnTheSurfaceSpawnMegaSlime()
        {
            Session.TakeInHand(ItemId.WoodenSword);
            List<EntityId> bosses = Main.Instance.World.WorldData.BossesInWorld;
            // With 98 recorded, the next kill makes 99, which must not yet summon the boss; the
            // loop then kills up to ten more slimes and stops once MegaSlime appears in the
            // world's boss list.
            Player.PlayerData.KilledEntities[EntityId.SlimeForest] = 98;
            KillSlimeBeside();
            Assert.IsFalse(bosses.Contains(EntityId.MegaSlime), "a boss after 99 slimes");

            for (int i = 0; i < 10 && !bosses.Contains(EntityId.MegaSlime); i++)
            {
                KillSlimeBeside();
            }

            // Being listed is not enough: the boss must exist as a creature with Boss behaviour.
            Assert.IsTrue(GameSession.Creatures.Any(c => c.EntityId == EntityId.MegaSlime && c.Behavior == EntityBehavior.Boss));
        }

        [Test]
        public void ArrowFromTheBowFliesAndDamagesWhatItHits()
        {
            Session.Give(ItemId.WoodenBow, 1);
            Session.Give(ItemId.WoodenArrow, 5);
            Session.TakeInHand(ItemId.WoodenBow);
            LivingCreature zombie = Session.SpawnBeside(EntityId.ZombieForest, 8);
            float health = zombie.StatsController.Health;
            Session.Step(30);

            // Clicking the top-right corner of the zombie's bounds fires one arrow, so five arrows
            // drop to four at once, before the arrow reaches its target.
            Player.PlayerController.OnClicked(zombie.Bounds.max);
            Assert.AreEqual(4, Session.Count(ItemId.WoodenArrow));
            Session.StepUntil(() => zombie.StatsController.Health < health, "the zombie hit by the arrow", 300);
        }

        [Test]
        public void PlayerAtZeroHealthDiesAndRespawnsAtTheSpawnPointWithFullHealth()
        {
            Vector2i spawn = Main.Instance.World.WorldData.SpawnPositions[Player.PlayerId].RespawnPosition;
            // Walking away from the spawn point gives the final position assert something to
            // prove.
            Session.Walk(-1, 60);
            Assert.AreNotEqual(spawn, Player.CurrentPosWorld);

            Session.Hurt(1000);
            Assert.IsFalse(Player.StatsController.IsAlive);
            // One step lets the death window appear before it is looked up.
            Session.Step();
            var death = GameSession.Find<DeathWindow>();
            Session.Tap(death, "_respawnButton");

            Session.StepUntil(() => Player.StatsController.IsAlive, "the player respawned", 120);
            // The window has to stay open until the player is alive again and close only after
            // that.
            Assert.IsTrue(death.IsOpen, "the death window closed before the respawn");
            Assert.AreEqual(Player.StatsController.MaxHealth, Player.StatsController.Health);
            Assert.AreEqual(spawn, Player.CurrentPosWorld);
            Session.StepUntil(() => !death.IsOpen, "the death window closed");
        }

        /// <summary>
        /// Reads the private instance field named after the event and returns its subscribers; the
        /// owner needs at least one handler, because a null field would make GetInvocationList
        /// throw.
        /// </summary>
        private static System.Delegate[] Handlers(object owner, string eventName)
        {
            var field = owner.GetType().GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic);
            return ((System.Delegate) field.GetValue(owner)).GetInvocationList();
        }

        /// <summary>
        /// Spawns a slime two units away and holds the attack until it dies, counting one kill
        /// toward the boss threshold.
        /// </summary>
        private void KillSlimeBeside()
        {
            LivingCreature slime = Session.SpawnBeside(EntityId.SlimeForest, 2);
            Session.HoldAttack(slime, () => !slime.StatsController.IsAlive);
        }
    }
}
