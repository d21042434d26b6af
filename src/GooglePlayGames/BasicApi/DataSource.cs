namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Values of this enum specify where the data should be read from.
    /// </summary>
    /// <remarks>
    /// <para>
    /// ReadCacheOrNetwork is usually the best option, since it will return immediately in case of a cache hit.
    /// ReadNetworkOnly will incur a performance penalty, as it will involve at least one network round trip.
    /// </para>
    /// </remarks>
    public enum DataSource
    {
        /// <summary>Reads the requested data only from cache, and goes to the network only if cache misses.</summary>
        ReadCacheOrNetwork = 0,
        /// <summary>Reads the requested data only from the network, ignoring any data that might be in the cache.</summary>
        ReadNetworkOnly = 1
    }
}
