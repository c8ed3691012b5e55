namespace Resolver.Storage.ProfileLib
{
    /// <summary>
    /// The data-contract namespace of the stored profile list (ProfileInfo).
    /// </summary>
    public static class Constants
    {
        public const string Namespace = "http://schemas.ixtelin.com/welbevia/service";
    }
}
