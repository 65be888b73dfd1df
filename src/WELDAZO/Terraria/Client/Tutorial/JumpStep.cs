/*
 * Completes when the player jumps at least 3 units above the height where they left the ground.
 * Ground state changes record the take-off height and mark when the player is airborne. Each
 * position change while airborne compares the new height with that mark. While active, the
 * movement joystick is Static. On completion or Skip it is set back to Dynamic, and both
 * subscriptions are removed.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class JumpStep : TutorialStepBase
    {
        /// <summary>
        /// World y recorded at the moment the player leaves the ground.
        /// </summary>
        private int _lastYPos;
        /// <summary>
        /// True while airborne, set from the last ground state event.
        /// </summary>
        private bool _maybeJump;
        public JumpStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description) : base(tutorialController, tutorialUiTarget, description)
        {
        }

        public override void Start()
        {
            base.Start();

            TutorialController.Player.WorldPositionChanhged += OnWorldPositionChaged;
            TutorialController.Player.PlayerController.MovementController.GroundStateChanged += GroundStateChanged;

            TutorialController.Player.Input.SetupMovementJoystick(ETCJoystick.JoystickType.Static, true);
        }

        private void GroundStateChanged(bool isGrounded)
        {
            if (!isGrounded)
            {
                _lastYPos = TutorialController.Player.CurrentPosWorld.y;
            }
            _maybeJump = !isGrounded;
        }

        public override void Skip()
        {
            TutorialController.Player.Input.SetupMovementJoystick(ETCJoystick.JoystickType.Dynamic, true);
            TutorialController.Player.WorldPositionChanhged -= OnWorldPositionChaged;
            TutorialController.Player.PlayerController.MovementController.GroundStateChanged -= GroundStateChanged;
            base.Skip();
        }

        protected override void SetupArrow()
        {
            if (UITarget != null)
            {
                TutorialController.Arrow.SetUITarget(UITarget.Value.Rect, UITarget.Value.Pivot, TargetState.HUD);
                TutorialController.Arrow.Enable();

                TutorialController.Hand.SetUITarget(UITarget.Value.Rect, Pivot.Center, TargetState.HUD);
                // Both the arrow and a hand playing SwipeTop mark the same UI target, so the step
                // shows the swipe gesture on that control.
                TutorialController.Hand.PlayAnimation(HandAnimationType.SwipeTop);
                TutorialController.Hand.Enable();
            }
        }

        private void OnWorldPositionChaged(IEntity player, Vector2i oldPos, Vector2i newPos)
        {
            // The threshold is measured from take-off. From y 50, reaching 53 completes and 52
            // does not. Walking off a ledge lowers y, so it never counts.
            if (_maybeJump && newPos.y - _lastYPos >= 3)
            {
                TutorialController.Player.WorldPositionChanhged -= OnWorldPositionChaged;
                TutorialController.Player.PlayerController.MovementController.GroundStateChanged -= GroundStateChanged;

                TutorialController.Player.Input.SetupMovementJoystick(ETCJoystick.JoystickType.Dynamic, true);
                RaiseComplete();
            }
        }
    }
}
