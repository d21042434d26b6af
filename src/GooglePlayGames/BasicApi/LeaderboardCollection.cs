/*
 * Leaderboard scopes, Public or Social, numbered from one.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }
}
