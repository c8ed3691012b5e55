namespace Common.OnScreenDisplayLib
{
    /// <summary>
    /// Id of an IDataLightingResolver (Common.LightingLib), used to pick one resolver out of the
    /// registered ones. The Desktop_Studio one is 030's LightingDataResolver, the store of the
    /// advanced (studio) lighting packs, which registers itself with Id 0.
    /// </summary>
    public enum LightingResolverType
    {
        Desktop_Studio = 0
    }
}
