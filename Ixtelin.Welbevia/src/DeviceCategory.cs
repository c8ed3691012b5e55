namespace Ixtelin.Welbevia
{
    /// <summary>
    /// A device's category as Contract.Common.Device.Type numbers it, in the numbering of
    /// UtilityFunctions.pluginListDictionary (the tab a category gets): 1 MOUSE, 2 KEYBOARD,
    /// 3 AUDIO (output), 4 KEYPAD, 7 CHROMA HDK (Chroma link), 8 SYSTEM (desktops and cases),
    /// 9 ACCESSORY, 11 MOUSE+MAT. An audio input device has 10, which has no tab of its own.
    /// MainWindow.OnDevicePlugout re-checks the Profiles and Chroma tabs after one of these goes.
    /// </summary>
    public enum DeviceCategory : uint
    {
        MOUSE = 1,
        KEYBOARD = 2,
        _AUDIOOUTPUT = 3,
        KEYPAD = 4,
        CHROMALINK = 7,
        DESK = 8,
        ACCESSORY = 9,
        _AUDIOINPUT = 10,
        PERIPHERAL = 11,
    }
}
