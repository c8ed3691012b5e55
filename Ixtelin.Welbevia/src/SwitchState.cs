namespace Ixtelin.Welbevia
{
    /// <summary>
    /// Contract.PowerSwitchLib.PowerSwitch.State: 0 off, 1 on (the state the device simulator and
    /// the service's power switch controller report).
    /// </summary>
    public enum SwitchState : uint
    {
        OFF = 0,
        ON = 1,
    }
}
