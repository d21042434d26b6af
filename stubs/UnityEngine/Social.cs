// Stand-in for the Unity engine: the Social API. The platform behind it is set by the Play Games
// stand-in's Activate.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportScore(long score, string board, Action<bool> callback);

        ILeaderboard CreateLeaderboard();
    }

    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface ILeaderboard
    {
        string id { get; set; }

        IScore localUserScore { get; }

        void LoadScores(Action<bool> callback);
    }

    public interface IScore
    {
        long value { get; }
    }
}
