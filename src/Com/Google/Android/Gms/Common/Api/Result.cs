namespace Com.Google.Android.Gms.Common.Api {
	/// <summary>
	/// <para>A result from a call to <code>PendingResult.await</code> .  </para>
	/// </summary>
	/// <java-name>
	/// com/google/android/gms/common/api/Result
	/// </java-name>
	public interface Result {
		/// <summary>
		/// <para>Returns a Status indicating whether the corresponding operation succeeded. </para>
		/// </summary>
		/// <returns>
		/// <para>status </para>
		/// </returns>
		/// <java-name>
		/// getStatus
		/// </java-name>
		Status getStatus();
	}
}
