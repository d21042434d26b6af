/*GENERATED CLASS BY GPGS EXPORT TOOL*/

public static class GPGSIds {
    /// <summary>
    /// Must match the leaderboard ID set up for Play Games services.
    /// </summary>
    public const string leaderboard_main = "LEADERBOARD_ID_PLACEHOLDER"; ///< <p>LEADERBOARD_ID_PLACEHOLDER</p>
}
