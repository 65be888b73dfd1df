/*
 * A confirmation dialog for deleting either a world or a player. Each Show overload fills in the
 * name, icon and localized prompt, stores its target and then opens the window. The delete button
 * raises WorldDeleted or PlayerDeleted for whichever target is stored. Hide clears both targets,
 * so a delete click only acts on a target set by a Show since the last Hide.
 */
using Terraria.Entities;
using Terraria.Enums;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using System;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
    public class DeleteWindow : BaseWindow
    {
        [SerializeField]
        private Button _deleteButton;

        [SerializeField]
        private Button _cancelButton;

        [SerializeField]
        private Text _confirmText;

        [SerializeField]
        private Text _name;

        [SerializeField]
        private Text _lastTimePlayed;

        [SerializeField]
        private Image _icon;

        [SerializeField]
        private Sprite _playerIcon;
        [SerializeField]
        private Sprite _worldIcon;

        /// <summary>
        /// Both events start with empty handlers, so they can be invoked without a null check even
        /// when nothing has subscribed.
        /// </summary>
        public event Action<WorldData> WorldDeleted = a => {};
        public event Action<PlayerData> PlayerDeleted = a => {};

        private WorldData _worldData;
        private PlayerData _playerData;
        
        private void Start()
        {
            _cancelButton.onClick.AddListener(RaiseSystemBackButtonClicked);
            // Raises an event for each target that the Show calls have stored. If neither target
            // is stored, the click does nothing.
            _deleteButton.onClick.AddListener(() =>
            {
                if (_worldData != null)
                {
                    WorldDeleted(_worldData);
                }
                if (_playerData != null)
                {
                    PlayerDeleted(_playerData);
                }
            });
        }

        public override void Hide()
        {
            base.Hide();
            // Clearing both targets after hiding stops a later delete click from firing for a
            // stale world or player.
            _worldData = null;
            _playerData = null;
        }

        public void Show(WorldData worldData)
        {
            // Each UI reference is optional. A missing one is skipped, so the component works on
            // layouts that lack some of these elements.
            if(_icon != null)
                _icon.sprite = _worldIcon;

            if(_name != null)
                _name.text = worldData.WorldName;
            _worldData = worldData;
            
            // The localized DeleteWorld text uses '*' as a placeholder, and every '*' is replaced
            // by the quoted world name. For example, "Delete *?" with the name Alpha becomes
            // Delete 'Alpha'?.
            if (_confirmText != null)
                _confirmText.text = string.Format("{0}",
                    ServiceLocator.Main.Instance.LocalizationController.GetDescription(UIText.DeleteWorld).Replace("*",
                        string.Format("'{0}'", worldData.WorldName)));
            Show();
        }

        public void Show(PlayerData playerData)
        {
            // LastTimePlayed is passed to the DateTime constructor as a tick count and printed in
            // the current culture's default format.
            if (_lastTimePlayed != null)
                _lastTimePlayed.text = new DateTime(playerData.LastTimePlayed).ToString();

            if (_name != null)
                _name.text = playerData.Name;
            if(_icon != null)
                _icon.sprite = _playerIcon;

            _playerData = playerData;
            if (_confirmText != null)
                _confirmText.text = string.Format("{0}",
                    ServiceLocator.Main.Instance.LocalizationController.GetDescription(UIText.DeletePlayer).Replace("*",
                        string.Format("'{0}'", playerData.Name)));

            Show();
        }
    }
}
