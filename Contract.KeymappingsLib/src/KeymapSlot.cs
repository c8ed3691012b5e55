namespace Contract.KeymappingsLib
{
    /// <summary>
    /// The values of Keymapping.Slot: a device holds up to eight keymaps in slots One to Eight;
    /// None (0) marks a keymap not yet given a slot, e.g. one stored by an older version.
    /// </summary>
    public enum KeymapSlot
    {
        None = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8,
    }
}
