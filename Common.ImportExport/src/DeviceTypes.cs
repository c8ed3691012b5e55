namespace Common.ImportExport
{
    /// <summary>
    /// Device.Type values that an import checks for compatibility. Keyboard is 2, as the clients
    /// test Device.Type (1 mouse, 2 keyboard, 3 audio, 4 keypad, 5 mouse mat, 6 game controller,
    /// 7 Chroma, 8 dongle, 11 mouse with mat); the BlackWidow v2 keyboards report a type of their
    /// own, for which the repo gives no number, so it takes the first number none of those uses.
    /// </summary>
    public enum DeviceTypes : uint
    {
        Keyboard = 2,
        Ixtelin_Blackwidow_v2 = 9,
    }
}
