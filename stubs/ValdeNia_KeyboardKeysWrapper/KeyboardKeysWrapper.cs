// Stand-in for ValdeNia_KeyboardKeysWrapper.KeyboardKeysWrapper, the C++/CLI wrapper around the
// native keyboard-layout engine (CRSy3_KeyboardKeys; a decompiled copy is CrtImplementationDetails
// /src/KeyboardKeysWrapper.cs, which cannot be compiled as C#). It is called by 102 Common.KeyboardKeysLib and
// 078 Contract.MacroSyn2Lib. Instead of the native key table this holds a managed table of the common
// keys of a 104/105-key keyboard plus the media keys: the HID usage (page 0x07 keyboard, page 0x0C
// consumer), the scan code set 1 make code with its E0 (extended) flag, and the key's English name.
// A key definition id (KeyDefId) is the key's HID usage as (page << 16) | id.
// Names for a layout id (Contract.Common.Layout) follow the key caps of that layout for the German,
// Swiss, French and UK layouts and their Mac variants; other layouts use the US names.
using System;
using System.Collections.Generic;
using Contract.Common;

namespace ValdeNia_KeyboardKeysWrapper
{
    public class KeyboardKeysWrapper
    {
        private sealed class KeyData
        {
            public readonly ushort HidPage;
            public readonly ushort HidId;
            public readonly ushort MakeCode;
            public readonly bool Extended;
            public readonly string Name;

            public KeyData(ushort hidPage, ushort hidId, ushort makeCode, bool extended, string name)
            {
                HidPage = hidPage;
                HidId = hidId;
                MakeCode = makeCode;
                Extended = extended;
                Name = name;
            }

            public uint KeyDefId => ((uint)HidPage << 16) | HidId;
        }

        private const ushort KeyboardPage = 0x07;
        private const ushort ConsumerPage = 0x0C;

        private static readonly List<KeyData> _keys = new List<KeyData>();
        private static readonly Dictionary<uint, KeyData> _byHid = new Dictionary<uint, KeyData>();
        private static readonly Dictionary<uint, KeyData> _byMakeCode = new Dictionary<uint, KeyData>();
        private static readonly Dictionary<string, KeyData> _byName = new Dictionary<string, KeyData>(StringComparer.OrdinalIgnoreCase);

        private static readonly Dictionary<ushort, string> _german = new Dictionary<ushort, string>
        {
            { 0x15, "Z" }, { 0x2C, "Y" }, { 0x0C, "ß" }, { 0x0D, "´" }, { 0x1A, "Ü" }, { 0x1B, "+" },
            { 0x27, "Ö" }, { 0x28, "Ä" }, { 0x29, "^" }, { 0x2B, "#" }, { 0x35, "-" }, { 0x56, "<" },
        };

        private static readonly Dictionary<ushort, string> _swiss = new Dictionary<ushort, string>
        {
            { 0x15, "Z" }, { 0x2C, "Y" }, { 0x0C, "'" }, { 0x0D, "^" }, { 0x1A, "Ü" }, { 0x1B, "¨" },
            { 0x27, "Ö" }, { 0x28, "Ä" }, { 0x29, "§" }, { 0x2B, "$" }, { 0x35, "-" }, { 0x56, "<" },
        };

        private static readonly Dictionary<ushort, string> _french = new Dictionary<ushort, string>
        {
            { 0x10, "A" }, { 0x1E, "Q" }, { 0x11, "Z" }, { 0x2C, "W" }, { 0x27, "M" }, { 0x32, "," },
            { 0x33, ";" }, { 0x34, ":" }, { 0x35, "!" }, { 0x28, "Ù" }, { 0x29, "²" }, { 0x1A, "^" },
            { 0x1B, "$" }, { 0x2B, "*" }, { 0x0C, ")" }, { 0x56, "<" },
            { 0x02, "&" }, { 0x03, "É" }, { 0x04, "\"" }, { 0x05, "'" }, { 0x06, "(" },
            { 0x07, "-" }, { 0x08, "È" }, { 0x09, "_" }, { 0x0A, "Ç" }, { 0x0B, "À" },
        };

        private static readonly Dictionary<ushort, string> _unitedKingdom = new Dictionary<ushort, string>
        {
            { 0x2B, "#" }, { 0x56, "\\" },
        };

