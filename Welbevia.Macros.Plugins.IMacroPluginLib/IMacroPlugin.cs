namespace Welbevia.Macros.Plugins.IMacroPluginLib
{
    /// <summary>
    /// An entry view of the macro module (e.g. 132 MainView) that the configurator loads by name
    /// from Welbevia.Macros.Plugins.Main.dll and shows as the window's plug-in content. The same
    /// instance is kept for the process; InitializePlugin runs again each time it is shown anew.
    /// </summary>
    public interface IMacroPlugin
    {
        void InitializePlugin();
    }
}
