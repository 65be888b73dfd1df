/*
 * Turns on the description button while the step runs and completes when the description is
 * clicked, with a click-animation hand shown over the UI target.
 */
using Terraria.Enums;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class TapOnDescriptionStep : TutorialStepBase
    {

        public TapOnDescriptionStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description) : base(tutorialController, tutorialUiTarget, description)
        {
        }

        public override void DescriptionClicked()
        {
            base.DescriptionClicked();
            RaiseComplete();
        }

        public override void Start()
        {
            TutorialController.SetDecriptionButtonState(true);
            base.Start();
        }

        protected override void SetupArrow()
        {
            if (UITarget != null)
            {
                TutorialController.Hand.SetUITarget(UITarget.Value.Rect, Pivot.Center, TargetState.HUD);
                // The hand is placed at the rect's centre whatever pivot the UI target carries.
                TutorialController.Hand.PlayAnimation(HandAnimationType.Click);
                TutorialController.Hand.Enable();
            }                      
            base.SetupArrow();           
        }

        public override void RaiseComplete()
        {
            // Completion turns the description button back off before the base completion runs.
            TutorialController.SetDecriptionButtonState(false);
            base.RaiseComplete();
        }
    }
}
