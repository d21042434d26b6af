// Stand-in for the Google Play Games plugin (a sign-in service and leaderboard server, not rebuilt).
// The local user signs in at once; each board keeps its best reported score in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        readonly LocalUser user = new LocalUser();

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        /// <summary>
        /// Keeps each board's best score in memory and always reports success, where the real
        /// plugin submits the score to the Play Games service.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (score > BestScore(board))
                bestScores[board] = score;
            callback(true);
        }

        public ILeaderboard CreateLeaderboard() { return new Leaderboard(this); }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Console.WriteLine("leaderboard " + leaderboardId + ": best " + BestScore(leaderboardId));
        }

        long BestScore(string board) { return bestScores.TryGetValue(board, out long score) ? score : 0; }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            /// <summary>
            /// Signs in at once and always succeeds, unlike the real plugin, which goes through
            /// Google sign-in and can fail.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        class Score : IScore
        {
            public long value { get; set; }
        }

        class Leaderboard : ILeaderboard
        {
            readonly PlayGamesPlatform platform;

            public Leaderboard(PlayGamesPlatform platform) { this.platform = platform; }

            public string id { get; set; }

            public IScore localUserScore { get; private set; }

            public void LoadScores(Action<bool> callback)
            {
                localUserScore = new Score { value = platform.BestScore(id) };
                callback(true);
            }
        }
    }
}
