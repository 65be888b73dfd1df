/*
 * Trash slot that pairs a button with an item viewer. Init shows an item with its count and Clear
 * empties the viewer. Enable switches the button's interactivity, and clicks raise Clicked, which
 * starts with an empty handler.
 */
using System;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using UnityEngine.UI;

namespace WELDAZO.Terraria.Client.GUI
{
    public class TrashButton : MonoBehaviour
    {
        [SerializeField]
        private Button _trashButton;
        [SerializeField]
        private SelectedItemViewer _itemViewer;

        public event Action Clicked;

        /// <summary>
        /// Read from the viewer, so it reflects the last Init or Clear call.
        /// </summary>
        public Item Item => _itemViewer.Item;

        public TrashButton()
        {
            Clicked = () => { };
        }

        private void Awake()
        {
            _trashButton.onClick.AddListener(() => Clicked());
        }

        public void Enable(bool enabled)
        {
            _trashButton.interactable = enabled;
        }

        public void Init(Item item)
        {
            _itemViewer.Init(item);
            _itemViewer.ShowCount();
        }

        public void Clear()
        {
            _itemViewer.ClearViewer();
        }
    }
}
