/*
 * Shows an averaged frame rate in a UI Text, refreshed every half second, and follows the ShowFPS
 * preference: it subscribes in Start, applies the current value at once, and unsubscribes in
 * OnDestroy.
 */
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using UnityEngine.UI;

namespace WELDAZO.Terraria.Client.GUI
{
    public class FPSDisplay : MonoBehaviour
    {
        [SerializeField]
        private Text _text;

        private const float UpdateInterval = 0.5f;
        private float _elapsed;
        private int _frames;

        private void Start()
        {
            Main.Instance.PrefsManager.ShowFPSComponent.ValueChanged += OnShowFPSChanged;
            OnShowFPSChanged(Main.Instance.PrefsManager.ShowFPSComponent.Get());
        }

        private void OnDestroy()
        {
            // The handler is removed only while Main.Instance is still non-null.
            if (Main.Instance != null)
            {
                Main.Instance.PrefsManager.ShowFPSComponent.ValueChanged -= OnShowFPSChanged;
            }
        }

        private void Update()
        {
            _elapsed += Time.deltaTime;
            _frames++;
            if (_elapsed >= UpdateInterval)
            {
                // This is the average over the window: e.g. 29 frames in 0.5 seconds gives
                // round(58) = 58 FPS, and then both counters restart.
                _text.text = string.Format("{0} FPS", Mathf.RoundToInt(_frames / _elapsed));
                _elapsed = 0f;
                _frames = 0;
            }
        }

        private void OnShowFPSChanged(bool show)
        {
            _text.gameObject.SetActive(show);
            // Disabling the component stops Update, so counting pauses while the text is hidden.
            enabled = show;
        }
    }
}
