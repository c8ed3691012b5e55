namespace Resolver.Storage.KeymappingsLib
{
    /// <summary>
    /// Where a data resolver keeps its settings. A resolver's Id is its storage type: the data
    /// resolvers that store through the account-aware server writer (IServerWriter) carry
    /// eServer = 0, the Id that consumers look up for the data side.
    /// </summary>
    public static class CommonEnum
    {
        public enum StorageType
        {
            eServer = 0,
        }
    }
}
