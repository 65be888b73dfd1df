/*
 * Lifts one RectTransform above the rest of the UI by giving it its own Canvas, with override
 * sorting at order 5, and a GraphicRaycaster. The protector's own GameObject is shown while a rect
 * is protected.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class MonkeyProtector : MonoBehaviour
    {
        private RectTransform _protectedTransform;

        public void Protect(RectTransform rectTransform)
        {
            // Protecting a new rect first strips the components added to the previous one; Unity's
            // Destroy takes effect at the end of the frame.
            if (_protectedTransform != null)
            {
                Destroy(_protectedTransform.GetComponent<GraphicRaycaster>());
                Destroy(_protectedTransform.GetComponent<Canvas>());
            }

            if (rectTransform != null)
            {
                _protectedTransform = rectTransform;

                var canvas = _protectedTransform.gameObject.AddComponent<Canvas>();
                canvas.overrideSorting = true;
                canvas.sortingOrder = 5;
                _protectedTransform.gameObject.AddComponent<GraphicRaycaster>();
                gameObject.SetActive(true);
            }
        }

        public void DisableProtection()
        {
            if (_protectedTransform != null)
            {
                Destroy(_protectedTransform.GetComponent<GraphicRaycaster>());
                Destroy(_protectedTransform.GetComponent<Canvas>());
            }

            gameObject.SetActive(false);
        }
    }
}
