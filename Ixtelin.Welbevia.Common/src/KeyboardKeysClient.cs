/*
 * Turns keyboard identifiers into display names and converts between scancode makecodes and HID
 * page/id pairs. KeyboardKeysClient forwards every call to one KeyboardKeysWrapper. Its name
 * lookups catch exceptions and return empty strings instead of nulls. KeyHelper owns one
 * KeyboardKeysClient and builds label text for Mapping items by input type. GetKeyText for a
 * GlobalShortcut puts the modifier name first, and for key inputs turns the HID pair into a
 * makecode before naming the key.
 */
using Ixtelin.Welbevia.BackEnd;
using ValdeNia_KeyboardKeysWrapper;
using Ixtelin.Welbevia.Logging;
using Welbevia.Macros.Common.Utilities;
using System;
using System.Windows.Controls;
using Contract.GlobalShortcutsLib;

namespace Ixtelin.Welbevia.Common
{
    public class KeyboardKeysClient
    {
        /// <summary>
        /// Created once in the constructor; every lookup and conversion goes through it.
        /// </summary>
        private readonly KeyboardKeysWrapper _wrapper;

        public KeyboardKeysClient()
        {
            _wrapper = new KeyboardKeysWrapper();
        }

        public string HIDValuesToString(UInt16 hidpage, UInt16 hidid)
        {

            string name = string.Empty;
            try
            {
                // A null or empty name from the wrapper becomes string.Empty, so callers never get
                // null.
                name = _wrapper.HIDToKeyName(hidpage, hidid);
                if (string.IsNullOrEmpty(name))
                    return string.Empty;
            }
            catch(Exception e)
            {
                // Logs the full exception text with stack trace, then returns empty so display
                // code can continue.
                RzLogger.WriteLine("BACKEND - KeyboardKeysClient: Exception in HIDValuesToString" + Environment.NewLine + e.ToString());
                return string.Empty;
            }

            return name;
        }

        //! 获取按键名称
        public string GetKeyName(UInt16 makecode, bool bExtendedKey, UInt16 vkey)
        {
            string name = string.Empty;
            try
            {
                // Same contract as HIDValuesToString: empty on a missing name or on any exception.
                name = _wrapper.GetKeyName(makecode, bExtendedKey, vkey);
                if (string.IsNullOrEmpty(name))
                    return string.Empty;
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("BACKEND - KeyboardKeysClient: Exception in GetKeyName" + Environment.NewLine + e.ToString());
                return string.Empty;
            }
            return name;
        }

        //！ makecode 转成 hex page id 和 hex data id
        public bool MakeCodeToHIDString(UInt16 makecode, bool bExtendedKey, ref UInt16 rHidPage, ref UInt16 rHidId)
        {
            // Results come back in the ref arguments; the bool says whether the conversion
            // succeeded, and GetKeyText reads them only when it is true.
            return _wrapper.MakeCodeToHidPair(makecode, bExtendedKey, ref rHidPage, ref rHidId);
        }

        //! hex page id 和 hex data id 转成 makecode
        public bool HIDPairToMakeCode(UInt16 hidpage, UInt16 hidid, ref UInt16 rMakeCode, ref bool rbExtendedKey)
        {
            // Exceptions from the wrapper are not caught here and reach the caller.
            return _wrapper.HidPairToMakeCode(hidpage, hidid, ref rMakeCode, ref rbExtendedKey);
        }

        //! globalshortcut 的getter
        public string GetKeyText(GlobalShortcut globalShortcut, UInt32 layoutid=2 /* Default */)
        {
            // A null shortcut, or a modifier whose name comes back empty, yields an empty string,
            // so a shortcut with no named modifier shows no text.
            if (null == globalShortcut)
                return string.Empty;

            string text = RzKeyConverter.GetRzModifierName((int)globalShortcut.Modifier);

            if (text.Equals(string.Empty))
                return string.Empty;

            // append a space...
            text = text + " ";

            // For example, a modifier named "Ctrl" with a DKMInput mapping gives "Ctrl " plus that
            // enum member's name.
            switch (globalShortcut.Mapping.InputType)
            {
                case Contract.MappingsLib.InputType.Invalid:
                    text = text + "Invalid Input";
                    break;
                case Contract.MappingsLib.InputType.DKMInput:
                    text = text + globalShortcut.Mapping.DKMInput.ToString();
                    break;
                case Contract.MappingsLib.InputType.MouseInput:
                    text = text + globalShortcut.Mapping.MouseInput.ToString();
                    break;
                case Contract.MappingsLib.InputType.KeyInput:
                    // Key inputs go HID pair to makecode to name; if the conversion fails, the
                    // text stays the modifier name and its trailing space.
                    UInt16 makecode = 0;
                    bool bExtended = false;
                    if (HIDPairToMakeCode(globalShortcut.Mapping.KeyInput.HID_Page, globalShortcut.Mapping.KeyInput.HID_Id, ref makecode, ref bExtended))
                    {
                        text = text + GetKeyName(makecode, bExtended, 2);
                    }
                    break;
                case Contract.MappingsLib.InputType.ControllerInput:
                    text = text + globalShortcut.Mapping.ControllerInput.ToString();
                    break;
                case Contract.MappingsLib.InputType.DPADInput:
                    text = text + globalShortcut.Mapping.DPADInput.ToString();
                    break;
                default:
                    // Unknown input types drop even the modifier prefix.
                    text = string.Empty;
                    break;
            }

            return text;
        }
    }

