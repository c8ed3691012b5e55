namespace Ixtelin.Welbevia.LS.PluginView
{
    /// <summary>
    /// Lighting regions of a region-based mouse as the quick-selection presets name them. A
    /// member's name is also its string resource key (UtilityFunctions.GetLocalizedValue), which
    /// gives the preset's displayed name.
    /// </summary>
    public enum MouseRegionsTypes
    {
        /// <summary>The scroll wheel: the preset that stands for every strip of the device.</summary>
        Scroll,
    }
}
