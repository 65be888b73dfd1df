/*
 * Toggles a debug panel by firing the Animator's Show or Hide trigger on each button click,
 * tracking the state in _isShowed and rotating the button while the panel is open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELDAZO.Terraria.Client.GUI
{
    public class DebugPanelViewer : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private Animator _animator;
        private bool _isShowed;

        private void Start()
        {
            _button.onClick.AddListener(OnButtonClicked);
            // Start resets the rotation so the button matches the hidden state _isShowed begins
            // with.
            _button.rectTransform().localRotation = Quaternion.identity;
        }

        private void OnButtonClicked()
        {
            if (_isShowed)
            {
                _isShowed = false;
                _animator.SetTrigger("Hide");
                _button.rectTransform().localRotation = Quaternion.identity;
            }
            else
            {
                _isShowed = true;
                _animator.SetTrigger("Show");
                _button.rectTransform().localRotation = new Quaternion(0, 0, 0.5f, 0);
            }
        }
    }
}
