/*
 * Turns touches into game input events: the movement joystick's axes are raised as Move every
 * enabled frame, and a touch outside both joystick areas and off the UI becomes the functional
 * finger that raises Click, then LongClick while held, then Release. Dragging the dig joystick
 * raises DigJoystick with a running hold time, and two simultaneous touches drive PinchZoomed.
 * Init must run before Enable, Disable, the setup methods or an enabled Update, since all of them
 * dereference the two joysticks. Enable and Disable attach and detach every handler except
 * finger-up, which stays attached from Awake to OnDestroy.
 */
using System;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using UnityEngine.EventSystems;

namespace WELDAZO.Terraria.Input
{
    public class TabletInput : MonoBehaviour, IInput 
    {
        /// <summary>
        /// Seconds a functional finger must stay down before LongClick fires; the test is strictly
        /// greater than, so with a deltaTime of 0.1 per callback the third callback (0.3) fires and
        /// the second (0.2) does not.
        /// </summary>
        private const float Hold = 0.25f;
        private const int InvalidId = -1;
        
        /// <summary>
        /// Each event starts with an empty delegate so it can be raised without a null check even
        /// when nothing has subscribed.
        /// </summary>
        public event System.Action<Vector2> Move = delegate { };
        public event System.Action<Vector2> Click = delegate { };
        public event System.Action<Vector2> Release = delegate { };
        public event System.Action<Vector2, float> LongClick = delegate {};
        public event System.Action<Vector2, float> DigJoystick = delegate {};
        public event System.Action<float, bool> PinchZoomed = delegate {};
        public bool Enabled { get; private set; }
        
        /// <summary>
        /// Index of the finger driving Click, LongClick and Release, or InvalidId while no such
        /// finger is down.
        /// </summary>
        private int _functionalFingerId = InvalidId;
        private int _digJoystickFingerId = InvalidId;
        private ETCJoystick _movementJoystic;
        private ETCJoystick _digJoystic;
        /// <summary>
        /// Shared by the functional finger and the dig joystick: both add deltaTime to it, and it
        /// is reset on the functional finger's release and on the dig joystick's touch-up.
        /// </summary>
        private float _holdTime;
        private bool _moveJoystickHolded;
        private bool _digJoystickHolded;
        private bool _pinchZoomEnabled;
        /// <summary>
        /// Set once a pinch has started, so later frames keep zooming even if a finger moves into a
        /// joystick area.
        /// </summary>
        private bool _inZoom;
        /// <summary>
        /// UpdatePos overwrites only x and y, so z stays 10; ScreenToWorldPoint reads z as the
        /// distance in front of the camera.
        /// </summary>
        private Vector3 _functionalPos = new Vector3(0, 0, 10);

        private void Awake()
        {
            // Subscribed here rather than in Subscribe so that lifting a finger still ends a pinch
            // while input is disabled.
            FingerGestures.OnFingerUp += OnFingerUp;
        }

        private void Update()
        {
            if (Enabled)
            {
                var moveDirection = new Vector2(_movementJoystic.axisX.axisValue, _movementJoystic.axisY.axisValue);
                Move(moveDirection);
            }

            // Can run while disabled, because Disable turns pinch zoom on.
            if (_pinchZoomEnabled)
            {
                PinchZoom();
            }
        }

        private void OnDestroy()
        {
            Unsubscribe();
            FingerGestures.OnFingerUp -= OnFingerUp;
        }

        public void Init(ETCJoystick movementJoystick, ETCJoystick digJoystick)
        {
            _movementJoystic = movementJoystick;
            _digJoystic = digJoystick;
        }
        
        public void Enable()
        {
            Enabled = true;
            // Unsubscribing first keeps repeated Enable calls from attaching the handlers twice.
            Unsubscribe();
            Subscribe();
        }

        public void Disable()
        {
            Enabled = false;
            // While disabled, PinchZoom runs every frame without the joystick-area test, and
            // OnFingerUp leaves this flag set.
            _pinchZoomEnabled = true;
            Unsubscribe();
            // Clearing the held flags and finger ids lets the next Enable start with no finger
            // assigned.
            _digJoystickHolded = false;
            _moveJoystickHolded = false;
            _functionalFingerId = InvalidId;
            _digJoystickFingerId = InvalidId;
        }

