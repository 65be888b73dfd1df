/*
 * Shows a fill bar for a creature's health only while it is damaged but still alive. The bar hides
 * at full health or at zero, and the fill is tinted by the fraction of health left. All instances
 * share one material, which the first Awake creates from its child image's material.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Terraria.Client.GUI
{
    public class HealthbarViewer : MonoBehaviour
    {
        [SerializeField] private Image _fillImage;

        /// <summary>
        /// Static, so one copy serves every health bar: the first Awake creates it and later
        /// instances reuse it.
        /// </summary>
        private static Material _healthbarMaterial;
        private Color32 _green = new Color32(106, 230, 5, 255);
        private Color32 _yellow = new Color32(236, 196, 5, 255);
        private Color32 _red = new Color32(193, 8, 8, 255);

        private void Awake()
        {
            var image = GetComponentInChildren<Image>();
            if (_healthbarMaterial == null)
            {
                _healthbarMaterial = new Material(image.material);
            }
            
            // Each instance sets this on the shared material, so every bar ends up with the same
            // value.
            _healthbarMaterial.SetVector("_BlockLight", new Vector4(1,0,1,0));
            image.material = _healthbarMaterial;
            _fillImage.material = _healthbarMaterial;
        }

        public void UpdateHealth(float current, float max)
        {
            // Full health hides the bar, the same as zero or below.
            if (current < max && current > 0)
            {
                if (!gameObject.activeInHierarchy)
                {
                    gameObject.SetActive(true);
                }
                var temp = current / max;
                _fillImage.fillAmount = Mathf.Clamp(temp, 0, max);
                // Example: 30 of 100 gives 0.3, which is above 0.2 but not above 0.5, so the fill
                // turns yellow.
                if (temp > 0.5)
                {
                    _fillImage.color = _green;
                }
                else if (temp > 0.2)
                {
                    _fillImage.color = _yellow;
                }
                else
                {
                    _fillImage.color = _red;
                }
            }
            else
            {
                if (gameObject.activeInHierarchy)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
