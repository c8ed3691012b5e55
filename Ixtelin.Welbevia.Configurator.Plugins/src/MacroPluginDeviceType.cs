namespace Ixtelin.Welbevia.Configurator.Plugins
{
    /// <summary>
    /// How the plug-in manager gives the macro screen a device's plug-in
    /// (RzConfiguratorPluginManager.GetPluginForMacro): Standard shares one instance for the process;
    /// Toggled gets a new instance every time. RegularMacro is the standard customize view next to
    /// the key list, NadiaMacro a device that hosts its full plug-in view there, which is built anew.
    /// </summary>
    public enum MacroPluginDeviceType
    {
        Standard = 0,
        Toggled = 1,
        RegularMacro = Standard,
        NadiaMacro = Toggled,
    }
}
