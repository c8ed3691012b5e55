using System.ComponentModel;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// Mouse functions a button can be given. The Description is the English text the UI shows and compares
    /// (UtilityFunctions.GetStringValue); the two spellings of a function are the names the
    /// different screens use.
    /// </summary>
    public enum MouseAssignmentType
    {
        [Description("Left Click")]
        LeftClick = 0,
        [Description("Right Click")]
        RightClick = 1,
        [Description("Middle Click")]
        MiddleClick = 2,
        [Description("Middle Button")]
        MiddleButton = 3,
        [Description("Back Click")]
        BackClick = 4,
        [Description("Forward Click")]
        ForwardClick = 5,
        [Description("Double Click")]
        DoubleClick = 6,
        [Description("Scroll Up")]
        ScrollUp = 7,
        [Description("Scroll Down")]
        ScrollDown = 8,
        [Description("Scroll Left")]
        ScrollLeft = 9,
        [Description("Scroll Right")]
        ScrollRight = 10,
        [Description("Tilt Left")]
        TiltLeft = 11,
        [Description("Tilt Right")]
        TiltRight = 12,
        [Description("Back Side")]
        BackSide = 13,
        [Description("Front Side")]
        FrontSide = 14,
        [Description("DPI Cycle")]
        DPICycle = 15,
        [Description("DPI Loop")]
        DPILoop = 16,
        [Description("Step Dpi Up")]
        StepDpiUp = 17,
        [Description("Step Dpi Down")]
        StepDpiDown = 18,
        [Description("Cycle Polling Rate Up")]
        CyclePollingRateUp = 19,
        [Description("Cycle Polling Rate Down")]
        CyclePollingRateDown = 20,
        [Description("Left Click")]
        LEFT_CLICK = 21,
        [Description("Right Click")]
        RIGHT_CLICK = 22,
        [Description("Middle Click")]
        SCROLL_CLICK = 23,
        [Description("Mouse Button 4")]
        MOUSE_BUTTON_BACK = 24,
        [Description("Mouse Button 5")]
        MOUSE_BUTTON_FORWARD = 25,
        [Description("Double Click")]
        DOUBLE_CLICK = 26,
        [Description("Scroll Up")]
        SCROLL_UP = 27,
        [Description("Scroll Down")]
        SCROLL_DOWN = 28,
        [Description("Repeat Scroll Up")]
        REPEAT_SCROLL_UP = 29,
        [Description("Repeat Scroll Down")]
        REPEAT_SCROLL_DOWN = 30,
        [Description("Scroll Left")]
        SCROLL_LEFT = 31,
        [Description("Scroll Right")]
        SCROLL_RIGHT = 32,
        [Description("Mouse Primary Click")]
        MOUSE_PRIMARY_CLICK = 33,
        [Description("Mouse Right Click")]
        MOUSE_RIGHT_CLICK = 34,
        [Description("Mouse Middle Click")]
        MOUSE_MIDDLE_CLICK = 35,
        [Description("Mouse Back Click")]
        MOUSE_BACK_CLICK = 36,
        [Description("Mouse Forward Click")]
        MOUSE_FORWARD_CLICK = 37,
        [Description("Mouse Button4 Click")]
        MOUSE_BUTTON4_CLICK = 38,
        [Description("Mouse Button5 Click")]
        MOUSE_BUTTON5_CLICK = 39,
        [Description("Mouse Movement Wheel Up")]
        MOUSE_MOVEMENT_WHEEL_UP = 40,
        [Description("Mouse Movement Wheel Down")]
        MOUSE_MOVEMENT_WHEEL_DOWN = 41,
        [Description("Mouse Horizontal Wheel Tilt Left")]
        MOUSE_HORIZONTAL_WHEEL_TILT_LEFT = 42,
        [Description("Mouse Horizontal Wheel Tilt Right")]
        MOUSE_HORIZONTAL_WHEEL_TILT_RIGHT = 43,
        [Description("Mouse Scroll Lock")]
        MOUSE_SCROLL_LOCK = 44,
    }

    /// <summary>
    /// Sensitivity (DPI) functions a button can be given. The Description is the English text the UI shows and compares
    /// (UtilityFunctions.GetStringValue); the two spellings of a function are the names the
    /// different screens use.
    /// </summary>
    public enum SensitivityAssignmentType
    {
        [Description("Default")]
        Default = 0,
        [Description("Sensitivity")]
        Sensitivity = 1,
        [Description("Stage")]
        Stage = 2,
        [Description("Custom")]
        Custom = 3,
        [Description("DPI")]
        DPI = 4,
        [Description("Increase Sensitivity")]
        IncreaseSensitivity = 5,
        [Description("Decrease Sensitivity")]
        DecreaseSensitivity = 6,
        [Description("Sensitivity Clutch")]
        SensitivityClutch = 7,
        [Description("Sensitivity Cycle")]
        SensitivityCycle = 8,
        [Description("Sensitivity Loop")]
        SensitivityLoop = 9,
        [Description("Adjust Sensitivity")]
        AdjustSensitivity = 10,
        [Description("Advance Sensitivity")]
        AdvanceSensitivity = 11,
        [Description("On The Fly")]
        OnTheFly = 12,
        [Description("Increase X")]
        IncreaseX = 13,
        [Description("Decrease X")]
        DecreaseX = 14,
        [Description("Increase Y")]
        IncreaseY = 15,
        [Description("Decrease Y")]
        DecreaseY = 16,
        [Description("Sensitivity Stage Up")]
        SENSITIVITY_STAGE_UP = 17,
        [Description("Sensitivity Stage Down")]
        SENSITIVITY_STAGE_DOWN = 18,
        [Description("Sensitivity Clutch")]
        SENSITIVITY_CLUTCH = 19,
        [Description("On-The-Fly Sensitivity")]
        ONTHEFLYSENSITIVITY = 20,
        [Description("Default Sensitivity")]
        DEFAULTSENSITIVITY = 21,
        [Description("DPI Lock")]
        DPI_LOCK = 22,
        [Description("DPI Cycle Up")]
        DPI_CYCLE_UP = 23,
        [Description("DPI Cycle Down")]
        DPI_CYCLE_DOWN = 24,
        [Description("DPI Cycle Up Down")]
        DPI_CYCLE_UP_DOWN = 25,
        [Description("DPI Cycle Down Up")]
        DPI_CYCLE_DOWN_UP = 26,
    }

    /// <summary>
    /// Hypershift functions a button can be given. The Description is the English text the UI shows and compares
    /// (UtilityFunctions.GetStringValue); the two spellings of a function are the names the
    /// different screens use.
    /// </summary>
    public enum HyperShiftAssignmentType
    {
        [Description("Normal")]
        NORMAL = 0,
        [Description("Default")]
        DEFAULT = 1,
        [Description("Enabled")]
        ENABLED = 2,
        [Description("Hyper Shift")]
        HyperShift = 3,
    }

    /// <summary>
    /// Multimedia functions a button can be given. The Description is the English text the UI shows and compares
    /// (UtilityFunctions.GetStringValue); the two spellings of a function are the names the
    /// different screens use.
    /// </summary>
    public enum MultimediaAssignmentType
    {
        [Description("Volume Up")]
        VolumeUp = 0,
        [Description("Volume Down")]
        VolumeDown = 1,
        [Description("Mute")]
        Mute = 2,
        [Description("Mute Volume")]
        MuteVolume = 3,
        [Description("Next Track")]
        NextTrack = 4,
        [Description("Previous Track")]
        PreviousTrack = 5,
        [Description("Play Pause Track")]
        PlayPauseTrack = 6,
        [Description("Stop Track")]
        StopTrack = 7,
        [Description("Media Play")]
        MediaPlay = 8,
        [Description("Media Pause")]
        MediaPause = 9,
        [Description("Media Stop")]
        MediaStop = 10,
        [Description("Browser")]
        Browser = 11,
        [Description("Email")]
        Email = 12,
        [Description("Open Web Browser")]
        OpenWebBrowser = 13,
        [Description("Open Email")]
        OpenEmail = 14,
        [Description("Open Media Player")]
        OpenMediaPlayer = 15,
        [Description("Open Calculator")]
        OpenCalculator = 16,
        [Description("Volume Up")]
        VOLUME_UP = 17,
        [Description("Volume Down")]
        VOLUME_DOWN = 18,
        [Description("Mute")]
        MUTE = 19,
        [Description("Next Track")]
        NEXT_TRACK = 20,
        [Description("Previous Track")]
        PREV_TRACK = 21,
        [Description("Previous Track")]
        PREVIOUS_TRACK = 22,
        [Description("Play / Pause")]
        PLAY_PAUSE = 23,
        [Description("Internet Browser")]
        INTERNET_BROWSER = 24,
        [Description("Email Client")]
        EMAIL_CLIENT = 25,
        [Description("Blue Ray")]
        BLUE_RAY = 26,
        [Description("Show Desktop")]
        SHOW_DESKTOP = 27,
        [Description("Settings")]
        SETTINGS = 28,
        [Description("Lock")]
        LOCK = 29,
    }

    /// <summary>
    /// Windows shortcuts a button can be given. The Description is the English text the UI shows and compares
    /// (UtilityFunctions.GetStringValue); the two spellings of a function are the names the
    /// different screens use.
    /// </summary>
    public enum WindowsShortcutAssignmentType
    {
        [Description("Show Desktop")]
        ShowDesktop = 0,
        [Description("Run Dialog")]
        RunDialog = 1,
        [Description("Lock Machine")]
        LockMachine = 2,
        [Description("Minimize App")]
        MinimizeApp = 3,
        [Description("Maximize Restore App")]
        MaximizeRestoreApp = 4,
        [Description("Maximize All Windows")]
        MaximizeAllWindows = 5,
        [Description("Restore All Windows")]
        RestoreAllWindows = 6,
        [Description("Snap App Left")]
        SnapAppLeft = 7,
        [Description("Snap App Right")]
        SnapAppRight = 8,
        [Description("Mouse Left Button")]
        MouseLeftButton = 9,
        [Description("Mouse Middle Button")]
        MouseMiddleButton = 10,
        [Description("Mouse Right Button")]
        MouseRigthButton = 11,
        [Description("Mouse Scroll Up")]
        MouseScrollUp = 12,
        [Description("Mouse Scroll Down")]
        MouseScrollDown = 13,
        [Description("Action")]
        Action = 14,
        [Description("All Apps")]
        AllApps = 15,
        [Description("Charm")]
        Charm = 16,
        [Description("Copilot")]
        Copilot = 17,
        [Description("Devices")]
        Devices = 18,
        [Description("Dictate")]
        Dictate = 19,
        [Description("Screenshot")]
        Screenshot = 20,
        [Description("Search")]
        Search = 21,
        [Description("Settings")]
        Settings = 22,
        [Description("Share")]
        Share = 23,
        [Description("Snip")]
        Snip = 24,
        [Description("Speak")]
        Speak = 25,
        [Description("Start")]
        Start = 26,
        [Description("Virtual Desktop")]
        VirtualDesktop = 27,
        [Description("Maximize Window")]
        MAXIMIZE_WINDOW = 28,
        [Description("Minimize Window")]
        MINIMIZE_WINDOW = 29,
        [Description("Maximize Minimize Window")]
        MAXIMIZE_MINIMIZE_WINDOW = 30,
        [Description("Windows Close")]
        WIN_CLOSE = 31,
        [Description("Windows Left Arrow")]
        WIN_LEFT_ARROW = 32,
        [Description("Windows Right Arrow")]
        WIN_RIGHT_ARROW = 33,
        [Description("Windows Lock")]
        WIN_LOCK = 34,
        [Description("Windows Logout")]
        WIN_LOGOUT = 35,
        [Description("Windows Minimize All")]
        WIN_MINIMIZE_ALL = 36,
        [Description("Windows Next Window")]
        WIN_NEXT_WINDOW = 37,
        [Description("Windows Previous Window")]
        WIN_PREVIOUS_WINDOW = 38,
        [Description("Windows Open Media Center")]
        WIN_OPEN_MEDIA_CENTER = 39,
        [Description("Windows Open Task Manager")]
        WIN_OPEN_TASK_MANAGER = 40,
        [Description("Windows Show Hide Desktop")]
        WIN_SHOW_HIDE_DESKTOP = 41,
    }

    /// <summary>
    /// Windows 8 charms a button can be given. The Description is the English text the UI shows and compares
    /// (UtilityFunctions.GetStringValue); the two spellings of a function are the names the
    /// different screens use.
    /// </summary>
    public enum Windows8CharmsAssignmentType
    {
        [Description("All Charms")]
        AllCharms = 0,
        [Description("All App Commands")]
        AllAppCommands = 1,
        [Description("Device")]
        Device = 2,
        [Description("Hide Window")]
        HideWindow = 3,
        [Description("Lock PC")]
        LockPC = 4,
        [Description("Search")]
        Search = 5,
        [Description("Settings")]
        Settings = 6,
        [Description("Share")]
        Share = 7,
        [Description("Start")]
        Start = 8,
        [Description("Start Screen")]
        StartScreen = 9,
        [Description("Zoom")]
        Zoom = 10,
        [Description("Zoom In")]
        ZoomIn = 11,
        [Description("Zoom Complete")]
        ZoomComplete = 12,
        [Description("Charm")]
        CHARM = 13,
        [Description("Favorites")]
        FAVORITES = 14,
        [Description("Full Screen Start")]
        FULL_SCREEN_START = 15,
        [Description("Pinch In")]
        PINCH_IN = 16,
        [Description("Pinch Out")]
        PINCH_OUT = 17,
        [Description("Search")]
        SEARCH = 18,
        [Description("Settings")]
        SETTINGS = 19,
        [Description("Share")]
        SHARE = 20,
        [Description("Swipe Up")]
        SWIPE_UP = 21,
        [Description("Swipe Down")]
        SWIPE_DOWN = 22,
        [Description("Swipe Left")]
        SWIPE_LEFT = 23,
        [Description("Swipe Right")]
        SWIPE_RIGHT = 24,
        [Description("Zoom Out")]
        ZOOM_OUT = 25,
    }

    /// <summary>
    /// Turning a button off. The Description is the English text the UI shows and compares
    /// (UtilityFunctions.GetStringValue); the two spellings of a function are the names the
    /// different screens use.
    /// </summary>
    public enum DisableAssignmentType
    {
        [Description("Disable")]
        Disable = 0,
        [Description("Disable")]
        DISABLE = 1,
    }

    /// <summary>
    /// How an assigned macro plays back. The Description is the English text the UI shows and compares
    /// (UtilityFunctions.GetStringValue); the two spellings of a function are the names the
    /// different screens use.
    /// </summary>
    public enum PlayBackOptionsEnum
    {
        [Description("Hold")]
        Hold = 0,
        [Description("Toggle")]
        Toggle = 1,
        [Description("Repeat")]
        Repeat = 2,
        [Description("Repeat Count")]
        RepeatCount = 3,
        [Description("Repeat While Held")]
        RepeatWhileHeld = 4,
        [Description("Hold And Repeat")]
        HoldAndRepeat = 5,
        [Description("Loop")]
        Loop = 6,
        [Description("While Pressed")]
        WhilePressed = 7,
        [Description("Toggle On Off")]
        ToggleOnOff = 8,
        [Description("Press")]
        PRESS = 9,
        [Description("Press and Release")]
        PRESS_RELEASE = 10,
        [Description("Hold")]
        HOLD = 11,
        [Description("Toggle")]
        TOGGLE = 12,
        [Description("Sequence")]
        SEQUENCE = 13,
    }

    /// <summary>
    /// Directions a D-pad button can be given. The Description is the English text the UI shows and compares
    /// (UtilityFunctions.GetStringValue); the two spellings of a function are the names the
    /// different screens use.
    /// </summary>
    public enum DPADAssignmentTypeEnum
    {
        [Description("Disabled")]
        DISABLED = 0,
        [Description("Up")]
        UP = 1,
        [Description("Down")]
        DOWN = 2,
        [Description("Left")]
        LEFT = 3,
        [Description("Right")]
        RIGHT = 4,
    }

    /// <summary>
    /// The keys a dial or extra button sends (its function key). The Description is the English text the UI shows and compares
    /// (UtilityFunctions.GetStringValue); the two spellings of a function are the names the
    /// different screens use.
    /// </summary>
    public enum ButtonKeyType
    {
        [Description("F13")]
        KeyF13 = 0,
        [Description("F14")]
        KeyF14 = 1,
        [Description("F15")]
        KeyF15 = 2,
        [Description("Scrollleft")]
        SCROLLLEFT = 3,
        [Description("Scrollright")]
        SCROLLRIGHT = 4,
        [Description("Custom1")]
        CUSTOM1 = 5,
        [Description("Custom2")]
        CUSTOM2 = 6,
        [Description("Custom3")]
        CUSTOM3 = 7,
        [Description("Custom4")]
        CUSTOM4 = 8,
        [Description("Custom5")]
        CUSTOM5 = 9,
        [Description("Custom6")]
        CUSTOM6 = 10,
        [Description("Custom7")]
        CUSTOM7 = 11,
        [Description("Custom8")]
        CUSTOM8 = 12,
        [Description("Custom9")]
        CUSTOM9 = 13,
    }

    /// <summary>
    /// The hardware keys of a device that take an assignment besides its buttons. The Description is the English text the UI shows and compares
    /// (UtilityFunctions.GetStringValue); the two spellings of a function are the names the
    /// different screens use.
    /// </summary>
    public enum HardwareKeyType
    {
        [Description("Wheel Up")]
        WheelUp = 0,
        [Description("Wheel Down")]
        WheelDown = 1,
        [Description("Scrollleft")]
        SCROLLLEFT = 2,
        [Description("Scrollright")]
        SCROLLRIGHT = 3,
        [Description("Custom1")]
        CUSTOM1 = 4,
        [Description("Custom2")]
        CUSTOM2 = 5,
        [Description("Custom3")]
        CUSTOM3 = 6,
        [Description("Custom4")]
        CUSTOM4 = 7,
        [Description("Custom5")]
        CUSTOM5 = 8,
        [Description("Custom6")]
        CUSTOM6 = 9,
        [Description("Custom7")]
        CUSTOM7 = 10,
        [Description("Custom8")]
        CUSTOM8 = 11,
        [Description("Custom9")]
        CUSTOM9 = 12,
    }

    /// <summary>
    /// The kinds of function a button can be given. The Description is the English text the UI shows and compares
    /// (UtilityFunctions.GetStringValue); the two spellings of a function are the names the
    /// different screens use.
    /// </summary>
    public enum AssignmentType
    {
        [Description("Default")]
        Default = 0,
        [Description("Keyboard Function")]
        KeyboardFunction = 1,
        [Description("Mouse Function")]
        MouseFunction = 2,
        [Description("Mouse")]
        Mouse = 3,
        [Description("Sensitivity")]
        Sensitivity = 4,
        [Description("Macro")]
        Macro = 5,
        [Description("Inter Device")]
        InterDevice = 6,
        [Description("Inter Device Function")]
        InterDeviceFunction = 7,
        [Description("Switch Profile")]
        SwitchProfile = 8,
        [Description("Switch Lighting")]
        SwitchLighting = 9,
        [Description("Switch Lighting Mode")]
        SwitchLightingMode = 10,
        [Description("Hyper Shift")]
        HyperShift = 11,
        [Description("Hypershift")]
        Hypershift = 12,
        [Description("Launch Program")]
        LaunchProgram = 13,
        [Description("Launch Program Or Website")]
        LaunchProgramOrWebsite = 14,
        [Description("Multimedia")]
        Multimedia = 15,
        [Description("Windows Shortcuts")]
        WindowsShortcuts = 16,
        [Description("Windows8 Charms")]
        Windows8Charms = 17,
        [Description("Text")]
        Text = 18,
        [Description("Type Text")]
        TypeText = 19,
        [Description("Disable")]
        Disable = 20,
        [Description("Keyboard Function")]
        KEYBOARDFUNCTION = 21,
    }
}
