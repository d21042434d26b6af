/*
 * Keeps the best score in step with a Google Play Games leaderboard. Awake activates the platform,
 * and Start hooks the UI buttons and starts sign-in. After sign-in, the higher of the cloud score
 * and the PlayerPrefs score is copied to the other side. Every score report goes through the
 * BestScore setter, which does nothing while the user is signed out.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class Cloud : MonoBehaviour
{
    public static Cloud instance;
    /// <summary>
    /// No-op callback passed to ReportScore; it is assigned in Awake.
    /// </summary>
    public static Action<bool> emptyAction;

    public const string MainLeaderboardID = "YOUR_LEADERBOARD_ID";
    public const string AppMarketLink = "market://details?id=com.VeltaNix.RollingBall";


    public static int BestScore {
        set{ 
            if (Social.localUser.authenticated)
            {
                Social.Active.ReportScore(value, MainLeaderboardID, emptyAction);
            }
        }
    }

    private void Awake()
    {
        // A duplicate instance removes only this component, not its GameObject.
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(this);

        emptyAction = v => { };
        PlayGamesPlatform.Activate();
    }

    private void Start()
    {
        UI.Instance.EventOnLeaderboardsButtonClick += ShowLeaderboards;
        UI.Instance.EventOnRateAppButtonClick += OnRateApp;
        // ReadBestScoreFromLeaderboard receives the sign-in result; on failure, no scores are
        // loaded.
        Social.localUser.Authenticate(ReadBestScoreFromLeaderboard);
    }

    private void ReadBestScoreFromLeaderboard(bool success)
    {
        if (success)
        {
            ILeaderboard board = Social.CreateLeaderboard();
            board.id = MainLeaderboardID;
            board.LoadScores(result =>
                {
                    if (result)
                    {
                        // Example: cloud 120 and local 90 set UI.bestScore and PlayerPrefs to 120;
                        // cloud 90 and local 120 report 120; equal scores change nothing.
                        int cloudBestScore = (int)board.localUserScore.value;
                        int localBestScore = PlayerPrefs.GetInt(UI.PLAYER_BEST_SCORE, 0);
                        // If cloud best score bigger than game best score then sets the game best score as cloud best score
                        if (cloudBestScore > localBestScore)
                        {
                            UI.bestScore = cloudBestScore;
                            PlayerPrefs.SetInt(UI.PLAYER_BEST_SCORE, cloudBestScore);
                        }
                        // If game best score bigger than cloud best score then reports the game best score to the cloud
                        else if (localBestScore > cloudBestScore)
                        {
                            BestScore = localBestScore;
                        }
                    }
                });
        }
    }

    private void ShowLeaderboards()
    {
        // Signed-out users get no leaderboard UI and no prompt.
        if (Social.localUser.authenticated)
            PlayGamesPlatform.Instance.ShowLeaderboardUI(MainLeaderboardID);
    }

    private void OnRateApp()
    {
        Application.OpenURL(AppMarketLink);
    }
}
