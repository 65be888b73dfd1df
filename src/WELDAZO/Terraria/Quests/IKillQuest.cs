/*
 * Quest contract that exposes two entity-id/count pairs: one needed and one killed.
 */
using System.Collections.Generic;
using Terraria.Enums;

namespace WELDAZO.Terraria.Quests
{
    public interface IKillQuest : IQuest
    {
        KeyValuePair<EntityId, int> NecessaryEntity { get; }
        KeyValuePair<EntityId, int> KilledEntity { get; }
    }
}
