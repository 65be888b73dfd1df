using System.Linq;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;

namespace Terraria.Tests
{
    public sealed partial class GameSession
    {
        public void Hold(ItemId itemId)
        {
            if (Player.Backpack.GetItemCount(itemId) == 0)
            {
                Player.Backpack.AddItem(ItemSet.GetItemClone(itemId, 1), 1, OriginOfItem.Generated);
            }

            int slot = Player.Backpack.Items.ToList().FindIndex(item => item != null && item.ItemId == itemId);
            if (slot >= 6)
            {
                Player.Backpack.SwapItems(slot, 5, OriginOfItem.Backpack);
                slot = 5;
            }

            Player.PlayerHud.HotbarViewer.SelectSlot(slot);
            Step();
        }
    }
}
