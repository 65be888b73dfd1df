/*
 * Draws one heart whose fill snaps to quarter steps of its own capacity. It uses a red or a gold
 * fill image, chosen by that capacity, and plays a bump animation when the shown quarter changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELDAZO.Terraria.Client.GUI
{
    public class HeartViewer : MonoBehaviour
    {
        [SerializeField] private Animator _animator;

        [SerializeField] private Image _redFill;
        [SerializeField] private Image _goldFill;

        private Image _activeFill;
        public int MaxValue { get; private set; }

        public void Init(int maxValue, int redValue, int goldenValue)
        {
            MaxValue = maxValue;
            // A capacity equal to neither value leaves both images and _activeFill as they were.
            if (MaxValue == redValue)
            {
                _redFill.gameObject.SetActive(true);
                _goldFill.gameObject.SetActive(false);
                _activeFill = _redFill;
            }
            else if (MaxValue == goldenValue)
            {
                _redFill.gameObject.SetActive(false);
                _goldFill.gameObject.SetActive(true);
                _activeFill = _goldFill;
            }
        }

        public void SetHealth(float health)
        {
            float newValue = 0;
            
            if (health <= 0)
            {
                newValue = 0;
            }
            else if (health <= MaxValue / 4)
            {
                newValue = 0.25f;
            }
            else if (health <= MaxValue / 2)
            {
                newValue = 0.5f;
            }
            else if (health <= MaxValue * 3 / 4)
            {
                newValue = 0.75f;
            }
            else
            {
                newValue = 1;
            }

            // The bump only fires when the displayed quarter actually changes.
            if (_activeFill.fillAmount != newValue)
            {
                _activeFill.fillAmount = newValue;
                _animator.SetTrigger("Bump");
            }
        }
    }
}
