/*
 * Holds the state shared by every quest kind: identity, reward, progress counters and two events.
 * Subclasses call the base Init, which stores the main instance and player, before subscribing to
 * game events. They override CheckIfComplete to compute progress and call RaiseComplete.
 * RaiseFinished is public and is the only route to QuestFinished.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Serialization;

namespace WELDAZO.Terraria.Quests
{
	public class Quest : IQuest
	{
		public int Id { get; }
		public virtual string Title => string.Empty;
		public virtual string Description => string.Empty;
		public QuestType QuestType { get; }
		public List<Item> Reward { get; }
		public bool Completed { get; protected set; }
		public int CurrentProgress { get; protected set; }
		public int TotalProgress { get; protected set; }
		/// <summary>
		/// Each reward item takes ItemSerializer.Size bytes, plus 10 fixed bytes, e.g. two rewards
		/// need 2 × Size + 10.
		/// </summary>
		public virtual int SerializationSize => ItemSerializer.Size * Reward.Count + 10;
		/// <summary>
		/// The empty default handlers let Invoke run without a null check when nobody has
		/// subscribed.
		/// </summary>
		public event System.Action<IQuest> QuestCompleted = quest => { };
		public event System.Action<IQuest> QuestFinished = quest => { };

		protected IMainInstance MainInstance;
		protected IPlayer Player;

		public Quest(int id, QuestType questType, List<Item> reward)
		{
			Id = id;
			QuestType = questType;
			Reward = reward;
		}

		public virtual void Init(IMainInstance mainInstance, IPlayer player)
		{
			MainInstance = mainInstance;
			Player = player;
		}

		public virtual void CheckIfComplete()
		{
		}

		protected void RaiseComplete()
		{
			Completed = true;
			QuestCompleted.Invoke(this);
		}

		public void RaiseFinished()
		{
			QuestFinished.Invoke(this);
		}
	}
}
