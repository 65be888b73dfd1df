/*
 * Yes/no dialog: Show(text) sets the question, the no button and the back action hide it, and yes
 * hides it and then raises YesClicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
    public class ConfirmWindow : BaseWindow
    {
        [SerializeField] private Text _text;
        [SerializeField] private Button _yesButton;
        [SerializeField] private Button _noButton;

        public event Action YesClicked = delegate { };

        protected override void Awake()
        {
            base.Awake();
            BackClicked += w => Hide();
            _noButton.onClick.AddListener(Hide);
            _yesButton.onClick.AddListener(() =>
            {
                // Hiding first means YesClicked handlers run with the dialog already closed.
                Hide();
                YesClicked();
            });
        }

        public void Show(string text)
        {
            _text.text = text;
            Show();
        }
    }
}
