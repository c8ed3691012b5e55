namespace Common.Host
{
    /// <summary>
    /// Console display state. The first three values are the ones Windows reports for
    /// GUID_CONSOLE_DISPLAY_STATE (0 off, 1 on, 2 dimmed).
    /// </summary>
    public enum DisplayStatus
    {
        POWERDISPLAY_OFF = 0,
        POWERDISPLAY_ON = 1,
        POWERDISPLAY_DIM = 2,
        UNKNOW_PANEL_STATUS = 3
    }
}
