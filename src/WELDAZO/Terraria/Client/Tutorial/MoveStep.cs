/*
 * Completes once the player's world cell changes column. The movement joystick is fixed to Static
 * while the step runs and set back to Dynamic on completion or Skip.
 */
using WELDAZO.Terraria.Entities;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Terraria.Enums;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class MoveStep : TutorialStepBase
    {
        public MoveStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description) : base(tutorialController, tutorialUiTarget, description)
        {
        }

        public override void Start()
        {
            base.Start();

            TutorialController.Player.WorldPositionChanhged += OnWorldPositionChaged;
            TutorialController.Player.Input.SetupMovementJoystick(ETCJoystick.JoystickType.Static, true);
        }

        public override void Skip()
        {
            TutorialController.Player.Input.SetupMovementJoystick(ETCJoystick.JoystickType.Dynamic, true);
            TutorialController.Player.WorldPositionChanhged -= OnWorldPositionChaged;
            base.Skip();
        }

        /// <summary>
        /// Points the arrow at the target rect using its pivot and plays a SwipeRight hand at the
        /// rect's centre; with no UI target neither appears.
        /// </summary>
        protected override void SetupArrow()
        {
            if (UITarget != null)
            {
                TutorialController.Arrow.SetUITarget(UITarget.Value.Rect, UITarget.Value.Pivot, TargetState.HUD);
                TutorialController.Arrow.Enable();
                TutorialController.Hand.SetUITarget(UITarget.Value.Rect, Pivot.Center, TargetState.HUD);
                TutorialController.Hand.PlayAnimation(HandAnimationType.SwipeRight);
                TutorialController.Hand.Enable();
            }
        }

        private void OnWorldPositionChaged(IEntity player, Vector2i oldPos, Vector2i newPos)
        {
            // Only horizontal movement counts: old (10,5) to new (10,4), a fall, is ignored, while
            // (10,5) to (11,5) completes the step.
            if (newPos.x != oldPos.x)
            {
                TutorialController.Player.WorldPositionChanhged -= OnWorldPositionChaged;
                TutorialController.Player.Input.SetupMovementJoystick(ETCJoystick.JoystickType.Dynamic, true);

                RaiseComplete();
            }
        }
    }
}
