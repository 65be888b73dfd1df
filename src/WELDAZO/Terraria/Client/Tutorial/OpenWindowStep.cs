/*
 * Completes when a window of the exact given type reports the wanted open or closed state. One
 * handler listens to both top-level and sub-window events.
 */
using System;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class OpenWindowStep : TutorialStepBase
    {
        private Type _conditionWindow;
        /// <summary>
        /// True waits for the window to open, false for it to close.
        /// </summary>
        private bool _isOpen;
        public OpenWindowStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description, Type conditionWindow, bool isOpen) : base(tutorialController, tutorialUiTarget, description)
        {
            _conditionWindow = conditionWindow;
            _isOpen = isOpen;
        }

        public override void Start()
        {
            base.Start();
            GUI.GameUI.Instance.WindowOpened += OnWindowOpened;
            GUI.GameUI.Instance.SubWindowOpened += OnWindowOpened;
        }

        public override void Skip()
        {
            GUI.GameUI.Instance.WindowOpened -= OnWindowOpened;
            GUI.GameUI.Instance.SubWindowOpened -= OnWindowOpened;
            base.Skip();
        }

        private void OnWindowOpened(BaseWindow window, bool isOpen)
        {
            // GetType equality means a subclass of _conditionWindow does not match. Other windows
            // and the opposite state leave the handlers attached.
            if (window.GetType() == _conditionWindow && _isOpen == isOpen)
            {
                GUI.GameUI.Instance.WindowOpened -= OnWindowOpened;
                GUI.GameUI.Instance.SubWindowOpened -= OnWindowOpened;

                RaiseComplete();
            }
        }
    }
}
