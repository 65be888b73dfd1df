/*
 * Shows one oxygen bubble's fill and plays the Bump animation trigger only when the fill amount
 * actually changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELDAZO.Terraria.Client.GUI
{
    public class BubbleViewer : MonoBehaviour
    {
        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private Image _fill;

        public void SetOxygen(float oxygen)
        {
            if(_fill.fillAmount == oxygen) 
                return;

            _fill.fillAmount = oxygen;
            _animator.SetTrigger("Bump");
        }
    }
}
