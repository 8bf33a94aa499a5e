// Stand-in for Unity's social interfaces (UnityEngine.SocialPlatforms): the local user and achievement views the game reads.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string userName { get; }
        string id { get; }
        bool underage { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> _callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
    }

    public interface IAchievementDescription
    {
        string id { get; }
        string title { get; }
    }
}
