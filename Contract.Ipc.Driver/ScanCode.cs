namespace Contract.Ipc.Driver
{
    /// <summary>
    /// Keyboard scan codes as the input driver reports them (set 1 make codes; the right-hand keys
    /// that share a code with a left-hand one carry the E0 prefix in the high byte).
    /// </summary>
    public enum ScanCode : ushort
    {
        L_SHIFT = 0x2A,
        R_SHIFT = 0x36,
        L_ALT = 0x38,
        R_ALT = 0xE038,
    }
}
