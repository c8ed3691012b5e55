namespace Common.LightingLib
{
    /// <summary>
    /// Ids of the registered lighting data resolvers (IDataLightingResolver.Id). The advanced
    /// (Chroma Studio) effects resolver is the shared one every part picks with Id 0; a resolver
    /// for one product uses that product's id instead.
    /// </summary>
    public enum LightingID
    {
        /// <summary>
        /// The advanced effects (light pack) resolver, 030 LightingDataResolver.
        /// </summary>
        ADVANCEDEFFECT = 0
    }
}
