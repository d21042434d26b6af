namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// SD is 0, so default(VideoQualityLevel) is SD, not Unknown.
    /// </summary>
    public enum VideoQualityLevel
    {
        /// Value not set. Attempts to use this value result in an exception.
        Unknown = -1,
        /// SD Quality
        SD = 0,
        /// HD Quality
        HD = 1,
        /// Extra HD Quality
        XHD = 2,
        /// Full HD Quality
        FullHD = 3
    }
}
