/*
 * Main menu view whose buttons forward clicks as events for other code to handle, except
 * achievements, which calls the game-centre controller directly. The achievements button's parent
 * is shown only while that controller reports a connection. This is checked once in Awake and then
 * updated on each Connected event.
 */
namespace WELDAZO.Terraria.Client.GUI
{
    using ServiceLocator;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using global::Utilities;

    /// <summary>
    /// Class view for the menu window
    /// </summary>
    public class PlayWindow : BaseWindow
    {
        /// <summary>
        /// Each event starts with an empty handler, so raising it never fails when nobody has
        /// subscribed.
        /// </summary>
        public event Action PlayClicked = () => { };
        public event Action TutorialClicked = () => { };
        public event Action SettingsClicked = () => { };
        public event Action SelectLanguageClicked = () => { };

        #region Fields

        [SerializeField] private Button _playButton;
        [SerializeField] private Button _tutorialButton;
        [SerializeField] private Button _optionsButton;
        [SerializeField] private Button _achievementsButton;
        [SerializeField] private Button _languageButton;

        #endregion Fields

        #region UnityMethods

        protected override void Awake()
        {
            base.Awake();
            Main.Instance.GameCenterController.Connected += OnGameCenterConnected;
            // The lambdas read the event only when clicked, so handlers added after Awake are
            // still called.
            this._playButton.onClick.AddListener(() => { this.PlayClicked(); });
            this._tutorialButton.onClick.AddListener(() => { this.TutorialClicked(); });
            this._optionsButton.onClick.AddListener(() => { this.SettingsClicked(); });
            this._achievementsButton.onClick.AddListener(Main.Instance.GameCenterController.ShowAchievements);
            this._languageButton.onClick.AddListener(() => { this.SelectLanguageClicked(); });
            _achievementsButton.transform.parent.gameObject.SetActive(Main.Instance.GameCenterController.IsConnected);
        }

        private void OnDestroy()
        {
            // Removes the handler so the controller keeps no reference to this destroyed window.
            Main.Instance.GameCenterController.Connected -= OnGameCenterConnected;
        }

        #endregion UnityMethods

        private void OnGameCenterConnected(bool connected) => _achievementsButton.transform.parent.gameObject.SetActive(connected);
    }
}
