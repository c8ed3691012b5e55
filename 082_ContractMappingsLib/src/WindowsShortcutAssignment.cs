using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    /// <summary>
    /// SwitchApps is 0 and OfficeZoomOut is 29, all counting up implicitly. Member names, including
    /// SystemUtilitiy and Snipping_Tool, are serialized as spelled. Inserting a member shifts every
    /// later value, so new members belong at the end.
    /// </summary>
    [DataContract]
    public enum WindowsShortcutAssignment
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        SwitchApps = 0,
        [EnumMember]
        CloseApp,
        [EnumMember]
        Cut,
        [EnumMember]
        Copy,
        [EnumMember]
        Paste,
        [EnumMember]
        Undo,
        [EnumMember]
        SelectAll,
        [EnumMember]
        Find,
        [EnumMember]
        New,
        [EnumMember]
        Print,
        [EnumMember]
        Save,
        [EnumMember]
        SwapWindows,
        [EnumMember]
        CloseWindows,
        [EnumMember]
        LockPC,
        [EnumMember]
        OpenExplorer,
        [EnumMember]
        Run,
        [EnumMember]
        LaunchTaskManager,
        [EnumMember]
        SystemUtilitiy,
        [EnumMember]
        ShowDesktop,
        [EnumMember]
        CycleApps,
        [EnumMember]
        ZoomIn,
        [EnumMember]
        ZoomOut,
        [EnumMember]
        Sleep,
        [EnumMember]
        MSPaint,
        [EnumMember]
        Calculator,
        [EnumMember]
        Snipping_Tool,
        [EnumMember]
        User_Directory,
        [EnumMember]
        Notepad,
        [EnumMember]
        OfficeZoomIn,
        [EnumMember]
        OfficeZoomOut,
        [EnumMember]
        MinimizeApp,
        [EnumMember]
        MaximizeRestoreApp,
        [EnumMember]
        MouseLeftButton,
        [EnumMember]
        MouseRigthButton,
        [EnumMember]
        MouseMiddleButton,
        [EnumMember]
        MouseScrollDown,
        [EnumMember]
        MouseScrollUp,
        [EnumMember]
        SnapAppLeft,
        [EnumMember]
        SnapAppRight,
        [EnumMember]
        MaximizeAllWindows,
        [EnumMember]
        RestoreAllWindows,
    }
}
