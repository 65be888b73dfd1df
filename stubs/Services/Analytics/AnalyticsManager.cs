// Stand-in for the analytics service (no network here): logs each event it is sent with Debug.Log.
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Analytics
{
    public class AnalyticsManager
    {
        public static AnalyticsManager Instance { get; } = new AnalyticsManager();

        public void Init()
        {
            Send("Init");
        }

        public void SendSceneLoaded(string sceneName, float time)
        {
            Send("SceneLoaded", sceneName, time);
        }

        public void SendTimeSpent(int minutes)
        {
            Send("TimeSpent", minutes);
        }

        public void SendTutorialStarted()
        {
            Send("TutorialStarted");
        }

        public void SendTutorialStepCompleted(int step)
        {
            Send("TutorialStepCompleted", step);
        }

        public void SendTutorialSkipped(int step)
        {
            Send("TutorialSkipped", step);
        }

        public void SendTutorialSkippedAutomatically()
        {
            Send("TutorialSkippedAutomatically");
        }

        public void SendQuestRemoved(int total)
        {
            Send("QuestRemoved", total);
        }

        public void SendQuestReplaced(int total)
        {
            Send("QuestReplaced", total);
        }

        public void SendQuestCompleted(int total)
        {
            Send("QuestCompleted", total);
        }

        public void SendWorldCreated(bool isTutorial)
        {
            Send("WorldCreated", isTutorial);
        }

        public void SendEntitySpawned(EntityId entityId)
        {
            Send("EntitySpawned", entityId);
        }

        public void SendEntityDied(EntityId victim, EntityId killer, DamageType damageType, ItemId weapon)
        {
            Send("EntityDied", victim, killer, damageType, weapon);
        }

        public void SendError(LogType type, string condition, string stackTrace)
        {
            Send("Error", type, condition);
        }

        private static void Send(string eventName, params object[] values)
        {
            Debug.Log($"[Analytics] {eventName} {string.Join(", ", values)}");
        }
    }
}