        public void SetVisible(bool visible)
        {
            // Forces the movement joystick to Static before changing its visibility; the dig
            // joystick is left as it is.
            _movementJoystic.joystickType = ETCJoystick.JoystickType.Static;
            _movementJoystic.visible = visible;
        }

        public void SetupMovementJoystick(ETCJoystick.JoystickType type, bool visible)
        {
            _movementJoystic.joystickType = type;
            _movementJoystic.visible = visible;
        }

        public void SetupDigJoystick(ETCJoystick.JoystickType type, bool visible)
        {
            _digJoystic.joystickType = type;
            _digJoystic.visible = visible;
        }
        
        private void Subscribe()
        {
            // Marking the dig joystick as held blocks new functional fingers in OnFingerDown and
            // new pinches in PinchZoom.
            _digJoystic.onMoveStart.AddListener(() => _digJoystickHolded = true);
            _digJoystic.onMove.AddListener(val =>
            {
                // Each onMove call adds deltaTime, so DigJoystick receives a normalized direction
                // plus the time the joystick has been moving since its last touch-up.
                _holdTime += Time.deltaTime;
                DigJoystick(val.normalized, _holdTime);
            });
            _digJoystic.onTouchUp.AddListener(() =>
            {
                _holdTime = 0f;
                _digJoystickHolded = false;
            });

            _movementJoystic.onMoveStart.AddListener(() => _moveJoystickHolded = true);
            _movementJoystic.onTouchUp.AddListener(() => _moveJoystickHolded = false);
            
            FingerGestures.OnFingerDown += OnFingerDown;
            FingerGestures.OnFingerDragMove += OnFingerDragMove;
            FingerGestures.OnFingerStationary += OnFingerStationary;
        }

        private void Unsubscribe()
        {
            // RemoveAllListeners drops every listener added from code on these joystick events,
            // not only the ones Subscribe added.
            _digJoystic.onMoveStart.RemoveAllListeners();
            _digJoystic.onMove.RemoveAllListeners();
            _digJoystic.onTouchUp.RemoveAllListeners();
            _movementJoystic.onMoveStart.RemoveAllListeners();
            _movementJoystic.onTouchUp.RemoveAllListeners();
            
            FingerGestures.OnFingerDown -= OnFingerDown;
            FingerGestures.OnFingerDragMove -= OnFingerDragMove;
            FingerGestures.OnFingerStationary -= OnFingerStationary;
        }
        
        /// <summary>
        /// Reuses one Vector3 so the fixed z depth is kept; the caller gets a copy because Vector3
        /// is a struct.
        /// </summary>
        private Vector3 UpdatePos(Vector2 pos)
        {
            _functionalPos.x = pos.x;
            _functionalPos.y = pos.y;
            return _functionalPos;
        }

        private void OnFingerDown(int fingerindex, Vector2 fingerpos)
        {
            if (!Enabled) return;

            // With no functional finger, a touch outside both joystick areas and not over UI
            // claims that role, and a touch inside the dig area is recorded as the dig finger;
            // nothing is claimed while the dig joystick is held.
            if (_functionalFingerId == InvalidId)
            {
                if(_digJoystickHolded)
                    return;

                if (!RectTransformUtility.RectangleContainsScreenPoint(_movementJoystic.userArea, fingerpos) && 
                    !RectTransformUtility.RectangleContainsScreenPoint(_digJoystic.userArea, fingerpos) &&
                    CanAct(fingerindex))
                {
                    _functionalFingerId = fingerindex;
                    Click(Camera.main.ScreenToWorldPoint(UpdatePos(fingerpos)));
                }
                else if (RectTransformUtility.RectangleContainsScreenPoint(_digJoystic.userArea, fingerpos))
                {
                    _digJoystickFingerId = fingerindex;
                }
            }
            else
            {
                // A second finger landing outside the movement area ends the current press:
                // Release is raised at the first finger's current position and pinch zoom is
                // turned on, so the two-finger gesture becomes a pinch.
                if (!RectTransformUtility.RectangleContainsScreenPoint(_movementJoystic.userArea, fingerpos))
                {
                    _holdTime = 0f;
                    Release(Camera.main.ScreenToWorldPoint(UpdatePos(FingerGestures.GetFinger(_functionalFingerId).Position)));
                    _functionalFingerId = InvalidId;
                    _pinchZoomEnabled = true;
                }

                if (RectTransformUtility.RectangleContainsScreenPoint(_digJoystic.userArea, fingerpos))
                {
                    _digJoystickFingerId = fingerindex;
                }
            }
        }

