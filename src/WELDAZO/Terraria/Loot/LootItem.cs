/*
 * Serializable description of one possible drop: item, category, count range and chance. The
 * defaults describe a single common air item at probability 1.
 */
using System;

namespace WELDAZO.Terraria.Loot
{
    [Serializable]
    public class LootItem
    {
        public LootType LootType;
        public ItemId ItemId;
        public int MinCount;
        public int MaxCount;
        public float Probability;

        public LootItem(ItemId itemId = ItemId.Air, LootType lootType = LootType.Common, int minCount = 1, int maxCount = 1, float probability = 1)
        {
            ItemId = itemId;
            LootType = lootType;
            MinCount = minCount;
            MaxCount = maxCount;
            Probability = probability;
        }
    }
}
