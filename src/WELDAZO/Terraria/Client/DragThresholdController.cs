/*
 * Raises the UI drag threshold once at start in proportion to screen density, and never lowers it
 * below the configured pixel value.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace WELDAZO.Terraria.Client
{
    public class DragThresholdController : MonoBehaviour
    {
        private void Start()
        {
            int dragTreshold = EventSystem.current.pixelDragThreshold;
            // Scales against a 160 dpi baseline: a threshold of 10 at 320 dpi becomes 20. If
            // Screen.dpi reports 0 or a low density, Max keeps the original value.
            EventSystem.current.pixelDragThreshold = Mathf.Max(dragTreshold,
                (int) (dragTreshold * Screen.dpi / 160f));
        }
    }
}
