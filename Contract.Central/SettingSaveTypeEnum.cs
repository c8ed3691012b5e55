namespace Contract.Central
{
    /// <summary>
    /// How a setting is saved to the account; default(SettingSaveTypeEnum) is an ordinary
    /// per-account save.
    /// </summary>
    public enum SettingSaveTypeEnum
    {
        /// <summary>Saved as a global app setting (e.g. the active lighting pack), not per device.</summary>
        Global = 1,
    }
}