        static KeyboardKeysWrapper()
        {
            // Letters: HID 0x04..0x1D are A..Z.
            ushort[] letterMakeCodes =
            {
                0x1E, 0x30, 0x2E, 0x20, 0x12, 0x21, 0x22, 0x23, 0x17, 0x24, 0x25, 0x26, 0x32,
                0x31, 0x18, 0x19, 0x10, 0x13, 0x1F, 0x14, 0x16, 0x2F, 0x11, 0x2D, 0x15, 0x2C,
            };
            for (int i = 0; i < letterMakeCodes.Length; i++)
            {
                Add(KeyboardPage, (ushort)(0x04 + i), letterMakeCodes[i], false, ((char)('A' + i)).ToString());
            }

            // Digits: HID 0x1E..0x26 are 1..9 (make codes 0x02..0x0A), 0x27 is 0 (0x0B).
            for (int i = 0; i < 9; i++)
            {
                Add(KeyboardPage, (ushort)(0x1E + i), (ushort)(0x02 + i), false, ((char)('1' + i)).ToString());
            }
            Add(KeyboardPage, 0x27, 0x0B, false, "0");

            Add(KeyboardPage, 0x28, 0x1C, false, "Enter");
            Add(KeyboardPage, 0x29, 0x01, false, "Esc");
            Add(KeyboardPage, 0x2A, 0x0E, false, "Backspace");
            Add(KeyboardPage, 0x2B, 0x0F, false, "Tab");
            Add(KeyboardPage, 0x2C, 0x39, false, "Space");
            Add(KeyboardPage, 0x2D, 0x0C, false, "-");
            Add(KeyboardPage, 0x2E, 0x0D, false, "=");
            Add(KeyboardPage, 0x2F, 0x1A, false, "[");
            Add(KeyboardPage, 0x30, 0x1B, false, "]");
            Add(KeyboardPage, 0x31, 0x2B, false, "\\");
            Add(KeyboardPage, 0x32, 0x2B, false, "#");
            Add(KeyboardPage, 0x33, 0x27, false, ";");
            Add(KeyboardPage, 0x34, 0x28, false, "'");
            Add(KeyboardPage, 0x35, 0x29, false, "`");
            Add(KeyboardPage, 0x36, 0x33, false, ",");
            Add(KeyboardPage, 0x37, 0x34, false, ".");
            Add(KeyboardPage, 0x38, 0x35, false, "/");
            Add(KeyboardPage, 0x39, 0x3A, false, "Caps Lock");

            // F1..F10 are make codes 0x3B..0x44, F11/F12 are 0x57/0x58.
            for (int i = 0; i < 10; i++)
            {
                Add(KeyboardPage, (ushort)(0x3A + i), (ushort)(0x3B + i), false, "F" + (i + 1));
            }
            Add(KeyboardPage, 0x44, 0x57, false, "F11");
            Add(KeyboardPage, 0x45, 0x58, false, "F12");

            Add(KeyboardPage, 0x46, 0x37, true, "Print Screen");
            Add(KeyboardPage, 0x47, 0x46, false, "Scroll Lock");
            // Pause sends E1 1D 45; the table keeps its last byte, while Num Lock is 45 with E0.
            Add(KeyboardPage, 0x48, 0x45, false, "Pause");
            Add(KeyboardPage, 0x49, 0x52, true, "Insert");
            Add(KeyboardPage, 0x4A, 0x47, true, "Home");
            Add(KeyboardPage, 0x4B, 0x49, true, "Page Up");
            Add(KeyboardPage, 0x4C, 0x53, true, "Delete");
            Add(KeyboardPage, 0x4D, 0x4F, true, "End");
            Add(KeyboardPage, 0x4E, 0x51, true, "Page Down");
            Add(KeyboardPage, 0x4F, 0x4D, true, "Right");
            Add(KeyboardPage, 0x50, 0x4B, true, "Left");
            Add(KeyboardPage, 0x51, 0x50, true, "Down");
            Add(KeyboardPage, 0x52, 0x48, true, "Up");

            Add(KeyboardPage, 0x53, 0x45, true, "Num Lock");
            Add(KeyboardPage, 0x54, 0x35, true, "Num /");
            Add(KeyboardPage, 0x55, 0x37, false, "Num *");
            Add(KeyboardPage, 0x56, 0x4A, false, "Num -");
            Add(KeyboardPage, 0x57, 0x4E, false, "Num +");
            Add(KeyboardPage, 0x58, 0x1C, true, "Num Enter");
            ushort[] numpadMakeCodes = { 0x4F, 0x50, 0x51, 0x4B, 0x4C, 0x4D, 0x47, 0x48, 0x49 };
            for (int i = 0; i < numpadMakeCodes.Length; i++)
            {
                Add(KeyboardPage, (ushort)(0x59 + i), numpadMakeCodes[i], false, "Num " + (i + 1));
            }
            Add(KeyboardPage, 0x62, 0x52, false, "Num 0");
            Add(KeyboardPage, 0x63, 0x53, false, "Num .");
            Add(KeyboardPage, 0x64, 0x56, false, "<>");
            Add(KeyboardPage, 0x65, 0x5D, true, "Application");

            // F13..F24.
            ushort[] highFunctionMakeCodes = { 0x64, 0x65, 0x66, 0x67, 0x68, 0x69, 0x6A, 0x6B, 0x6C, 0x6D, 0x6E, 0x76 };
            for (int i = 0; i < highFunctionMakeCodes.Length; i++)
            {
                Add(KeyboardPage, (ushort)(0x68 + i), highFunctionMakeCodes[i], false, "F" + (13 + i));
            }

            // Japanese keys.
            Add(KeyboardPage, 0x87, 0x73, false, "Ro");
            Add(KeyboardPage, 0x88, 0x70, false, "Katakana/Hiragana");
            Add(KeyboardPage, 0x89, 0x7D, false, "Yen");
            Add(KeyboardPage, 0x8A, 0x79, false, "Henkan");
            Add(KeyboardPage, 0x8B, 0x7B, false, "Muhenkan");

            Add(KeyboardPage, 0xE0, 0x1D, false, "Left Ctrl");
            Add(KeyboardPage, 0xE1, 0x2A, false, "Left Shift");
            Add(KeyboardPage, 0xE2, 0x38, false, "Left Alt");
            Add(KeyboardPage, 0xE3, 0x5B, true, "Left Windows");
            Add(KeyboardPage, 0xE4, 0x1D, true, "Right Ctrl");
            Add(KeyboardPage, 0xE5, 0x36, false, "Right Shift");
            Add(KeyboardPage, 0xE6, 0x38, true, "Right Alt");
            Add(KeyboardPage, 0xE7, 0x5C, true, "Right Windows");

            Add(ConsumerPage, 0xB5, 0x19, true, "Next Track");
            Add(ConsumerPage, 0xB6, 0x10, true, "Previous Track");
            Add(ConsumerPage, 0xB7, 0x24, true, "Stop");
            Add(ConsumerPage, 0xCD, 0x22, true, "Play/Pause");
            Add(ConsumerPage, 0xE2, 0x20, true, "Mute");
            Add(ConsumerPage, 0xE9, 0x30, true, "Volume Up");
            Add(ConsumerPage, 0xEA, 0x2E, true, "Volume Down");
        }

