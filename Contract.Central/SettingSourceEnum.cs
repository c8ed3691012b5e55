namespace Contract.Central
{
    /// <summary>
    /// Which copy of a setting is meant (for listing and for resolving a sync conflict); callers
    /// only pass the value through from the hub, so no member is named in code.
    /// </summary>
    public enum SettingSourceEnum
    {
    }
}