        private void OnFingerUp(int fingerindex, Vector2 fingerpos, float timehelddown)
        {
            if (Enabled)
            {
                // Whichever tracked finger lifts raises Release at the lift point and resets the
                // shared hold time.
                if (_functionalFingerId == fingerindex)
                {
                    _holdTime = 0f;
                    _functionalFingerId = InvalidId;
                    Release(Camera.main.ScreenToWorldPoint(UpdatePos(fingerpos)));
                }
                else if (_digJoystickFingerId == fingerindex)
                {
                    _holdTime = 0f;
                    _digJoystickFingerId = InvalidId;
                    Release(Camera.main.ScreenToWorldPoint(UpdatePos(fingerpos)));
                }
            }

            // Once fewer than two touches remain, PinchZoomed(0, true) marks the end of a pinch;
            // the flag is switched off only while enabled, so with input disabled pinching stays
            // available.
            if(FingerGestures.Touches.Count < 2 && _pinchZoomEnabled)
            {
                if (Enabled)
                {
                    _pinchZoomEnabled = false;
                }
                PinchZoomed(0, true);
                _inZoom = false;
            }
        }

        private void OnFingerDragMove(int fingerindex, Vector2 fingerpos, Vector2 delta)
        {
            if (!Enabled)
                return;

            if (_functionalFingerId == fingerindex)
            {
                // Hold time grows only for the functional finger, on both drag and stationary
                // callbacks, so a moving finger reaches LongClick as a resting one does.
                _holdTime += Time.deltaTime;
                if (_holdTime > Hold)
                {
                    var pos = Camera.main.ScreenToWorldPoint(UpdatePos(FingerGestures.GetFinger(_functionalFingerId).Position));
                    LongClick(pos, _holdTime);
                }
            }
        }
    
        private void OnFingerStationary(int fingerindex, Vector2 fingerpos, float elapsedtime)
        {
            if (!Enabled)
                return;

            if (_functionalFingerId == fingerindex)
            {
                _holdTime += Time.deltaTime;
                if (_holdTime > Hold)
                {
                    var pos = Camera.main.ScreenToWorldPoint(UpdatePos(FingerGestures.GetFinger(_functionalFingerId).Position));
                    LongClick(pos, _holdTime);
                }
            }
        }

        private void PinchZoom()
        {
            if (UnityEngine.Input.touchCount == 2)
            {
                var touchOne = UnityEngine.Input.GetTouch(0);
                var touchTwo = UnityEngine.Input.GetTouch(1);

                if (Enabled)
                {
                    // While enabled, a pinch may not start with either touch in a joystick area or
                    // with the dig joystick held, but one already under way carries on.
                    if (RectTransformUtility.RectangleContainsScreenPoint(_movementJoystic.userArea, touchOne.position) ||
                        RectTransformUtility.RectangleContainsScreenPoint(_digJoystic.userArea, touchOne.position) ||
                        RectTransformUtility.RectangleContainsScreenPoint(_movementJoystic.userArea, touchTwo.position) ||
                        RectTransformUtility.RectangleContainsScreenPoint(_digJoystic.userArea, touchTwo.position) ||
                        _digJoystickHolded)
                    {
                        if(!_inZoom)
                          return;
                    }
                }

                _inZoom = true;
                // deltaPosition is the touch's movement since the last frame, so subtracting it
                // gives the previous position.
                var touchOneLastPos = touchOne.position - touchOne.deltaPosition;
                var touchTwoLastPos = touchTwo.position - touchTwo.deltaPosition;

                var lastTouchGap = (touchOneLastPos - touchTwoLastPos).magnitude;
                var currentGap = (touchOne.position - touchTwo.position).magnitude;
                
                // Positive when the fingers close and negative when they spread: a gap shrinking
                // from 200 to 160 pixels gives 40.
                var delta = lastTouchGap - currentGap;

                PinchZoomed(delta, false);
            }
        }

        private bool CanAct(int index)
        {
            // The finger index is passed as the EventSystem pointer id, so a touch over a UI
            // object does not become a Click.
            return !EventSystem.current.IsPointerOverGameObject(index);
        }
    }
}
