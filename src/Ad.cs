using AppodealAds.Unity.Api;

/// <summary>
/// Starts the ad plugin for rewarded videos.
/// </summary>
public static class Ad
{
    public const string AppKey = "YOUR_APP_KEY";

    public static void Initialize()
    {
        Appodeal.initialize(AppKey, Appodeal.REWARDED_VIDEO);
    }
}
