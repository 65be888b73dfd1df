/*
 * Chest window that moves items between the opened chest and the player's backpack. The chest
 * becomes the window's Backpack, so the base class's swap, stack, split and trash logic works on
 * chest slots. The get, put-all and get-all buttons move items between the two backpacks through
 * TryPutItem. Hide unlocks the chest before the base class closes the window.
 */
using System.Linq;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Entities.Tiles;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using UnityEngine;
using UnityEngine.UI;

namespace WELDAZO.Terraria.Client.GUI
{
    public class ChestWindow : BaseBackpackWindow
    {
        [SerializeField] private Button _putAllButton;
        [SerializeField] private Button _getAllButton;
        [SerializeField] private Button _getButton;

        protected override void Awake()
        {
            base.Awake();

            _putAllButton.onClick.AddListener(OnPutAllClicked);
            _getAllButton.onClick.AddListener(OnGetAllClicked);
            _getButton.onClick.AddListener(OnGetClicked);
        }

        public void Show(IPlayer player, Chest chest)
        {
            // Backpack must be set before the viewer is shown, because the viewer is filled from
            // it.
            Backpack = chest;
            Show(player);
            _backpackViewer.Show(Backpack);
            UpdateButtons();
        }

        public override void Hide()
        {
            (Backpack as Chest).UnLock();
            base.Hide();
        }

        protected override void UpdateButtons()
        {
            base.UpdateButtons();
            // The get button is shown for any selected slot that holds an item.
            _getButton.gameObject.SetActive(SelectedViewer != null && SelectedViewer.Item != null);
        }

        private void OnGetClicked()
        {
            TryPutItem(SelectedViewer.Item, Backpack, Player.Backpack, OriginOfItem.Chest);

            // When the whole stack has moved, the slot is empty and the selection is dropped.
            if (SelectedViewer.Item == null)
                Deselect();

            UpdateButtons();
        }

        private void OnPutAllClicked()
        {
            // The list is copied so that moving items does not change the collection being looped
            // over. Each item is then fetched again from the live backpack by its BackpackId.
            var items = Player.Backpack.Items.ToList();

            // The loop starts at index 6, so the first six slots of the player's backpack are
            // never put into the chest.
            for (int i = 6; i < items.Count; i++)
            {
                if (items[i] == null)
                    continue;

                TryPutItem(Player.Backpack.Items.FirstOrDefault(it => it != null && it.BackpackId == items[i].BackpackId), Player.Backpack, Backpack, OriginOfItem.Backpack);
            }

            UpdateButtons();
        }

        private void OnGetAllClicked()
        {
            var items = Backpack.Items.ToList();

            foreach (var item in items)
            {
                if (item == null)
                    continue;

                TryPutItem(Backpack.Items.FirstOrDefault(it => it != null && it.BackpackId == item.BackpackId), Backpack, Player.Backpack, OriginOfItem.Chest);
            }

            if (SelectedViewer == null || SelectedViewer.Item == null)
                Deselect();

            UpdateButtons();
        }

        private void TryPutItem(Item item, IBackpack from, IBackpack to, OriginOfItem origin)
        {
            // Moves whatever fits into the target. Example: a stack of 20 with room for 12 adds 12
            // to the target, removes 12 from the source and leaves 8 in place. With no room at
            // all, nothing happens.
            int possibleToSwap = Helper.CanSwapCount(item, to);

            if (possibleToSwap >= item.StackCount)
            {
                to.AddItem(item, item.StackCount, origin);
                from.RemoveItem(item, item.StackCount, true);
            }
            else if (possibleToSwap > 0)
            {
                int left = item.StackCount - possibleToSwap;
                to.AddItem(item, possibleToSwap, origin);
                from.RemoveItem(item, possibleToSwap, true);
                item.StackCount = left;
            }
        }
    }
}
