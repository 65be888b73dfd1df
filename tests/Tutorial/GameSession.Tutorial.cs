/*
 * Drives the tutorial through simulated input and compares the tutorial's shown text with the
 * localized text for each expected UIText step. Expect, PushUntil and the UIText overload of
 * HoldTile all wait on that comparison, so a step counts as reached only when the displayed
 * description matches. The joystick and screen helpers feed FingerGestures the down, move or
 * stationary and up events of one touch across frames. SavedWorld leaves to the menu and reads the
 * world back from its save.
 */
using System;
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Client.Tutorial;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Serialization;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;

namespace Terraria.Tests
{
    public sealed partial class GameSession
    {
        public TutorialController Tutorial => Player.TutorialController;

        public string TutorialText => Tutorial.DescriptionText.text;

        public static string Text(UIText text) => Main.Instance.LocalizationController.GetDescription(text);

        public void EnterTutorial()
        {
            Tap<PlayWindow>("_tutorialButton");
            WaitForWorld();
        }

        public void FirstPlay()
        {
            Tap<PlayWindow>("_playButton");
            WaitForWorld();
        }

        /// <summary>
        /// The failure message includes the text actually on screen, so a stalled tutorial reports
        /// which step it stopped at.
        /// </summary>
        public void Expect(UIText step, int frameLimit = 120)
        {
            StepUntil(() => TutorialText == Text(step), $"the tutorial at '{step}' (shows '{TutorialText}')", frameLimit);
        }

        public void TapDescription()
        {
            Tap(Tutorial, "_descriptionButton");
        }

        public void PushUntil(Vector2 direction, UIText step, int frameLimit = 600)
        {
            PushMovementJoystick(direction, () => TutorialText == Text(step), frameLimit);
        }

        /// <summary>
        /// Keeps a finger on the dig joystick's area while invoking its move event once per frame.
        /// The finger-up duration is frames times the frame delta, e.g. 20 frames at 1/60 s gives
        /// about 0.33 s.
        /// </summary>
        public void MoveDigJoystick(Vector2 direction, int frames)
        {
            ETCJoystick joystick = Player.PlayerHud.DigJoystick;
            FingerGestures.SimulateFingerDown(joystick.userArea.position);
            joystick.onMoveStart.Invoke();
            for (int i = 0; i < frames; i++)
            {
                joystick.onMove.Invoke(direction);
                Step();
            }

            joystick.onTouchUp.Invoke();
            FingerGestures.SimulateFingerUp(frames * Time.deltaTime);
            Step();
        }

        public void HoldScreen(Vector2 screenPoint, int frames)
        {
            FingerGestures.SimulateFingerDown(screenPoint);
            // Counts from 1 so each stationary event reports the time since the finger went down,
            // one frame more each time.
            for (int i = 1; i <= frames; i++)
            {
                Step();
                FingerGestures.SimulateFingerStationary(i * Time.deltaTime);
            }

            FingerGestures.SimulateFingerUp(frames * Time.deltaTime);
            Step();
        }

        public void HoldTile(Vector2i tile, Func<bool> done, int frameLimit = 600)
        {
            // The screen point is recomputed every frame in the drag callback, so the finger
            // follows the tile if the camera moves.
            FingerGestures.SimulateFingerDown(Camera.main.WorldToScreenPoint(tile.ToV2()));
            try
            {
                StepUntil(() =>
                {
                    FingerGestures.SimulateFingerDrag(Camera.main.WorldToScreenPoint(tile.ToV2()));
                    return done();
                }, $"the tile {tile} held until done", frameLimit);
            }
            finally
            {
                // Runs even when StepUntil fails, so no later action starts with a finger still
                // down.
                FingerGestures.SimulateFingerUp(0);
                Step();
            }
        }

        public void HoldTile(Vector2i tile, UIText step)
        {
            HoldTile(tile, () => TutorialText == Text(step));
        }

        public void FightWhile(ILivingCreature target, UIText step, int rounds = 40)
        {
            // Loops while the step's text stays on screen. Each round walks toward the target for
            // 10 frames when it is more than two units away horizontally, then swings the dig
            // joystick at it for 20 frames. With the default 40 rounds the assert fails on the
            // 41st check.
            for (int i = 0; TutorialText == Text(step); i++)
            {
                Assert.Less(i, rounds, $"{target.EntityId} still alive");
                Vector2 toTarget = target.Bounds.center - Player.Bounds.center;
                if (Math.Abs(toTarget.x) > 2)
                {
                    Walk(Math.Sign(toTarget.x), 10);
                }

                MoveDigJoystick(toTarget.normalized, 20);
            }
        }

        public void MoveToHotbar(ItemId itemId, int hotbarSlot)
        {
            // Uses the first backpack index holding the item. The tap on it, the swap toggle and
            // the tap on the hotbar index must happen in this order.
            int slot = Player.Backpack.Items.ToList().FindIndex(i => i != null && i.ItemId == itemId);
            TapSlot(BackpackSlot(slot));
            TapToggle(Find<BackpackWindow>(), "_swapToggle");
            TapSlot(BackpackSlot(hotbarSlot));
        }

        public void CloseRecipe()
        {
            Tap<IngredientsViewer>("_closeButton");
        }

        public WorldData SavedWorld()
        {
            // The id is read before ExitToMenu leaves the world. The save is then deserialized
            // fresh instead of reusing the live world data.
            int worldId = Main.Instance.World.WorldData.WorldId;
            ExitToMenu();
            return WorldSerializer.Deserialize(worldId, Main.Instance);
        }
    }
}
