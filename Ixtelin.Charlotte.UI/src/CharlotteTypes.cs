using System;

namespace Ixtelin.Charlotte.UI
{
    /// <summary>
    /// The gaming mode states as GamingModeModel.GamingModeState holds them (the int values of
    /// Contract.GamingModeLib.GamingModeState: Off 0, On 1, GameLaunched 2), used when the device
    /// reports its game mode switched on or off.
    /// </summary>
    public enum GamingModeEnum
    {
        Off = 0,
        On = 1,
        GameLaunched = 2
    }

    /// <summary>
    /// HID usage codes (keyboard page) of the two keys a Japanese (JIS) keyboard has in place of
    /// the ISO keys: JIS backslash / Ro (International1, 0x87) and JIS Yen (International3, 0x89).
    /// Both share a scan-code HID_Id (49 / 50) with other keys, so the JP view finds them by
    /// ButtonModel.PrimaryHIDCode.
    /// </summary>
    public static class ConfigOptions
    {
        public const int HID_CODE_JIS_BACKSLASH = 0x87;
        public const int HID_CODE_JIS_YEN = 0x89;
    }

    /// <summary>
    /// Raised when the advanced lighting effect widget switches between advanced and basic mode;
    /// the basic lighting effects are disabled while advanced mode is on.
    /// </summary>
    public class EffectModeEventArgs : EventArgs
    {
        public EffectModeEventArgs(bool isAdvanceMode)
        {
            IsAdvanceMode = isAdvanceMode;
        }

        public bool IsAdvanceMode { get; private set; }
    }
}

namespace Ixtelin.Charlotte.UI
{
    /// <summary>
    /// The main window's tab categories this plug-in names, by their value in
    /// UtilityFunctions.pluginListDictionary: the laptop is a SYSTEM device (8), and the lighting
    /// (Chroma) module is a MODULE tile (21), as the main window's GetChromaPlugin types it.
    /// </summary>
    public enum PluginType
    {
        CHARLOTTE = 8,
        LIGHTING = 21,
    }
}
