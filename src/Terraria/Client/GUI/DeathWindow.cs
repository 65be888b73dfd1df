/*
 * Death screen window that turns clicks on its respawn and main-menu buttons into events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Terraria.Client.GUI
{
    public class DeathWindow : BaseWindow
    {
        [SerializeField] private Button _respawnButton;
        [SerializeField] private Button _toMainMenuButton;

        /// <summary>
        /// Empty default delegates let the button listeners raise these events with no subscribers
        /// and without a null check.
        /// </summary>
        public event Action RespawnClicked = delegate { };
        public event Action ToMainMenuClicked = delegate { };

        protected override void Awake()
        {
            base.Awake();
            _respawnButton.onClick.AddListener(() => RespawnClicked());
            _toMainMenuButton.onClick.AddListener(() => ToMainMenuClicked());
        }
    }
}
