// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: no platform is signed in, so
// the local user stays unauthenticated and every request answers false or empty.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>Stand-in for Unity's IUserProfile.</summary>
    public interface IUserProfile
    {
        string id { get; }
    }

    /// <summary>Stand-in for Unity's ILocalUser.</summary>
    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    /// <summary>Stand-in for Unity's IAchievement.</summary>
    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
    }

    /// <summary>The local user of no platform: sign-in always fails.</summary>
    internal sealed class LocalUser : ILocalUser
    {
        public string id => "0";

        public bool authenticated => false;

        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Social: not authenticated (no platform)");
            callback?.Invoke(false);
        }
    }
}

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Social: the API of a platform that is never signed in.</summary>
    public static class Social
    {
        private static readonly ILocalUser s_LocalUser = new LocalUser();

        public static ILocalUser localUser => s_LocalUser;

        public static void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);

        public static void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);

        public static void ShowLeaderboardUI() => Debug.Log("Social: ShowLeaderboardUI (not authenticated)");

        public static void ShowAchievementsUI() => Debug.Log("Social: ShowAchievementsUI (not authenticated)");
    }
}
