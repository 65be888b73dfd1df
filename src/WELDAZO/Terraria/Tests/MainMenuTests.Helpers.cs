/*
 * Coroutine steps for main menu play tests that drive the UI by clicking buttons located by scene
 * hierarchy paths. Each step yields CheckWindow for the window it expects before clicking, so each
 * click follows that screen's check. ReenterWorld runs exit, play, player choice and world choice
 * in that order and ends on the player HUD.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Utilities;
using UnityEngine;
using UnityEngine.TestTools;
using UnityEngine.UI;

namespace WELDAZO.Terraria.Tests
{
    /// <summary>
    /// Tests over main menu
    /// </summary>
    public partial class MainMenuTests : PlayTestBase
    {
        private IEnumerator OpenInventory()
        {
            yield return CheckWindow("PlayerHUD(Clone)", 2f, true);
            IntegrationTestsUtils.Click<Button>("PlayerHUD(Clone)/AdvertisingContainer/HotbarViewer/BackpackButton(Clone)");
            yield return CheckWindow("InventoryWindow", 2f, true);
        }

        private IEnumerator ReenterWorld(float time = 5f)
        {
            yield return ExitWorld(false);
            yield return CheckWindow("PlayWindow", 5f, true);
            IntegrationTestsUtils.Click<Button>("PlayButton");
            yield return CheckWindow("SelectPlayerWindow", 5f, true);
            // Takes the first saved player; with none saved, no button is clicked and the flow
            // still moves on to the world window check.
            List<global::Terraria.Entities.PlayerData> players = WorldHelper.GetSavedPlayers(Main.Instance);
            var p = players.FirstOrDefault();
            if (p != null)
            {
                IntegrationTestsUtils.Click<Button>($"SelectPlayerWindow/UpperBackground/Players/Grid/{p.Id}/PlayerButton");
            }

            yield return CheckWindow("SelectWorldWindow", 5f, true);
            List<WorldDatas.WorldData> worlds = WorldHelper.GetSavedWorlds(Main.Instance);
            var w = worlds.FirstOrDefault();
            if (w != null)
            {
                IntegrationTestsUtils.Click<Button>($"SelectWorldWindow/UpperBackground/Wordls/Grid/{w.WorldId}/WorldButton");
            }

            // Waits a fixed time in seconds, 5 by default, after the world is chosen and before
            // the HUD check.
            yield return new WaitForSeconds(time);
            yield return CheckWindow("PlayerHUD(Clone)", 5f, true);
        }

        /// <summary>
        /// GameObject.Find returns only active objects, so with check true an inactive object fails
        /// the null assertion, and with check false a missing or inactive object passes.
        /// </summary>
        private void GameObjectIsActive(string path, bool check = true)
        {
            if (check)
            {
                GameObject obj = GameObject.Find(path);
            
                Assert.IsTrue(obj != null, $"Null: {path}");
                Assert.IsTrue(obj.activeInHierarchy, $"oops {path}");
            }
            else
            {
                GameObject obj = GameObject.Find(path);
            
                if (obj != null)
                {
                    Assert.IsFalse(obj.activeInHierarchy, $"oops {path}");
                }
            }
        }
    }
}
