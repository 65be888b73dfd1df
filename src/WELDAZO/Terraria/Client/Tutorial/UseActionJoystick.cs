/*
 * Tutorial step that completes the first time the dig joystick reports movement. Start switches
 * the joystick to Static and subscribes. The movement handler and Skip both unsubscribe and return
 * the joystick to Dynamic, so it is restored whether the step finishes or is skipped.
 */
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class UseActionJoystick : TutorialStepBase
    {
        public UseActionJoystick(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description) : base(tutorialController, tutorialUiTarget, description)
        {
            
        }

        public override void Start()
        {
            base.Start();
            TutorialController.Player.Input.DigJoystick += OnActionJoystickMoved;
            TutorialController.Player.Input.SetupDigJoystick(ETCJoystick.JoystickType.Static, true);
        }

        public override void Skip()
        {
            TutorialController.Player.Input.DigJoystick -= OnActionJoystickMoved;
            TutorialController.Player.Input.SetupDigJoystick(ETCJoystick.JoystickType.Dynamic, true);
            base.Skip();
        }

        protected override void SetupArrow()
        {
            if (UITarget != null)
            {
                // HUD state lets an open InventoryGroupWindow hide the arrow. Unlike the base
                // version, no protector is set, and the hand plays a right swipe centred on the
                // target.
                TutorialController.Arrow.SetUITarget(UITarget.Value.Rect, UITarget.Value.Pivot, TargetState.HUD);
                TutorialController.Arrow.Enable();
                TutorialController.Hand.SetUITarget(UITarget.Value.Rect, Pivot.Center, TargetState.HUD);
                TutorialController.Hand.PlayAnimation(HandAnimationType.SwipeRight);
                TutorialController.Hand.Enable();
            }
        }

        private void OnActionJoystickMoved(Vector2 arg1, float arg2)
        {
            // Unsubscribing first stops later joystick events from calling RaiseComplete again.
            TutorialController.Player.Input.DigJoystick -= OnActionJoystickMoved;
            TutorialController.Player.Input.SetupDigJoystick(ETCJoystick.JoystickType.Dynamic, true);
            RaiseComplete();
        }
    }
}
