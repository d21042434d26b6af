namespace Com.Google.Android.Gms.Games.Stats {
	/// <summary>
	/// <para>The Stats API object gives you access to stats of the authenticated user. </para>
	/// </summary>
	/// <java-name>
	/// com/google/android/gms/games/stats/Stats
	/// </java-name>
	public interface Stats {
		/// <summary>
		/// <para>Retrieves the player stats for the currently signed in user.</para>
		/// </summary>
		/// <java-name>
		/// loadPlayerStats
		/// </java-name>
		Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
	}
}
