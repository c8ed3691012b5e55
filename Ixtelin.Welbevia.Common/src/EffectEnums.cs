namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// How long one cycle of an effect lasts; the service's text is "short", "medium" or "long"
    /// (UtilityFunctions.AssignEffectDuration / AssignEffectDurationtoBackend).
    /// </summary>
    public enum EffectDuration
    {
        Short = 0,
        Medium = 1,
        Long = 2,
    }

    /// <summary>When an effect starts: at once ("auto") or on a key press ("onkeypress").</summary>
    public enum EffectPlaybackStart
    {
        Auto = 0,
        OnKeyPress = 1,
    }

    /// <summary>When an effect ends: never, after one cycle ("after 1 cycle") or on a key press.</summary>
    public enum EffectPlaybackEnd
    {
        Never = 0,
        OneCycle = 1,
        OnKeyPress = 2,
    }

    /// <summary>
    /// The wave directions a device offers (DeviceInstance.json "WaveDirection"): left/right,
    /// up/down or clockwise/anticlockwise. The second names are the ones some controls use.
    /// </summary>
    public enum WaveDirection
    {
        LeftToRight = 0,
        UpAndDown = 1,
        AntiClockAndClockwise = 2,
        LeftRight = LeftToRight,
        UpDown = UpAndDown,
        TopDown = UpAndDown,
        CyclicWaveEffect = AntiClockAndClockwise,
        ColockWise = AntiClockAndClockwise,
    }

    /// <summary>
    /// A device's type as Contract.Common.Device.Type holds it: 1 mouse, 2 keyboard, 3 audio, 4 keypad,
    /// 5 mouse mat, 6 game controller, 7 Chroma addressable, 11 mouse with mat (8 is a dongle,
    /// Common.OnScreenDisplayLib), and 9 desktop, 10 accessory.
    /// </summary>
    public enum DeviceType : uint
    {
        Mouse = 1,
        Keyboard = 2,
        Headset = 3,
        Keypad = 4,
        Mousepad = 5,
        GameController = 6,
        ChromaAddressableDevice = 7,
        Desktop = 9,
        Accessory = 10,
        MouseMat = 11,
    }
}
