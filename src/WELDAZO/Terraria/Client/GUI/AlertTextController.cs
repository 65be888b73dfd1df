/*
 * Shows a short alert for two seconds, either in a Text field the caller supplies or in this
 * component's own field with a background. ShowAlert clears the text of the previous alert target
 * and picks the new target. It moves the background to an anchor chosen by InfoView, stops any
 * running alert coroutine and starts a new one. The coroutine writes the text, waits, then clears
 * the text and the background. _alertText is shared by both, so only the latest target gets
 * cleared.
 */
using System.Collections;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.UI;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Client.GUI
{
    public class AlertTextController : MonoBehaviour
    {
        [SerializeField] private Text _alertTextField;
        [SerializeField] private Image _alertTextFieldBackground;
        [SerializeField] private RectTransform _fromBackpack;
        [SerializeField] private RectTransform _aboveHotbar;

        private IEnumerator _alertCor;
        private Text _alertText;

        public void ShowAlert(Text textField, string text, InfoView info)
        {
            // Cancel previous alert
            if (_alertText != null)
            {
                _alertText.text = string.Empty;
            }
            
            // The background is only enabled for this component's own field, not for a
            // caller-supplied one.
            bool showSubstrate = textField == null;
            _alertText = textField ?? _alertTextField;

            // Any other InfoView value leaves the background where it was.
            switch (info)
            {
                case InfoView.FromBackpack:
                    _alertTextFieldBackground.transform.position = _fromBackpack.transform.position;
                    break;
                
                case InfoView.AboveHotbar:
                    _alertTextFieldBackground.transform.position = _aboveHotbar.transform.position;
                    break;
            }
            
            // Stopping the old coroutine keeps its pending two-second clear from wiping the new
            // alert early.
            if (_alertCor != null)
                StopCoroutine(_alertCor);

            _alertCor = ShowAlertCor(text, showSubstrate);
            StartCoroutine(_alertCor);
        }

        private IEnumerator ShowAlertCor(string text, bool showSubstrate)
        {
            _alertText.text = text;
            _alertTextFieldBackground.enabled = showSubstrate;
            yield return new WaitForSeconds(2f);
            _alertText.text = string.Empty;
            _alertTextFieldBackground.enabled = false;
        }

    }
}