        private static void Add(ushort hidPage, ushort hidId, ushort makeCode, bool extended, string name)
        {
            KeyData key = new KeyData(hidPage, hidId, makeCode, extended, name);
            _keys.Add(key);
            _byHid[key.KeyDefId] = key;
            // The first key listed for a make code names it (HID 0x31 and 0x32 share 0x2B).
            uint makeKey = MakeCodeKey(makeCode, extended);
            if (!_byMakeCode.ContainsKey(makeKey))
            {
                _byMakeCode[makeKey] = key;
            }
            if (!_byName.ContainsKey(name))
            {
                _byName[name] = key;
            }
        }

        private static uint MakeCodeKey(ushort makeCode, bool extended)
        {
            return ((uint)makeCode << 1) | (extended ? 1u : 0u);
        }

        private static KeyData FindMakeCode(ushort makeCode, bool extended)
        {
            KeyData key;
            return _byMakeCode.TryGetValue(MakeCodeKey(makeCode, extended), out key) ? key : null;
        }

        public virtual string KeyDefIdToKeyName(uint KeyDefId)
        {
            KeyData key;
            return _byHid.TryGetValue(KeyDefId, out key) ? key.Name : string.Empty;
        }

        /// <summary>
        /// Key name back to its KeyDefId; 0 for a name not in the table.
        /// </summary>
        public virtual uint KeyNameToKeyDefId(string keyName)
        {
            KeyData key;
            if (keyName != null && _byName.TryGetValue(keyName.Trim(), out key))
            {
                return key.KeyDefId;
            }
            return 0;
        }

