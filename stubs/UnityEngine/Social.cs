// Stand-in for UnityEngine.Social (Unity engine absent): sign-in service that answers "not signed in" and records calls.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated => false;
            public string id => "0";

            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        }

        public static readonly List<(string id, double progress)> ReportedProgress = new List<(string, double)>();

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(Array.Empty<IAchievement>());

        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) =>
            callback?.Invoke(Array.Empty<IAchievementDescription>());

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            ReportedProgress.Add((achievementID, progress));
            callback?.Invoke(false);
        }

        public static void ShowAchievementsUI()
        {
        }
    }
}
