/*
 * Base for UI windows that shows and hides its GameObject and reports open, close, back and state
 * changes through events. Show and Hide set IsOpen, and its setter raises OnOpen or OnClose,
 * followed by StateTriggered.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Utilities
{
    public class BaseWindow : MonoBehaviour
    {
        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event Action OnClose = () => { };
        public event Action OnOpen = () => { };
        public event Action<BaseWindow> BackClicked = (a) => { };
        public event Action<BaseWindow> StateTriggered = (a) => { };
        [SerializeField] private Button _backButton;

        private bool _isOpen;
        public bool IsOpen
        {
            get { return _isOpen; }
            protected set
            {
                // The first assignment always passes this check, even when it sets false over the
                // initial false. A window hidden before it was ever shown therefore still raises
                // OnClose and StateTriggered once. After that, only real changes raise events.
                if (value == _isOpen && _firstRun == false) return;
                _firstRun = false;
                _isOpen = value;
                if (!_isOpen) OnClose();
                if (_isOpen) OnOpen();
                StateTriggered(this);
            }
        }

        private bool _firstRun = true;

        protected virtual void Awake()
        {
            if (_backButton != null)
            {
                // Wired only when a back button is assigned in the inspector.
                _backButton.onClick.AddListener(() => { BackClicked(this); });
            }
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            IsOpen = true;
        }


        public virtual void Hide()
        {
            gameObject.SetActive(false);
            IsOpen = false;
        }

        /// <summary>
        /// Raises the same BackClicked event as the back button, for callers that detect a back
        /// press some other way.
        /// </summary>
        public void RaiseSystemBackButtonClicked()
        {
            BackClicked(this);
        }
    }
}
