/*
 * Shows the hotbar and completes on the first long click anywhere, whatever its position or
 * duration. A click-animation hand is placed just right of screen centre.
 */
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class TapOnScreenStep : TutorialStepBase
    {
        public TapOnScreenStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description) : base(tutorialController, tutorialUiTarget, description)
        {
        }

        public override void Start()
        {
            base.Start();
            TutorialController.Player.PlayerHud.HotbarViewer.Show();
            TutorialController.Player.Input.LongClick += OnLongClicked;
        }

        public override void Skip()
        {
            TutorialController.Player.Input.LongClick -= OnLongClicked;
            base.Skip();
        }

        private void OnLongClicked(Vector2 arg, float arg3)
        {
            TutorialController.Player.Input.LongClick -= OnLongClicked;
            RaiseComplete();
        }

        protected override void SetupArrow()
        {
            int halfOfWidth = Screen.width / 2;
            int halfOfHeight = Screen.height / 2;
            // The point is a tenth of the width right of centre: on 1920x1080, halfOfWidth 960
            // plus 960/5 = 192 gives (1152, 540). A z of 0 means zero distance from the camera.
            TutorialController.Hand.SetWorldTarget(Camera.main.ScreenToWorldPoint(new Vector3(halfOfWidth + halfOfWidth / 5, halfOfHeight)));
            TutorialController.Hand.PlayAnimation(HandAnimationType.Click);
            TutorialController.Hand.Enable();
            base.SetupArrow();
           
        }
    }
}
