/*
 * Draws the oxygen meter as a row of bubble views cloned from a template. It subscribes to the
 * stats controller's oxygen changes, grows the row up to the maximum, and marks the first current
 * bubbles full and the rest empty.
 */
using WELDAZO.Terraria.Entities;
using UnityEngine;

namespace WELDAZO.Terraria.Client.GUI
{
    public class BubblesController : MonoBehaviour
    {
        [SerializeField]
        private BubbleViewer _bubbleViewer;

        private System.Collections.Generic.List<BubbleViewer> _bubbleViewers = new System.Collections.Generic.List<BubbleViewer>();

        public void Init(PlayerStatsController statsController)
        {
            statsController.OxygenChanged += OnOxygenChanged;
            // Applies the present values right away, so the row is correct before the first change
            // event arrives.
            OnOxygenChanged(statsController.Oxygen, statsController.MaxOxygen);
        }

        private void OnOxygenChanged(int current, int max)
        {
            while(_bubbleViewers.Count < max)
            {
                var bubble = Instantiate(_bubbleViewer, transform, false);
                _bubbleViewers.Add(bubble);
            }

            foreach(var bubbleViewer in _bubbleViewers)
            {
                // A full tank hides every bubble; e.g. 10 of 10 hides all ten, while 3 of 10 shows
                // three full and seven empty.
                if(current == max)
                {
                    bubbleViewer.gameObject.SetActive(false);
                    continue;
                }

                if(!bubbleViewer.gameObject.activeInHierarchy)
                {
                    bubbleViewer.gameObject.SetActive(true);
                }

                if(current >= 1)
                {
                    bubbleViewer.SetOxygen(1);
                    current--;
                }
                else
                {
                    bubbleViewer.SetOxygen(0);
                }
            }
        }
    }
}
