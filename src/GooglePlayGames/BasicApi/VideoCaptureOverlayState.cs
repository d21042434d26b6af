namespace GooglePlayGames.BasicApi
{
    /// Specifies the states of the Overlay UI. This is mostly informational for clients who wish to
    /// know whether the Overlay is currently visible.
    public enum VideoCaptureOverlayState
    {
        /// State not set. Attempts to use this state result in an exception.
        Unknown = -1,
        /// The UI is visible.
        Shown = 1,
        /// The client has programmatically started recording.
        Started = 2,
        /// The client has programmatically stopped recording.
        Stopped = 3,
        /// The UI has been dismissed.
        Dismissed = 4
    }
}
