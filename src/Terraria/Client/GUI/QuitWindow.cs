/*
 * Confirmation window for leaving the game: the quit button exits the application and the cancel
 * button raises the base window's system back-button event.
 */
namespace Terraria.Client.GUI
{
    using UnityEngine;
    using UnityEngine.UI;
    using Utilities;

    public class QuitWindow : BaseWindow
    {
        [SerializeField] private Button _quitButton;
        [SerializeField] private Button _cancelButton;

        private void Start()
        {
            this._quitButton.onClick.AddListener(this.OnQuit);
            this._cancelButton.onClick.AddListener(this.RaiseSystemBackButtonClicked);
        }

        private void OnQuit()
        {
            Application.Quit();
        }
    }
}
