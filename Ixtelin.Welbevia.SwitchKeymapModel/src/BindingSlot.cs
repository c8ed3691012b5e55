namespace Ixtelin.Welbevia.SwitchKeymapModel
{
    /// <summary>
    /// The keymap slot a switch-keymap assignment sits on, first to last. The first slot (LEFT) has
    /// no previous keymap to switch to and the last (EXTRA) no next one.
    /// </summary>
    public enum BindingSlot
    {
        LEFT = 0,
        MIDDLE,
        RIGHT,
        EXTRA,
    }
}
