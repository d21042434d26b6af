using System;

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.Native.PInvoke;
    using UnityEngine.SocialPlatforms;
    using Achievement = GooglePlayGames.BasicApi.Achievement;

    /// <summary>
    /// Internal, non-<c>IPlatform</c> specific methods for communicating with native code. Implements
    /// a subset of native functionality in the API as not all native functionality is exposed.
    /// </summary>
    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);
        /// <summary>
        /// apiClient is an untyped native handle, so the compiler cannot check what it points to.
        /// </summary>
        void SetGravityForPopups(System.IntPtr apiClient, Gravity gravity);
        /// <summary>
        /// Results arrive only through the callback, as a status code paired with the stats.
        /// </summary>
        void GetPlayerStats(System.IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
        TokenClient CreateTokenClient(bool reset);
    }

    /// <summary>Callback for reporting achievement progress.</summary>
    /// <param name="callback">A callback indicating success or failure.</param>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
