/*
 * Declares the contract for converting between keyboard key identifiers: key definition IDs, key
 * names, HID usage page and ID pairs, and make codes with an extended-key flag.
 */
namespace Common.KeyboardKeysLib
{
    /// <summary>
    /// Interface for the KeyboardKeys library.
    /// </summary>
    public interface IKeyboardKeys
    {
        string KeyDefIdToKeyName(uint keyDefId);
        uint KeyNameToKeyDefId(string keyName);
        string HIDToKeyName(ushort hidpage, ushort hidid);
        string MakeCodeToKeyName(ushort makecode, bool bExtendedKey);
        string GetKeyName(ushort makecode, bool bExtendedKey);
        string GetKeyName(ushort makecode, bool bExtendedKey, ushort vkey);
        /// <summary>
        /// This overload differs from the vkey one only by parameter type, so an int constant that
        /// fits in ushort, such as 0x409, binds to the vkey overload; a layout ID literal needs a
        /// uint cast or a U suffix.
        /// </summary>
        string GetKeyName(ushort makecode, bool bExtendedKey, uint layoutid);
        bool HIDPairToMakeCode(ushort hidpage, ushort hidid, ref ushort makecode, ref bool bExtendedKey);
    }
}
