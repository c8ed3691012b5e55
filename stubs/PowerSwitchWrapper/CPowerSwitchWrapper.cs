// Stand-in for the C++/CLI CPowerSwitchWrapper (native device code, not in the repo) that
// 066 Common.DeviceDetection's DeviceDetectionFilter creates. It talks to no hardware: a device
// registered with DeviceAdded is reported as powered on (IsOn) until DeviceRemoved, and it never
// raises OnPowerSwitchEvent on its own, since no device here flips its power switch.
using System.Collections.Generic;

public delegate void OnPowerSwitchEventHandler(ulong handle, bool state);

public class CPowerSwitchWrapper
{
    private readonly object _lock = new object();
    private readonly Dictionary<ulong, uint> _devices = new Dictionary<ulong, uint>();

    /// <summary>
    /// Raised by the native side when a device's power switch changes (handle, on).
    /// </summary>
    public event OnPowerSwitchEventHandler OnPowerSwitchEvent;

    /// <summary>
    /// Starts watching the device on this handle.
    /// </summary>
    public bool DeviceAdded(uint pid, uint eid, ulong handle)
    {
        lock (_lock)
        {
            _devices[handle] = pid;
        }
        return true;
    }

    /// <summary>
    /// Returns whether the handle could be asked (it is registered); state is then true: the
    /// device is on.
    /// </summary>
    public bool IsOn(ulong handle, out bool state)
    {
        lock (_lock)
        {
            state = _devices.ContainsKey(handle);
            return state;
        }
    }

    /// <summary>
    /// Stops watching the handle.
    /// </summary>
    public bool DeviceRemoved(ulong handle)
    {
        lock (_lock)
        {
            return _devices.Remove(handle);
        }
    }
}
