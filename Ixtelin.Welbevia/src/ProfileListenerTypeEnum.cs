namespace Ixtelin.Welbevia
{
    /// <summary>
    /// Pages that listen to the navigation history other than the device pages, by their value in
    /// UtilityFunctions.pluginListDictionary: the settings page is the SETTING tab (6) and the macro
    /// module is a MODULE (21), as GetSettingsPlugin and GetMacroPlugin type them.
    /// </summary>
    public enum ProfileListenerTypeEnum
    {
        PROFILESETTING = 6,
        IXTELIN_MACRO = 21,
    }
}
