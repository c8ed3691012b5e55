using System;
using System.Collections.Generic;
using System.Text;
using Contract.MappingsLib;
using ValdeNia_KeyboardKeysWrapper;

namespace Welbevia.Macros.Common.Utilities
{
    /// <summary>
    /// Converts between Windows key codes (System.Windows.Forms.Keys values), keyboard scan codes
    /// (set 1 make codes) and the "Rz modifier": the bits of Contract.MappingsLib.Modifier
    /// (Left_Alt, Left_Ctrl, Left_Shift, Right_Alt, Right_Ctrl, Right_Shift, Left_Win) that the
    /// service stores with a key assignment.
    /// </summary>
    public static class RzKeyConverter
    {
        private const int ModifierMask =
            (int)(Modifier.Left_Alt | Modifier.Left_Ctrl | Modifier.Left_Shift |
                  Modifier.Right_Alt | Modifier.Right_Ctrl | Modifier.Right_Shift | Modifier.Left_Win);

        private static readonly KeyboardKeysWrapper _keys = new KeyboardKeysWrapper();

        /// <summary>Windows key codes of the modifier keys and their Rz modifier bit.</summary>
        private static readonly Dictionary<int, Modifier> _modifierKeys = new Dictionary<int, Modifier>
        {
            { 0x10, Modifier.Left_Shift },  // ShiftKey
            { 0x11, Modifier.Left_Ctrl },   // ControlKey
            { 0x12, Modifier.Left_Alt },    // Menu
            { 0x5B, Modifier.Left_Win },    // LWin
            { 0x5C, Modifier.Left_Win },    // RWin
            { 0xA0, Modifier.Left_Shift },  // LShiftKey
            { 0xA1, Modifier.Right_Shift }, // RShiftKey
            { 0xA2, Modifier.Left_Ctrl },   // LControlKey
            { 0xA3, Modifier.Right_Ctrl },  // RControlKey
            { 0xA4, Modifier.Left_Alt },    // LMenu
            { 0xA5, Modifier.Right_Alt },   // RMenu
        };

        /// <summary>Scan code (set 1 make code, without E0) to Windows key code, for the keys whose code the layout does not change.</summary>
        private static readonly Dictionary<int, int> _scanToVk = BuildScanToVk();

        /// <summary>
        /// The Rz modifier bit of a modifier key (e.g. Keys.LControlKey gives Left_Ctrl); 0 for any
        /// other key.
        /// </summary>
        public static int GetRzModifier(int keyCode)
        {
            Modifier modifier;
            return _modifierKeys.TryGetValue(keyCode & 0xFFFF, out modifier) ? (int)modifier : 0;
        }

        /// <summary>
        /// The modifier bits only: a modifier key's code gives its bit, as GetRzModifier does, and a
        /// stored modifier value keeps just its modifier bits (the extended-key and no-repeat flags
        /// are dropped).
        /// </summary>
        public static int GetRzModifierInternal(int value)
        {
            int fromKey = GetRzModifier(value);
            return fromKey != 0 ? fromKey : value & ModifierMask;
        }

        public static bool IsRzShift(int modifier)
        {
            return (modifier & (int)(Modifier.Left_Shift | Modifier.Right_Shift)) != 0;
        }

        public static bool IsRzCtrl(int modifier)
        {
            return (modifier & (int)(Modifier.Left_Ctrl | Modifier.Right_Ctrl)) != 0;
        }

        public static bool IsRzAlt(int modifier)
        {
            return (modifier & (int)(Modifier.Left_Alt | Modifier.Right_Alt)) != 0;
        }

        public static bool IsRzWin(int modifier)
        {
            return (modifier & (int)Modifier.Left_Win) != 0;
        }

        /// <summary>
        /// The modifiers as text, each followed by " + ", e.g. "Ctrl + Shift + " (left and right
        /// keys read the same); an empty string when there are none.
        /// </summary>
        public static string GetRzModifierName(int modifier)
        {
            var text = new StringBuilder();
            if (IsRzCtrl(modifier))
                text.Append("Ctrl + ");
            if (IsRzShift(modifier))
                text.Append("Shift + ");
            if (IsRzAlt(modifier))
                text.Append("Alt + ");
            if (IsRzWin(modifier))
                text.Append("Win + ");
            return text.ToString();
        }

        /// <summary>The key's name (e.g. "A", "Page Up") from its scan code; empty for an unknown key.</summary>
        public static string GetDisplayedName(int scanCode, bool isExtended)
        {
            if (scanCode <= 0 || scanCode > ushort.MaxValue)
                return string.Empty;
            return _keys.GetKeyName((ushort)scanCode, isExtended, (ushort)ScancodeToVK(scanCode));
        }

        /// <summary>The Windows key code of a scan code; 0 for a scan code not known.</summary>
        public static int ScancodeToVK(int scanCode)
        {
            int vk;
            return _scanToVk.TryGetValue(scanCode & 0xFF, out vk) ? vk : 0;
        }

        private static Dictionary<int, int> BuildScanToVk()
        {
            var map = new Dictionary<int, int>();
            // Letters in scan code order (QWERTY rows) and digits 1..9, 0.
            string rows = "QWERTYUIOP";
            for (int i = 0; i < rows.Length; i++) map[0x10 + i] = rows[i];
            rows = "ASDFGHJKL";
            for (int i = 0; i < rows.Length; i++) map[0x1E + i] = rows[i];
            rows = "ZXCVBNM";
            for (int i = 0; i < rows.Length; i++) map[0x2C + i] = rows[i];
            for (int i = 0; i < 9; i++) map[0x02 + i] = '1' + i;
            map[0x0B] = '0';
            // F1..F10, F11, F12.
            for (int i = 0; i < 10; i++) map[0x3B + i] = 0x70 + i;
            map[0x57] = 0x7A;
            map[0x58] = 0x7B;
            map[0x01] = 0x1B; // Escape
            map[0x0E] = 0x08; // Back
            map[0x0F] = 0x09; // Tab
            map[0x1C] = 0x0D; // Return
            map[0x39] = 0x20; // Space
            map[0x3A] = 0x14; // CapsLock
            map[0x1D] = 0x11; // ControlKey
            map[0x2A] = 0x10; // ShiftKey
            map[0x36] = 0x10; // ShiftKey (right)
            map[0x38] = 0x12; // Menu
            map[0x45] = 0x90; // NumLock
            map[0x46] = 0x91; // Scroll
            map[0x47] = 0x24; // Home
            map[0x48] = 0x26; // Up
            map[0x49] = 0x21; // PageUp
            map[0x4B] = 0x25; // Left
            map[0x4D] = 0x27; // Right
            map[0x4F] = 0x23; // End
            map[0x50] = 0x28; // Down
            map[0x51] = 0x22; // PageDown
            map[0x52] = 0x2D; // Insert
            map[0x53] = 0x2E; // Delete
            map[0x0C] = 0xBD; // OemMinus
            map[0x0D] = 0xBB; // Oemplus
            map[0x1A] = 0xDB; // OemOpenBrackets
            map[0x1B] = 0xDD; // OemCloseBrackets
            map[0x27] = 0xBA; // OemSemicolon
            map[0x28] = 0xDE; // OemQuotes
            map[0x29] = 0xC0; // Oemtilde
            map[0x2B] = 0xDC; // OemPipe
            map[0x33] = 0xBC; // Oemcomma
            map[0x34] = 0xBE; // OemPeriod
            map[0x35] = 0xBF; // OemQuestion
            return map;
        }
    }
}
