namespace Com.Google.Android.Gms.Games.Stats {
	/// <summary>
	/// <para>The result of a call to loadPlayerStats(GoogleApiClient,boolean).</para>
	/// </summary>
	/// <java-name>
	/// com/google/android/gms/games/stats/Stats$LoadPlayerStatsResult
	/// </java-name>
	public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result {
		/// <summary>
		/// <para>Retrieves stats for the currently authenticated player.</para>
		/// </summary>
		/// <java-name>
		/// getPlayerStats
		/// </java-name>
		PlayerStats getPlayerStats();
	}
}
