namespace Common.ProfileLib
{
    /// <summary>
    /// Which data profile resolver (IDataProfileResolver.Id) a feature's data resolver keeps its
    /// per-profile settings with. Every feature here uses the shared profile resolver, 140
    /// ProfileResolver, whose Id is 0; the value also serves as the feature resolver's own Id, the
    /// shared one the configurators fall back to.
    /// </summary>
    public enum FeatureProfiles
    {
        /// <summary>
        /// Gaming mode (065 GamingModeDataResolver).
        /// </summary>
        GamingMode = 0
    }
}
