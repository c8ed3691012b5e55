using System;

namespace Welbevia.Macros.Plugins.MacroList
{
    // A set of modifier keys.
    [Flags]
    public enum KeyModifier
    {
        /// <summary>
        /// These are flag values that combine by OR. For example, Ctrl | Shift is 6.
        /// </summary>
        None = 0,
        Alt = 1,
        Ctrl = 2,
        Shift = 4,
        Win = 8,
        NoRepeat = 0x4000,
    }
}
