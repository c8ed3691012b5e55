namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The theme the UI shows, raised by UtilityFunctions.ThemeChange. The numbers are those of the
    /// account manager's Ixtelin.AccountManager.UiTheme, so one converts to the other by a cast.
    /// DarkTheme and LightTheme are the names some views use for the same two.
    /// </summary>
    public enum SynapseUiTheme
    {
        None = 0,
        Light = 1,
        Dark = 2,
        LightTheme = Light,
        DarkTheme = Dark,
    }
}
