/*
 * Quest contract. Init binds a quest to the service hub and a player. It exposes Completed,
 * CurrentProgress against TotalProgress, a Reward item list, and two events, QuestCompleted and
 * QuestFinished, each of which passes the quest.
 */
using System;
using System.Collections.Generic;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Quests
{
    public interface IQuest
    {
        event Action<IQuest> QuestCompleted;
        event Action<IQuest> QuestFinished;
        int Id { get; }
        string Title { get; }
        string Description { get; }
        int CurrentProgress { get; }
        int TotalProgress { get; }
        QuestType QuestType { get; }
        List<Item> Reward { get; }
        bool Completed { get; }

        void Init(IMainInstance mainInstance, IPlayer player);
        void CheckIfComplete();
        void RaiseFinished();
    }
}
