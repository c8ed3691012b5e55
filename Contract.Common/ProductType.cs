namespace Contract.Common
{
    /// <summary>
    /// A product's kind as Device.Type numbers it: 1 mouse, 2 keyboard, 3 headset (audio), 4 keypad,
    /// 5 mouse mat. The client's lighting controls compare Device.Type with these; they write the
    /// names in more than one spelling, so each kind has its spellings as equal members.
    /// </summary>
    public enum ProductType : uint
    {
        MOUSE = 1,
        Mouse = MOUSE,
        Mice = MOUSE,
        KEYBOARD = 2,
        Keyboard = KEYBOARD,
        HEADSET = 3,
        Headset = HEADSET,
        KEYPAD = 4,
        Keypad = KEYPAD,
        NOSTROMO = KEYPAD,
        MOUSE_MAT = 5,
        Mousepad = MOUSE_MAT,
    }
}
