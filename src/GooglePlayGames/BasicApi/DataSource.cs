/*
 * ReadCacheOrNetwork is the first member and therefore the default value.
 */
namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Corresponds to Android's Games.GamesMetadata.LoadGameInstanceOrigin.DataSource.
    /// </summary>
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }
}
