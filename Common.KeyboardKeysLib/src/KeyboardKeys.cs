/*
 * Implements IKeyboardKeys by forwarding every call, with its arguments unchanged, to one
 * KeyboardKeysWrapper created in the constructor. No conversion logic lives here, so results,
 * nulls and exceptions are whatever the wrapper produces.
 */
using ValdeNia_KeyboardKeysWrapper;

namespace Common.KeyboardKeysLib
{
    public class KeyboardKeys : IKeyboardKeys
    {
        /// <summary>
        /// Shared by all calls for the object's lifetime; KeyboardKeysPackage registers this class
        /// as a singleton, so one wrapper serves the whole container.
        /// </summary>
        private readonly KeyboardKeysWrapper _keyboardKeysWrapper;
        
        public KeyboardKeys()
        {
            // The wrapper is created eagerly, so a failure creating it surfaces when KeyboardKeys
            // is constructed or resolved, not at the first lookup.
            _keyboardKeysWrapper = new KeyboardKeysWrapper();
        }

        public string KeyDefIdToKeyName(uint keyDefId)
        {
            return _keyboardKeysWrapper.KeyDefIdToKeyName(keyDefId);
        }

        public uint KeyNameToKeyDefId(string keyName)
        {
            return _keyboardKeysWrapper.KeyNameToKeyDefId(keyName);
        }

        public string HIDToKeyName(ushort hidpage, ushort hidid)
        {
            return _keyboardKeysWrapper.HIDToKeyName(hidpage, hidid);
        }

        public string MakeCodeToKeyName(ushort makecode, bool bExtendedKey)
        {
            return _keyboardKeysWrapper.MakeCodeToKeyName(makecode, bExtendedKey);
        }

        public string GetKeyName(ushort makecode, bool bExtendedKey)
        {
            return _keyboardKeysWrapper.GetKeyName(makecode, bExtendedKey);
        }
        
        public string GetKeyName(ushort makecode, bool bExtendedKey, ushort vkey)
        {
            return _keyboardKeysWrapper.GetKeyName(makecode, bExtendedKey, vkey);
        }
        
        public string GetKeyName(ushort makecode, bool bExtendedKey, uint layoutid)
        {
            return _keyboardKeysWrapper.GetKeyName(makecode, bExtendedKey, layoutid);
        }

        public bool HIDPairToMakeCode(ushort hidpage, ushort hidid, ref ushort makecode, ref bool bExtendedKey)
        {
            // The interface name HIDPairToMakeCode maps to the wrapper's HidPairToMakeCode. The
            // ref arguments pass the caller's variables straight through, so the wrapper's writes
            // reach them.
            return _keyboardKeysWrapper.HidPairToMakeCode(hidpage, hidid, ref makecode, ref bExtendedKey);
        }
    }
}
