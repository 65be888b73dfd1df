using System;
using System.Diagnostics;
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Items;

namespace Terraria.Tests.Effects
{
    public class EffectsTests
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
        public void Explore()
        {
            var stats = _session.Player.PlayerStatsController;
            TestContext.Progress.WriteLine($"health {stats.Health}/{stats.MaxHealth} mana {stats.Mana}/{stats.MaxMana}");
            _session.Give(ItemId.LesserHealingPotion, 50, 4);
            _session.Give(ItemId.Mushroom, 50, 5);
            stats.ReceiveDamage(40, null, DamageType.Falling);
            TestContext.Progress.WriteLine($"health {stats.Health}");
            _session.SelectHotbarSlot(4);
            TestContext.Progress.WriteLine($"health {stats.Health} lhp {_session.Count(ItemId.LesserHealingPotion)} effects {string.Join(",", _session.Player.EffectManager.Effects.Select(e => e.Properties.BuffId + ":" + e.Duration))}");
            var sw = Stopwatch.StartNew();
            _session.Step(300);
            TestContext.Progress.WriteLine($"300 frames {sw.ElapsedMilliseconds} ms; effects {string.Join(",", _session.Player.EffectManager.Effects.Select(e => e.Properties.BuffId + ":" + e.Duration))}");
            TestContext.Progress.WriteLine($"slot4 enabled {_session.Player.PlayerHud.HotbarViewer.GetSlot(4).Enabled} slot5 {_session.Player.PlayerHud.HotbarViewer.GetSlot(5).Enabled} selected {_session.Player.PlayerHud.HotbarViewer.SelectedSlot}");
            _session.SelectHotbarSlot(5);
            TestContext.Progress.WriteLine($"mush {_session.Count(ItemId.Mushroom)}");
            _session.Give(ItemId.CrystalHeart, 3, 3);
            _session.SelectHotbarSlot(3);
            _session.Step(10);
            TestContext.Progress.WriteLine($"after heart health {stats.Health}/{stats.MaxHealth} hearts {_session.Count(ItemId.CrystalHeart)}");
            _session.ExitToMenu();
            _session.ReenterWorld();
            stats = _session.Player.PlayerStatsController;
            TestContext.Progress.WriteLine($"reenter health {stats.Health}/{stats.MaxHealth}; effects {string.Join(",", _session.Player.EffectManager.Effects.Select(e => e.Properties.BuffId + ":" + e.Duration))}");
            TestContext.Progress.WriteLine($"slot4 enabled {_session.Player.PlayerHud.HotbarViewer.GetSlot(4).Enabled} slot5 {_session.Player.PlayerHud.HotbarViewer.GetSlot(5).Enabled}");
            TestContext.Progress.WriteLine(string.Join("\n", _session.Exceptions));
        }
    }
}
