/*
 * Teleports the player client to integer coordinates typed into two fields when the button is
 * clicked; if either field is empty, nothing happens.
 */
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
    using UnityEngine;
    using UnityEngine.UI;

    public class DebugTeleport : DebugPanel
    {
        [SerializeField] private InputField _xInputField;
        [SerializeField] private InputField _yInputField;
        [SerializeField] private Button _teleportButton;

        private void Start()
        {
            _teleportButton.onClick.AddListener(Teleport);
        }

        private void Teleport()
        {
            if (string.IsNullOrEmpty(_xInputField.text) || string.IsNullOrEmpty(_yInputField.text))
            {
                return;
            }

            // Text that is not an integer makes int.Parse throw, so no teleport takes place.
            int x = int.Parse(_xInputField.text);
            int y = int.Parse(_yInputField.text);
            PlayerClient.Teleport(new Vector2i(x, y), null);
        }
    }
}
