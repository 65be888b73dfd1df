/*
 * Palm leaves reuse the leaves settings and only set their loot to one common Wood.
 */
namespace WELDAZO.Terraria.Tiles
{
    using Loot;

    public class PalmLeavesTileSettings : LeavesTileSettings
    {
        protected override LootData Loot => new LootData(new LootItem(ItemId.Wood, LootType.Common, 1, 1, 1));
    }
}
