namespace GooglePlayGames.BasicApi
{
    /// Specifies *how* the video should be captured (as a file or as a stream).
    public enum VideoCaptureMode
    {
        /// Mode not set. Attempts to use this mode result in an exception.
        Unknown = -1,
        /// Capture to a file.
        File = 0,
        /// Capture to a stream.
        Stream = 1
    }
}
