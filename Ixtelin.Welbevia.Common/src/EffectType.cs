namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// A lighting effect's kind, as the effect lists, the lighting studio and the quick-effect
    /// controls name it. The service's effect text is the lower-cased name ("static", "breathing",
    /// "spectrum", "wave", "reactive", "ripple", "starlight", "fire", "none", "chroma",
    /// "watches", ...), which is why callers write EffectType.X.ToString().ToLower() and parse the
    /// text back with Enum.Parse(..., ignoreCase: true). SpectrumCycling is the basic controls'
    /// display entry for the service's "spectrum"; Group is a lighting-studio effect group header.
    /// </summary>
    public enum EffectType
    {
        None = 0,
        Static = 1,
        Breathing = 2,
        Spectrum = 3,
        Wave = 4,
        Reactive = 5,
        Ripple = 6,
        Starlight = 7,
        Fire = 8,
        AudioMeter = 9,
        Chroma = 10,
        Group = 11,
        SpectrumCycling = 12,
        Watches = 13,
        AdvancedLightingFX = 14,
    }
}
