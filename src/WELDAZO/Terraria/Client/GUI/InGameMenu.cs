/*
 * Pause menu that turns its four buttons into events for the owner to handle. Each event starts
 * with an empty handler, so a click works even with no subscriber. Start hides the world map
 * button's container when the world map window reports the map as disabled.
 */
using System;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
    public class InGameMenu : BaseWindow
    {
        [SerializeField]
        private Button _backToGameButton;
        [SerializeField]
        private Button _settingsButton;
        [SerializeField]
        private Button _worldMapButton;
        [SerializeField]
        private Button _toMainMenuButton;

        public event Action OpenSettingsClicked;
        public event Action ToMainMenuClicked;
        public event Action BackToGameClicked;
        public event Action WorldMapClicked;

        public InGameMenu()
        {
            OpenSettingsClicked = () => { };
            ToMainMenuClicked = () => { };
            BackToGameClicked = () => { };
            WorldMapClicked = () => { };
        }

        private void Start()
        {
            // The button's parent is toggled so that its container disappears with it. The flag is
            // read once, in Start.
            _worldMapButton.transform.parent.gameObject.SetActive(GameUI.Instance.WorldMapWindow.MapEnabled);

            _backToGameButton.onClick.AddListener(() => BackToGameClicked());
            _settingsButton.onClick.AddListener(() =>
            {
                OpenSettingsClicked();
                // Only the settings button hides this menu itself; the other buttons leave hiding
                // to their subscribers.
                Hide();
            });
            _toMainMenuButton.onClick.AddListener(() => ToMainMenuClicked());
            _worldMapButton.onClick.AddListener(() => WorldMapClicked());
        }
    }
}
