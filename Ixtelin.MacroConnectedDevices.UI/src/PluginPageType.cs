namespace Ixtelin.MacroConnectedDevices.UI
{
    /// <summary>
    /// The pages of the macro screens as the navigation history names them: the numbers are those
    /// of the main window's tab categories (UtilityFunctions.pluginListDictionary); the macro
    /// screens belong to the module tabs ("MODULE").
    /// </summary>
    public enum PluginPageType
    {
        MacroAssignments = 21,
    }
}
