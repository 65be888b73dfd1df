/*
 * Completes when the player reaches either a single world point or a rectangular area, chosen by
 * the constructor used. While active, it switches the movement joystick to Static and restores
 * Dynamic on completion through the handler or on Skip. Point mode uses a distance test against
 * the target. Area mode uses a strict containment test on the new position. The UI hint is drawn
 * with the animated hand instead of the arrow.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using Terraria.Enums;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class ComeToPositionStep : TutorialStepBase
    {
        private TargetPositionType _targetPositionType;

        private Vector2i _targetPosition;
        private Rect _targetRect;
        /// <summary>
        /// Only the area constructor sets this, so the point constructor leaves the hand animation
        /// at the enum default.
        /// </summary>
        private HandAnimationType _handAnimationType;

        public ComeToPositionStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description, Vector2i targetPos)
            : base(tutorialController, tutorialUiTarget, description)
        {
            _targetPosition = targetPos;
            _targetPositionType = TargetPositionType.Point;
        }

        public ComeToPositionStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description, Rect targetRect, HandAnimationType handAnimationType)
            : base(tutorialController, tutorialUiTarget, description)
        {
            _targetRect = targetRect;
            _targetPositionType = TargetPositionType.Area;
            _handAnimationType = handAnimationType;
        }

        public override void Start()
        {
            base.Start();

            TutorialController.Player.Input.SetupMovementJoystick(ETCJoystick.JoystickType.Static, true);

            // Start uses a tighter radius of 2 than the position handler's radius of 5. A player
            // between 2 and 5 units away therefore completes on their next move rather than at
            // once.
            if (Vector2i.Distance(TutorialController.Player.CurrentPosWorld, _targetPosition) < 2 && TutorialController.Player.PlayerController.MovementController.IsGrounded)
            {
                RaiseComplete();
                return;
            }

            TutorialController.Player.WorldPositionChanhged += OnWorldPositionChanged;

            if (_targetPositionType == TargetPositionType.Point)
            {
                TutorialController.Arrow.SetWorldTarget(_targetPosition.ToV2() + new Vector2(0.5f, 1.5f));
            }
            else
            {
                // The arrow for an area aims at the rect's centre, not at any particular cell.
                if(_targetPositionType == TargetPositionType.Area)
                {
                    TutorialController.Arrow.SetWorldTarget(_targetRect.center);
                }
            }
            TutorialController.Arrow.Enable();
        }

        public override void Skip()
        {
            TutorialController.Player.WorldPositionChanhged -= OnWorldPositionChanged;
            TutorialController.Player.Input.SetupMovementJoystick(ETCJoystick.JoystickType.Dynamic, true);
            base.Skip();
        }

        /// <summary>
        /// The override replaces the arrow with the hand for the UI target: centred pivot, HUD
        /// state, and the animation given to the area constructor.
        /// </summary>
        protected override void SetupArrow()
        {
            if (UITarget != null)
            {
                TutorialController.Hand.SetUITarget(UITarget.Value.Rect, Pivot.Center, TargetState.HUD);
                TutorialController.Hand.PlayAnimation(_handAnimationType);
                TutorialController.Hand.Enable();
            }
        }

        private void OnWorldPositionChanged(IEntity arg1, Vector2i oldPos, Vector2i newPos)
        {
            if (_targetPositionType == TargetPositionType.Point)
            {
                if (Vector2i.Distance(TutorialController.Player.CurrentPosWorld, _targetPosition) < 5 && TutorialController.Player.PlayerController.MovementController.IsGrounded)
                {
                    TutorialController.Player.WorldPositionChanhged -= OnWorldPositionChanged;
                    TutorialController.Player.Input.SetupMovementJoystick(ETCJoystick.JoystickType.Dynamic, true);
                    RaiseComplete();
                }
                return;
            }
            if (_targetPositionType == TargetPositionType.Area)
            {
                // The bounds are exclusive. With xMin 10 and xMax 20, x = 10 and x = 20 do not
                // count, but x = 11 does.
                if(newPos.x > _targetRect.xMin && newPos.x < _targetRect.xMax &&
                    newPos.y > _targetRect.yMin && newPos.y < _targetRect.yMax)
                {
                    TutorialController.Player.WorldPositionChanhged -= OnWorldPositionChanged;
                    TutorialController.Player.Input.SetupMovementJoystick(ETCJoystick.JoystickType.Dynamic, true);
                    RaiseComplete();
                }
            }
        }
    }
}