    /// <summary>
    /// Builds display text for mappings and assignments through its own KeyboardKeysClient.
    /// </summary>
    public class KeyHelper
    {
        private readonly KeyboardKeysClient _keyLib;

        public KeyHelper()
        {
            _keyLib = new KeyboardKeysClient();
        }

        //！ mapping -> key name
        public string GetKeyText(Contract.MappingsLib.Mapping item)
        {
            string text = string.Empty;
            if (null == item)
                return text;

            // Same branches as the shortcut version but with no modifier prefix, and key inputs
            // are named straight from the HID pair.
            switch (item.InputType)
            {
                case Contract.MappingsLib.InputType.Invalid:
                    text = "Invalid Input";
                    break;
                case Contract.MappingsLib.InputType.DKMInput:
                    text = item.DKMInput.ToString();
                    break;
                case Contract.MappingsLib.InputType.MouseInput:
                    text = item.MouseInput.ToString();
                    break;
                case Contract.MappingsLib.InputType.KeyInput:
                    text = _keyLib.HIDValuesToString(item.KeyInput.HID_Page, item.KeyInput.HID_Id);
                    break;
                case Contract.MappingsLib.InputType.ControllerInput:
                    text = item.ControllerInput.ToString();
                    break;
                case Contract.MappingsLib.InputType.DPADInput:
                    text = item.DPADInput.ToString();
                    break;
                default:
                    text = string.Empty;
                    break;
            }

            return text;
        }

        //! hid page, hid id -> key name
        public string GetKeyByPageIDHID(UInt16 PID, UInt16 HID)
        {
            return _keyLib.HIDValuesToString(PID, HID);
        }

        //! scancode -> key name
        public string GetAssignmentText(UInt16 scanCode)
        {
            // Treats every scancode as an extended key and passes 0 for the virtual key.
            return _keyLib.GetKeyName(scanCode, true, 0);
        }

        //! mapping assingment key name
        public string GetAssignmentText(Contract.MappingsLib.Mapping item)
        {
            string text = string.Empty;
            // The Extended_Key flag in the assignment's modifier selects the extended form of the
            // scancode.
            text = _keyLib.GetKeyName(
                item.KeyGroup.KeyAssignment.Scancode,
                item.KeyGroup.KeyAssignment.Modifier. HasFlag(Contract.MappingsLib.Modifier.Extended_Key),
                item.KeyGroup.KeyAssignment.VirtualKey);
            // These DKM inputs replace the looked-up name with a fixed label;
            // IN_RIGHT_TRIGGER_TOP_M6, for example, shows "M1" whatever its scancode name is.
            if (item.DKMInput == Contract.MappingsLib.DKMInput.IN_RIGHT_TRIGGER_TOP_M6)
                text = "M1";
            else if (item.DKMInput == Contract.MappingsLib.DKMInput.IN_RIGHT_TRIGGER_BOTTOM_M7)
                text = "M2";
            else if (item.DKMInput == Contract.MappingsLib.DKMInput.IN_LEFT_TRIGGER_BOTTOM_M3)
                text = "M3";
            else if (item.DKMInput == Contract.MappingsLib.DKMInput.IN_LEFT_TRIGGER_TOP_M4)
                text = "M4";
            else if (item.DKMInput == Contract.MappingsLib.DKMInput.IN_LEFT_BEHIND_MOUSE_M5)
                text = "M5";

            return text;
        }

        public T ParseEnum<T>(string value)
        {
            // Parses ignoring case, so "keyinput" matches KeyInput; an unknown name throws
            // ArgumentException.
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
