/*
 * A quest that adds a list of required items.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Items;

namespace WELDAZO.Terraria.Quests
{
    public interface ICollectQuest : IQuest
    {
        List<Item> NecessaryItems { get; }
    }
}
