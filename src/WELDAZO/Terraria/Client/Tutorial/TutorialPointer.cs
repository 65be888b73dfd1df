/*
 * Positions a tutorial pointer graphic beside a UI RectTransform or at the screen point of a world
 * position, and hides it while certain windows are open. SetUITarget records the target, pivot and
 * state before it places the pointer, so the banner handler can replay the same placement later.
 * Start subscribes to window and banner events on GameUI and AdvertisingController. Dispose
 * removes those subscriptions; it is not a Unity callback, so it runs only when something calls
 * it. TargetState decides which windows hide the pointer and whether a banner change repositions
 * it.
 */
using WELDAZO.Terraria.Client.GUI;
using Terraria.Enums;
using WELDAZO.Terraria.Client.Advertising;
using Terraria.ThreadPool;
using UnityEngine;
using Utilities;
using Utilities.ThreadPool;

namespace WELDAZO.Terraria.Client.Tutorial
{
    [RequireComponent(typeof(RectTransform))]
    public class TutorialPointer : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the Inspector, this is the transform that SetUITarget moves and rotates;
        /// SetWorldTarget moves transform instead.
        /// </summary>
        [SerializeField] private RectTransform _rectTransform;
        protected Vector3 WorldTargetPos;
        /// <summary>
        /// Holds the state passed by callers. World stops banner changes from repositioning the
        /// pointer, and World or HUD lets an inventory window hide it.
        /// </summary>
        protected TargetState TargetState;
        protected RectTransform CurrentUITarget;
        protected Pivot CurrentPivot;
        
        private void Start()
        {
            GameUI.Instance.WindowOpened += OnSomeWindowOpened;
            GameUI.Instance.SubWindowOpened += OnSomeWindowOpened;
            AdvertisingController.Instance.OnBannerAppearingChanged += OnBannerShown;
        }

        public void Dispose()
        {
            GameUI.Instance.WindowOpened -= OnSomeWindowOpened;
            GameUI.Instance.SubWindowOpened -= OnSomeWindowOpened;
            AdvertisingController.Instance.OnBannerAppearingChanged -= OnBannerShown;
        }

        private void OnSomeWindowOpened(BaseWindow window, bool state)
        {
            // && binds tighter than ||, so the TargetState test applies only to
            // InventoryGroupWindow; the menu, settings and map windows hide the pointer in every
            // state.
            if (window is InGameMenu || window is SettingsWindow || window is WorldMapWindow ||
                window is InventoryGroupWindow && (TargetState == TargetState.World || TargetState == TargetState.HUD))
            {
                // Hides the pointer when the window opens (state true) and shows it again when the
                // window closes.
                gameObject.SetActive(!state);
            }
        }

        private void OnBannerShown()
        {
            // The task is queued with MainThread priority, and the check runs when the task runs,
            // so a target that has been cleared or switched to World by then is not replayed.
            ThreadProcessor.Instance.AddTask(() =>
            {
                if (AdvertisingController.Instance != null && TargetState != TargetState.World && CurrentUITarget != null)
                {
                    // Running placement again recomputes the position from the target's current
                    // layout.
                    SetUITarget(CurrentUITarget, CurrentPivot, TargetState);
                }
            }, Priority.MainThread);
        }

        public virtual void SetUITarget(RectTransform target, Pivot pivot, TargetState targetState)
        {
            // These are stored before the deferred placement so that OnBannerShown can replay it.
            CurrentUITarget = target;
            CurrentPivot = pivot;
            TargetState = targetState;
            
            // Placement runs in the Utils.SkipFrames callback with 1, after this method returns;
            // the lambda captures the target and pivot parameters rather than the fields.
            Utils.SkipFrames(1, () =>
            {
                switch (pivot)
                {
                        // Each side case first snaps to the target's position, then shifts
                        // localPosition by the target's full sizeDelta on that axis and rotates
                        // the pointer; for example, Right with sizeDelta.x 120 moves it 120 units
                        // right and turns it 270 degrees.
                        case Pivot.Top:
                            _rectTransform.position = target.position;
                            _rectTransform.localPosition += new Vector3(0, target.sizeDelta.y);
                            _rectTransform.eulerAngles = Vector3.zero;
                            break;
                        case Pivot.Bottom:
                            _rectTransform.position = target.position;
                            _rectTransform.localPosition -= new Vector3(0, target.sizeDelta.y);
                            _rectTransform.eulerAngles = new Vector3(0, 0, 180);
                            break;
                        case Pivot.Right:
                            _rectTransform.position = target.position;
                            _rectTransform.localPosition += new Vector3(target.sizeDelta.x, 0);
                            _rectTransform.eulerAngles = new Vector3(0, 0, 270);
                            break;
                        case Pivot.Left:
                            _rectTransform.position = target.position;
                            _rectTransform.localPosition -= new Vector3(target.sizeDelta.x, 0);
                            _rectTransform.eulerAngles = new Vector3(0, 0, 90);
                            break;
                        // Center keeps the pointer on the target with no offset or rotation.
                        case Pivot.Center:
                            _rectTransform.position = target.position;
                            _rectTransform.eulerAngles = Vector3.zero;
                            break;
                }
            });
        }

        public void SetWorldTarget(Vector3 worldPos)
        {
            // CurrentUITarget is not cleared here; only the World state stops OnBannerShown from
            // replaying the old UI target.
            TargetState = TargetState.World;
            WorldTargetPos = worldPos;
            // The position is converted once through Camera.main, so the pointer doesn't follow
            // later camera moves unless this is called again.
            transform.position = Camera.main.WorldToScreenPoint(worldPos);
        }
        
        public void Enable()
        {
            // activeInHierarchy is also false when a parent is inactive, and in that case
            // SetActive(true) on this object alone won't make it visible.
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }
        }
        
        public virtual void Disable()
        {
            if (gameObject.activeInHierarchy)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
