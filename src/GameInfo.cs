using UnityEngine;

/// <summary>
/// Saved choices of the player. ActiveBall is the index of the chosen ball, 0 when nothing is saved.
/// </summary>
public static class GameInfo
{
    public const string ACTIVE_BALL = "ActiveBall";

    public static int ActiveBall
    {
        get { return PlayerPrefs.GetInt(ACTIVE_BALL, 0); }
        set { PlayerPrefs.SetInt(ACTIVE_BALL, value); }
    }
}
