using System;
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;

namespace Terraria.Tests.Menu
{
    public class Explore
    {
        static void Tap(Component view, string field) => view.GetComponentsInChildren<Button>(true).First(b => b.name == field).OnPointerClick(null);
        static void Type(Component view, string text) => view.GetComponentInChildren<InputField>(true).text = text;

        [Test]
        public void Players()
        {
            using var s = GameSession.StartMenu();
            Main.Instance.PrefsManager.FirstTimeComponent.Set(false);
            Tap(GameSession.Find<PlayWindow>(), "_playButton");
            s.Step();
            Tap(GameSession.Find<PlayerWindow>(), "_createPlayerButton");
            s.Step();
            Type(GameSession.Find<EnterWindow>(), "Ann");
            Tap(GameSession.Find<EnterWindow>(), "_enterButton");
            s.Step();
            Tap(GameSession.Find<WorldWindow>(), "_backButton");
            s.Step();
            Tap(GameSession.Find<PlayerWindow>(), "_createPlayerButton");
            s.Step();
            Type(GameSession.Find<EnterWindow>(), "");
            Tap(GameSession.Find<EnterWindow>(), "_enterButton");
            s.Step();
            var players = WorldHelper.GetSavedPlayers(Main.Instance);
            Console.WriteLine(string.Join(",", players.Select(p => p.Name)));
            Tap(GameSession.Find<WorldWindow>(), "_backButton");
            s.Step();
            Console.WriteLine("banners " + UnityEngine.Object.FindObjectsOfType<Terraria.Client.GUI.PlayerBannerView>().Length);
        }
    }
}
