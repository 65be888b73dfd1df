/*
 * Helpers for Unity play-mode integration tests. They load the menu scene, wait in coroutines for
 * objects found by hierarchy path, and simulate UI presses by calling pointer handlers directly.
 * They also drive the player by sending move input every frame until time runs out or a target is
 * reached. Missing objects or components fail the test through NUnit asserts.
 */
using System.Collections;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utilities;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Entities;

namespace WELDAZO.Terraria.Tests
{
    public static class IntegrationTestsUtils
    {
        private const int MenuSceneIndex = 1;
        private const float MoveTimeout = 60f;

        public static void Start()
        {
            SceneManager.LoadScene(MenuSceneIndex);
        }

        /// <summary>
        /// Polls once per frame, adding Time.deltaTime each step. On timeout it fails the test only
        /// when obligatorily is true; otherwise it just stops waiting.
        /// </summary>
        public static IEnumerator WaitForActive(string path, float timeout, bool obligatorily = true)
        {
            for (float time = 0; !IsActive(path); time += Time.deltaTime)
            {
                if (time >= timeout)
                {
                    if (obligatorily)
                    {
                        Assert.Fail($"Not active after {timeout} s: {path}");
                    }
                    yield break;
                }
                yield return null;
            }
        }

        public static bool IsActive(string path)
        {
            GameObject obj = GameObject.Find(path);
            // GameObject.Find does not return inactive objects, so a missing or inactive object
            // both give false.
            return obj != null && obj.activeInHierarchy;
        }

        public static void Click<T>(string path) where T : Component
        {
            // The component is only checked to exist. The press goes to its whole GameObject, so
            // every pointer handler there fires, not just T's.
            T component = Find(path).GetComponent<T>();
            Assert.IsNotNull(component, $"No {typeof(T).Name}: {path}");
            Press(component.gameObject);
        }

        public static void ClickMyToggle(string path)
        {
            Click<Toggle>(path);
        }

        public static void SelectItemInInventory(string goName)
        {
            // The press goes to the viewer's Toggle object, not to the object named goName.
            SelectedItemViewer viewer = Find(goName).GetComponent<SelectedItemViewer>();
            Assert.IsNotNull(viewer, $"No SelectedItemViewer: {goName}");
            Press(viewer.Toggle.gameObject);
        }

        public static void EquipItem()
        {
            Click<Button>("InventoryWindow/BackpackWindow/ADS container/BackpackButtons/EquipButton");
        }

        public static void CraftToggle()
        {
            ClickMyToggle("InventoryWindow/ADS container/LeftPanel/CraftToggle");
        }

        public static void CraftButton()
        {
            Click<Button>("InventoryWindow/CraftWindow/ADS container/CraftButton");
        }

        public static void CloseInventory()
        {
            // Closes through the window's system-back handling rather than by pressing a button.
            Find("InventoryWindow").GetComponent<BaseWindow>().RaiseSystemBackButtonClicked();
        }

        /// <summary>
        /// Sends the direction every frame for the given seconds, then sends zero so the player
        /// stops.
        /// </summary>
        public static IEnumerator PlayerMove(this IPlayer player, Vector2 direction, float seconds = 1f)
        {
            for (float time = 0; time < seconds; time += Time.deltaTime)
            {
                player.PlayerController.OnMoved(direction);
                yield return null;
            }
            player.PlayerController.OnMoved(Vector2.zero);
        }

        public static IEnumerator PlayerMove(this IPlayer player, Vector2 direction, Vector2i target)
        {
            // Stops on reaching the target or after MoveTimeout seconds. A timeout does not fail
            // the test.
            for (float time = 0; time < MoveTimeout && !Reached(player.CurrentPosWorld, direction, target); time += Time.deltaTime)
            {
                player.PlayerController.OnMoved(direction);
                yield return null;
            }
            player.PlayerController.OnMoved(Vector2.zero);
        }

        /// <summary>
        /// Checks only the axis being moved on: x when direction.x is nonzero, otherwise y. For
        /// example, with direction (1,0) and target.x 100, x = 100 counts as reached; with
        /// direction (0,-1) and target.y 20, y = 20 counts as reached.
        /// </summary>
        private static bool Reached(Vector2i position, Vector2 direction, Vector2i target)
        {
            if (direction.x != 0)
            {
                return direction.x > 0 ? position.x >= target.x : position.x <= target.x;
            }
            return direction.y > 0 ? position.y >= target.y : position.y <= target.y;
        }

        private static GameObject Find(string path)
        {
            GameObject obj = GameObject.Find(path);
            Assert.IsNotNull(obj, $"Not found: {path}");
            return obj;
        }

        /// <summary>
        /// Calls down, up and click, in that order, on components of this object only. No raycast
        /// is made and nothing is passed to parent objects.
        /// </summary>
        private static void Press(GameObject target)
        {
            var eventData = new PointerEventData(EventSystem.current);
            foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
            {
                handler.OnPointerDown(eventData);
            }
            foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>())
            {
                handler.OnPointerUp(eventData);
            }
            foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(eventData);
            }
        }
    }
}
