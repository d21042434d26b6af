namespace Com.Google.Android.Gms.Common.Api {
	/// <summary>
	/// <para>An interface for receiving results as part of a PendingResult. This will be delivered back on the main thread. </para>
	/// </summary>
	/// <java-name>
	/// com/google/android/gms/common/api/ResultCallback
	/// </java-name>
	public interface ResultCallback<R> where R:Result {
		/// <summary>
		/// <para>Called when a result is available.</para>
		/// </summary>
		/// <java-name>
		/// onResult
		/// </java-name>
		void onResult(R arg_Result_1);
	}
}
