/*
 * Button that, besides its normal click, raises ButtonPressed repeatedly while it is held down,
 * checked once per frame in Update.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WELDAZO.Utilities
{
    public class MyButton : Button
    {
        [SerializeField] private float _holdDelay = 0.1f;

        private bool _isPressed;
        private float _lastTimeSend = 0;

        public event Action ButtonPressed = () => { };

        public override void OnPointerDown(PointerEventData eventData)
        {
            _isPressed = true;
            // Starting the timer at press time means the first ButtonPressed comes only after the
            // hold delay has passed, not on the press itself.
            _lastTimeSend = Time.time;
            base.OnPointerDown(eventData);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            _isPressed = false;
            base.OnPointerUp(eventData);
        }

        private void Update()
        {
            if (_isPressed)
            {
                // The comparison is strictly greater, so repeats are spaced by at least
                // _holdDelay, rounded up to whole frames. For example, with 0.1 s and frames every
                // 0.05 s, events fire about every 0.15 s.
                if (Time.time - _lastTimeSend > _holdDelay)
                {
                    ButtonPressed();
                    _lastTimeSend = Time.time;
                }
            }
        }
    }
}
