/*
 * Exposes a serialized UITargetData from a component on a RectTransform object.
 */
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Tutorial
{
    [RequireComponent(typeof(RectTransform))]
    public class UITutorialTarget : MonoBehaviour
    {
        [SerializeField]
        private UITargetData _uiTargetData;
        
        public UITargetData UiTargetData => _uiTargetData;
    }
}
