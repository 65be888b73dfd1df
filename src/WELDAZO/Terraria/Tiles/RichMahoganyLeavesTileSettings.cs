/*
 * Rich mahogany leaves reuse LeavesTileSettings and change only the loot, where each read returns
 * a new LootData with one common Wood item.
 */
using Terraria.Enums;

namespace WELDAZO.Terraria.Tiles
{
    public class RichMahoganyLeavesTileSettings : LeavesTileSettings
    {   
        protected override WELDAZO.Terraria.Loot.LootData Loot => new WELDAZO.Terraria.Loot.LootData(new WELDAZO.Terraria.Loot.LootItem[] { new WELDAZO.Terraria.Loot.LootItem(ItemId.Wood, WELDAZO.Terraria.Loot.LootType.Common, 1, 1, 1f) });
    }
}
