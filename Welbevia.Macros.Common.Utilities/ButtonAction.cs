namespace Welbevia.Macros.Common.Utilities
{
    /// <summary>
    /// What a keystroke or mouse button event does. The numbers are the State the service stores
    /// for a key or button event (Contract.MacroLib KeyBoardEvent/MouseButtonEvent): 1 press (down),
    /// 0 release (up); a click (press and release in one step, as sequence macros record them) is 2.
    /// </summary>
    public enum ButtonAction
    {
        Release = 0,
        Press = 1,
        Click = 2,
    }
}