        public virtual string HIDToKeyName(ushort HidPage, ushort HidId)
        {
            KeyData key;
            return _byHid.TryGetValue(((uint)HidPage << 16) | HidId, out key) ? key.Name : string.Empty;
        }

        public virtual string MakeCodeToKeyName(ushort MakeCode, bool bExtendedKey)
        {
            KeyData key = FindMakeCode(MakeCode, bExtendedKey);
            return key != null ? key.Name : string.Empty;
        }

        public virtual string GetKeyName(ushort MakeCode, bool bExtendedKey)
        {
            return MakeCodeToKeyName(MakeCode, bExtendedKey);
        }

        /// <summary>
        /// Names the key from its make code; a make code not in the table is named from the
        /// Windows virtual key (letters, digits, F1..F24), else an empty string.
        /// </summary>
        public virtual string GetKeyName(ushort MakeCode, bool bExtendedKey, ushort VKey)
        {
            string name = MakeCodeToKeyName(MakeCode, bExtendedKey);
            if (name.Length > 0)
            {
                return name;
            }
            if ((VKey >= 0x30 && VKey <= 0x39) || (VKey >= 0x41 && VKey <= 0x5A))
            {
                return ((char)VKey).ToString();
            }
            if (VKey >= 0x70 && VKey <= 0x87)
            {
                return "F" + (VKey - 0x70 + 1);
            }
            return string.Empty;
        }

        /// <summary>
        /// Names the key as printed on the given layout (a Contract.Common.Layout id).
        /// </summary>
        public virtual string GetKeyName(ushort MakeCode, bool bExtendedKey, uint LayoutId)
        {
            if (!bExtendedKey)
            {
                Dictionary<ushort, string> overrides = GetLayoutOverrides(LayoutId);
                string name;
                if (overrides != null && overrides.TryGetValue(MakeCode, out name))
                {
                    return name;
                }
            }
            return MakeCodeToKeyName(MakeCode, bExtendedKey);
        }

        /// <summary>
        /// HID usage to make code. Returns false and leaves the outputs untouched for an unknown
        /// usage.
        /// </summary>
        public virtual bool HidPairToMakeCode(ushort HidPage, ushort HidId, ref ushort rMakeCode, ref bool rbExtendedKey)
        {
            KeyData key;
            if (!_byHid.TryGetValue(((uint)HidPage << 16) | HidId, out key))
            {
                return false;
            }
            rMakeCode = key.MakeCode;
            rbExtendedKey = key.Extended;
            return true;
        }

        /// <summary>
        /// Make code to HID usage, the reverse of HidPairToMakeCode. Returns false and leaves the
        /// outputs untouched for a make code not in the table.
        /// </summary>
        public virtual bool MakeCodeToHidPair(ushort MakeCode, bool bExtendedKey, ref ushort rHidPage, ref ushort rHidId)
        {
            KeyData key = FindMakeCode(MakeCode, bExtendedKey);
            if (key == null)
            {
                return false;
            }
            rHidPage = key.HidPage;
            rHidId = key.HidId;
            return true;
        }

        private static Dictionary<ushort, string> GetLayoutOverrides(uint layoutId)
        {
            switch (layoutId)
            {
                case Layout.GERMAN:
                case Layout.MAC_GERMAN:
                    return _german;
                case Layout.SWISS:
                case Layout.MAC_SWISS:
                    return _swiss;
                case Layout.FRENCH:
                case Layout.MAC_FRENCH:
                    return _french;
                case Layout.UNITEDKINGDOM:
                case Layout.MAC_UNITEDKINGDOM:
                    return _unitedKingdom;
                default:
                    return null;
            }
        }
    }
}
