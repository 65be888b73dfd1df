/*
 * Test-session helpers that drive the inventory through the same UI the player uses. They tap
 * toggles, slot viewers and named buttons, then advance one frame so each tap takes effect before
 * the next step reads state. Setup helpers such as Give and EmptyBackpack change the backpack
 * directly. Hold, PlaceStation and TakeInHand combine both, moving an item into slot
 * FreeHotbarSlot before selecting it. One hotbar button toggles the inventory, so the opener
 * closes it first to start from a known state. Lookups use LINQ First and Single, so a missing
 * view fails the test with an exception.
 */
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;

namespace Terraria.Tests
{
    public sealed partial class GameSession
    {
        /// <summary>
        /// Backpack index 5, the slot PlaceStation and Hold use to put an item on the hotbar before
        /// selecting it; whatever is already there is overwritten or swapped out.
        /// </summary>
        private const int FreeHotbarSlot = 5;

        public InventoryGroupWindow Inventory => GameUI.Instance.InventoryWindow;

        /// <summary>
        /// keep lists item ids to leave in place; with none given, every non-null stack is removed
        /// in full. The inventory is closed first, and ToList snapshots the matches so RemoveItem
        /// does not change the sequence being iterated.
        /// </summary>
        public void EmptyBackpack(params ItemId[] keep)
        {
            CloseInventory();
            foreach (Item item in Player.Backpack.Items.Where(i => i != null && !keep.Contains(i.ItemId)).ToList())
            {
                Player.Backpack.RemoveItem(item, item.StackCount, true);
            }
        }

        /// <summary>
        /// slot defaults to -1 and is passed through unchanged. Tests give an explicit index to put
        /// the stack in that backpack slot, as the swap and split tests then read Items[index].
        /// </summary>
        public void Give(ItemId itemId, int count, int slot = -1)
        {
            Player.Backpack.AddItem(ItemSet.GetItem(itemId), count, OriginOfItem.Generated, slot);
        }

        /// <summary>
        /// dx is a horizontal tile offset from the player's position. The station is put in slot 5
        /// and selected so Build uses it, and the assertion fails the test if the build is refused.
        /// </summary>
        public void PlaceStation(ItemId station, int dx, MoveDirection direction)
        {
            Give(station, 1, FreeHotbarSlot);
            SelectHotbarSlot(FreeHotbarSlot);
            Assert.IsTrue(Player.PlayerController.Build(Player.CurrentPosWorld + new Vector2i(dx, 0), direction), $"{station} not built");
            Step();
        }

        public void OpenInventory()
        {
            // The same hotbar button opens and closes the inventory, so closing first makes this
            // tap always open it.
            CloseInventory();
            Tap(Player.PlayerHud.HotbarViewer, "_inventoryButtonPrefab(Clone)");
        }

        public void OpenCraft(string tab = null)
        {
            OpenInventory();
            TapToggle(Inventory, "_craftToggle");
            if (tab != null)
            {
                TapToggle(Find<CraftWindow>(), tab);
            }
        }

        public void CloseInventory()
        {
            // Tapping only when open keeps the toggle button from reopening a closed inventory.
            if (Inventory.IsOpen)
            {
                Tap(Player.PlayerHud.HotbarViewer, "_inventoryButtonPrefab(Clone)");
            }
        }

        /// <summary>
        /// Finds the toggle by GameObject name under view; First throws if no child toggle has that
        /// name. OnPointerClick is called with null event data, then one frame is stepped so the UI
        /// reacts before the caller continues.
        /// </summary>
        public void TapToggle(Component view, string toggle)
        {
            view.GetComponentsInChildren<Toggle>().First(t => t.name == toggle).OnPointerClick(null);
            Step();
        }

        public void TapSlot(SelectedItemViewer viewer)
        {
            viewer.Toggle.OnPointerClick(null);
            Step();
        }

        public void SelectHotbarSlot(int slot)
        {
            TapSlot(Player.PlayerHud.HotbarViewer.GetSlot(slot));
        }

        public void TakeInHand(ItemId itemId)
        {
            // GetSlot by item gives null when the item is not on the hotbar, which the assertion
            // turns into a readable failure. After the tap, the held item must match.
            SelectedItemViewer slot = Player.PlayerHud.HotbarViewer.GetSlot(itemId);
            Assert.IsNotNull(slot, $"{itemId} not in the hotbar");
            TapSlot(slot);
            Assert.AreEqual(itemId, Player.ItemInHand.ItemId);
        }

        public void Hold(ItemId itemId)
        {
            // Gives one only when none is carried, then finds the first backpack index holding it.
            // For example, a torch at index 12 is swapped into index 5, while one already at 0 to
            // 5 stays where it is before TakeInHand.
            if (Count(itemId) == 0)
            {
                Give(itemId, 1);
            }

            int slot = Player.Backpack.Items.ToList().FindIndex(item => item != null && item.ItemId == itemId);
            if (slot > FreeHotbarSlot)
            {
                Player.Backpack.SwapItems(slot, FreeHotbarSlot, OriginOfItem.Backpack);
            }

            TakeInHand(itemId);
        }

        /// <summary>
        /// Needs the inventory open: the item's viewer is found in the backpack view and selected,
        /// then the window's equip button is tapped.
        /// </summary>
        public void Equip(ItemId itemId)
        {
            TapSlot(Shown<BackpackViewer>(itemId));
            Tap<BackpackWindow>("_equipButton");
        }

        public void Disarm(ItemId itemId)
        {
            // Switches to the equipment tab first, since the equipped item is shown there and not
            // in the backpack view.
            TapToggle(Inventory, "_equipmentToggle");
            TapSlot(Shown<EquipmentWindow>(itemId));
            Tap<EquipmentWindow>("_disarmButton");
        }

        public SelectedItemViewer BackpackSlot(int slot)
        {
            // Single throws unless exactly one backpack slot viewer has this SlotId.
            return Find<BackpackWindow>().GetComponentInChildren<BackpackViewer>().GetComponentsInChildren<SelectedItemViewer>().Single(v => v.SlotId == slot);
        }

        public SelectedItemViewer Shown<T>(ItemId itemId) where T : Component
        {
            return Find<T>().GetComponentsInChildren<SelectedItemViewer>().First(v => v.Item != null && v.Item.ItemId == itemId);
        }

        /// <summary>
        /// Passing true includes inactive objects, so a hidden button is found and reported false
        /// instead of throwing. The result is true only when the button's own GameObject is active
        /// and the button is interactable.
        /// </summary>
        public bool Active<T>(string button) where T : Component
        {
            Button found = Find<T>().GetComponentsInChildren<Button>(true).Single(b => b.name == button);
            return found.gameObject.activeSelf && found.interactable;
        }

        public void Craft(ItemId result)
        {
            TapSlot(Shown<CraftViewer>(result));
            Tap<CraftWindow>("_craftButton");
        }

        /// <summary>
        /// Counts only the backpack, so equipped items are not included, as the equip tests assert.
        /// </summary>
        public int Count(ItemId itemId) => Player.Backpack.GetItemCount(itemId);
    }
}
