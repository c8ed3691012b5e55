namespace Common.GameManager
{
    /// <summary>
    /// Built-in keys of the data resolvers the game manager looks up.
    /// </summary>
    public static class BuiltInData
    {
        /// <summary>
        /// Ids of the feature data resolvers (IDataFeatureResolver&lt;T&gt;.Id): a resolver for one
        /// product carries that product's id, the shared one the base key.
        /// </summary>
        public enum EventData
        {
            /// <summary>
            /// The shared resolver used for every product without its own (Id 0, as 065
            /// GamingModeDataResolver and the configurators' fallback use).
            /// </summary>
            Key_Base = 0
        }
    }
}
