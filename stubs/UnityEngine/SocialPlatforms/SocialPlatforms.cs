// Stand-in for UnityEngine.SocialPlatforms (Unity engine absent): the interfaces that Social hands out.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
    }

    public interface IAchievementDescription
    {
    }
}
