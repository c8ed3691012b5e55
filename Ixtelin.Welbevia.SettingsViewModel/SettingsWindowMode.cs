namespace Ixtelin.Welbevia
{
    /// <summary>
    /// Namespace Ixtelin.Welbevia: 319 MainWindow.TabSelection and 068 (namespace Ixtelin.Welbevia.SettingWindow)
    /// both name it without importing Ixtelin.Welbevia.SettingsViewModel.
    /// How the settings window (068 SettingWindow.MainWindow) opens: General shows the general
    /// settings tab; Settings (the settings button) and Reset (a device asking for a reset) open on
    /// the RESET tab.
    /// </summary>
    public enum SettingsWindowMode
    {
        General = 0,
        Settings = 1,
        Reset = 2,
    }
}
