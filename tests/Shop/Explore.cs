using System;
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace Terraria.Tests.Shop
{
    public class ExploreShop
    {
        [Test]
        public void Explore()
        {
            using (var s = GameSession.StartMenu())
            {
                s.EnterNewWorld();
                Main.Instance.SpawnManager.DisableTickSpawn = true;
                s.StepUntil(() => s.Player.Backpack.GetItemCount(ItemId.WoodenSword) > 0, "kit");
                var npcs = GameSession.Creatures;
                foreach (var c in npcs) TestContext.WriteLine($"{c.EntityId} {c.CurrentPosWorld} behavior {c.Behavior}");
                TestContext.WriteLine($"player {s.Player.CurrentPosWorld} spawn {Main.Instance.World.WorldData.WorldSpawnPosition}");
                var guide = npcs.FirstOrDefault(c => c.EntityId == EntityId.Guide);
                if (guide != null)
                {
                    s.Player.PlayerController.OnClicked(guide.Bounds.center);
                    s.Step();
                    s.Player.PlayerController.OnRelease(guide.Bounds.center);
                    s.Step();
                    var gw = UnityEngine.Object.FindObjectOfType<GuideWindow>();
                    TestContext.WriteLine($"guide window {gw?.IsOpen} text {gw?.GetComponentsInChildren<Text>().FirstOrDefault(t => t.name == "_tipText")?.text}");
                }
                foreach (var e in s.Exceptions) TestContext.WriteLine(e);
            }
        }
    }
}
