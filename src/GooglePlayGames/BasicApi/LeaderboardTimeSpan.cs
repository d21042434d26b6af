/*
 * Leaderboard time spans Daily, Weekly and AllTime, numbered one to three.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }
}
