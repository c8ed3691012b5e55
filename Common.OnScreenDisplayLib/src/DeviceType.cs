namespace Common.OnScreenDisplayLib
{
    /// <summary>
    /// Device type as an IDeviceInstance reports it in Type. The repo gives no number for a dongle
    /// (the clients use 1 mouse, 2 keyboard, 3 audio, 4 keypad, 5 mouse mat, 6 game controller,
    /// 7 Chroma and 11 mouse with mat), so it takes the first number none of them uses.
    /// </summary>
    public enum DeviceType : uint
    {
        Dongle = 8
    }
}
