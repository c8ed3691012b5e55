namespace Ixtelin.Welbevia.CombinedLightingEffects
{
    /// <summary>
    /// Menu plug-in types as UtilityFunctions.pluginListDictionary numbers them: "SYNAPSE" (0)
    /// is the configuration page that holds the Chroma Studio installer, and "MODULE" (21) is the
    /// type an installed module such as Chroma Studio opens under (TabMenu and GlobalShortcuts
    /// open it with type 21 too).
    /// </summary>
    public enum MenuPluginType
    {
        SynapseConfiguration = 0,
        ChromaStudio = 21
    }
}
