namespace Welbevia.Macros.Plugins.Macro
{
    /// <summary>
    /// The delay modes of recording and replay that the macro list sets on a macro
    /// (MacroViewModel.DelayType): keep the delays as recorded between events, or a fixed delay
    /// (sequence macros always use the fixed one).
    /// </summary>
    public enum MacroDelayType
    {
        KEEP_DELAY = 0,
        FIXED_DELAY = 1,
    }
}
