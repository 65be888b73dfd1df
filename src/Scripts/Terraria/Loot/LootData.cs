using System;

namespace WELDAZO.Terraria.Loot
{
    [Serializable]
    public class LootData
    {
        public LootItem[] LootItems;

        public LootData(LootItem[] lootItems)
        {
            LootItems = lootItems;
        }
    }
}
