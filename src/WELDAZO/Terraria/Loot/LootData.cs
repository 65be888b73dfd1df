/*
 * Serializable set of loot entries, stored as passed to the constructor.
 */
using System;

namespace WELDAZO.Terraria.Loot
{
    [Serializable]
    public class LootData
    {
        public LootItem[] LootItems;

        public LootData(params LootItem[] lootItems)
        {
            LootItems = lootItems;
        }
    }
}
