// Stand-in for UnityEngine.Social (Unity engine absent): sign-in service that answers "not signed in" unless a test's own call signs a user in; records calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string id => "0";

            /// <summary>
            /// Authenticate never signs anyone in here. It only reports the current flag, which
            /// only SignIn sets, whereas Unity's Authenticate starts a sign-in attempt.
            /// </summary>
            public void Authenticate(Action<bool> callback) => callback?.Invoke(authenticated);
        }

        private class Achievement : IAchievement, IAchievementDescription
        {
            public string id { get; set; }
            public bool completed { get; set; }
        }

        private static readonly LocalUser _localUser = new LocalUser();

        private static readonly List<Achievement> _achievements = new List<Achievement>();

        public static readonly List<(string id, double progress)> ReportedProgress = new List<(string, double)>();

        public static ILocalUser localUser => _localUser;

        public static void SignIn(params string[] achievementIds)
        {
            _localUser.authenticated = true;
            _achievements.Clear();
            _achievements.AddRange(achievementIds.Select(id => new Achievement { id = id }));
        }

        public static void SignOut()
        {
            _localUser.authenticated = false;
            _achievements.Clear();
            ReportedProgress.Clear();
        }

        public static void LoadAchievements(Action<IAchievement[]> callback) =>
            callback?.Invoke(_localUser.authenticated ? _achievements.ToArray<IAchievement>() : Array.Empty<IAchievement>());

        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) =>
            callback?.Invoke(_localUser.authenticated ? _achievements.ToArray<IAchievementDescription>() : Array.Empty<IAchievementDescription>());

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            ReportedProgress.Add((achievementID, progress));
            Achievement achievement = _achievements.FirstOrDefault(a => a.id == achievementID);
            if (_localUser.authenticated && achievement != null && progress >= 100)
            {
                achievement.completed = true;
            }

            callback?.Invoke(_localUser.authenticated && achievement != null);
        }

        /// <summary>
        /// Does nothing in this stub, while Unity opens the platform's achievements screen.
        /// </summary>
        public static void ShowAchievementsUI()
        {
        }
    }
}
