// Stand-in for the Google Play Games plugin (absent): signed in only as the Social stand-in is; achievement calls are recorded.
using System;
using System.Collections.Generic;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate() => Instance;

        public List<(string id, int steps)> SetStepsCalls { get; } = new List<(string, int)>();

        public void SetStepsAtLeast(string achievementId, int steps, Action<bool> callback)
        {
            SetStepsCalls.Add((achievementId, steps));
            callback?.Invoke(UnityEngine.Social.localUser.authenticated);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    internal static class NamespaceMarker
    {
    }
}
