/*
 * Hosts Service inside a window. The form starts the service, resolves status interfaces from the
 * shared container, and registers its window handle for monitor-power, battery and HID/USB
 * device-interface notifications. WndProc turns monitor on/off broadcasts into
 * ISystemStatus.OnDisplayState calls. It also forwards arrivals and removals of devices whose
 * parsed vendor id matches DriverHelper's constant to a DeviceDetectionThread queue. Registrations
 * run in a fixed order and stop at the first failure. Closing the form stops the service and
 * unregisters only the handles that were actually obtained.
 */
using System;
using Common.Host;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;

namespace Welbevia.Host
{
    public partial class DebugServiceForm : Form
    {
        /// <summary>
        /// Notification handles stay IntPtr.Zero when the constructor returns before reaching them.
        /// FormClosing relies on this to skip unregistering them.
        /// </summary>
        private readonly IntPtr _hDisplaySrc = IntPtr.Zero;
        private readonly IntPtr _hBatterySrc = IntPtr.Zero;
        private readonly Service _service;
        private IntPtr _hDeviceHandle = IntPtr.Zero;
        private IntPtr _hDeviceBootHandle = IntPtr.Zero;
        private readonly ISystemStatus _systemStatus;
        private readonly IServiceStatus _serviceStatus;
        private DeviceDetectionThread _deviceDetectionHandler;
        public DebugServiceForm()
        {
            InitializeComponent();
            _service = new Service();
            if (_service != null)
            {
                _service._Start();
                // The first read of BootStrapper.Instance builds the container, so this call can
                // take as long as the whole plugin scan. Either lookup yields null if its
                // interface is not registered.
                _systemStatus = BootStrapper.Instance.ServiceProvider.GetService(typeof(ISystemStatus)) as ISystemStatus;
                _serviceStatus = BootStrapper.Instance.ServiceProvider.GetService(typeof(IServiceStatus)) as IServiceStatus;

                // Reading this.Handle creates the window handle if it does not exist yet. That
                // lets notifications be directed at the form before it is shown.
                _hDisplaySrc = Win32PInvoke.RegisterPowerSettingNotification(this.Handle, ref Win32PInvoke.GUID_MONITOR_POWER_ON, Win32PInvoke.DEVICE_NOTIFY_WINDOW_HANDLE);

                if (_hDisplaySrc == IntPtr.Zero)
                {
                    Trace.TraceError("RegisterPowerSettingNotification failed.");
                    // Returning early leaves every later handle at zero and
                    // _deviceDetectionHandler null. From then on, WndProc drops device events.
                    return;
                }

                _hBatterySrc = Win32PInvoke.RegisterPowerSettingNotification(this.Handle, ref Win32PInvoke.GUID_BATTERY_PERCENTAGE_REMAINING, Win32PInvoke.DEVICE_NOTIFY_WINDOW_HANDLE);

                if (_hBatterySrc == IntPtr.Zero)
                {
                    Trace.TraceError("RegisterPowerSettingNotification failed.");
                    return;
                }

                // One struct serves both device registrations; only the interface class GUID
                // changes between them. Its marshalled size goes into dbcc_size.
                Win32PInvoke.DEV_BROADCAST_DEVICEINTERFACE DBD = new Win32PInvoke.DEV_BROADCAST_DEVICEINTERFACE();
                int DevBroadcastDeviceInterfaceSize = Marshal.SizeOf(DBD);

                DBD.dbcc_size = DevBroadcastDeviceInterfaceSize;
                DBD.dbcc_devicetype = Win32PInvoke.DBT_DEVTYP_DEVICEINTERFACE;
                DBD.dbcc_classguid = Win32PInvoke.GUID_DEVINTERFACE_HID;
                IntPtr DevBroadcastDeviceInterfaceBuffer = new IntPtr();
                DevBroadcastDeviceInterfaceBuffer = Marshal.AllocHGlobal(DevBroadcastDeviceInterfaceSize);
                Marshal.StructureToPtr(DBD, DevBroadcastDeviceInterfaceBuffer, true);

                _hDeviceHandle = Win32PInvoke.RegisterDeviceNotification(this.Handle, DevBroadcastDeviceInterfaceBuffer, Win32PInvoke.DEVICE_NOTIFY_WINDOW_HANDLE);

                if (_hDeviceHandle == IntPtr.Zero)
                {
                    Trace.TraceError("RegisterDeviceNotification failed.");
                    return;
                }

                // Second registration, for the USB device interface class, reusing the same struct
                // with the new GUID.
                DBD.dbcc_classguid = Win32PInvoke.GUID_DEVINTERFACE_USB_DEVICE;
                DevBroadcastDeviceInterfaceBuffer = new IntPtr();
                DevBroadcastDeviceInterfaceBuffer = Marshal.AllocHGlobal(DevBroadcastDeviceInterfaceSize);
                Marshal.StructureToPtr(DBD, DevBroadcastDeviceInterfaceBuffer, true);

                _hDeviceBootHandle = Win32PInvoke.RegisterDeviceNotification(this.Handle, DevBroadcastDeviceInterfaceBuffer, Win32PInvoke.DEVICE_NOTIFY_WINDOW_HANDLE);

                if (_hDeviceBootHandle == IntPtr.Zero)
                {
                    Trace.TraceError("RegisterDeviceNotification failed.");
                    return;
                }

                // Created only after every registration has succeeded.
                _deviceDetectionHandler = new DeviceDetectionThread();
            }
        }

        /// <summary>
        /// Stops the service first, then releases each notification registration that was actually
        /// obtained, skipping handles still at zero.
        /// </summary>
        private void DebugServiceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_service != null)
                _service._Stop();

            if (_hDisplaySrc != IntPtr.Zero)
                Win32PInvoke.UnregisterPowerSettingNotification(_hDisplaySrc);

            if (_hBatterySrc != IntPtr.Zero)
                Win32PInvoke.UnregisterPowerSettingNotification(_hBatterySrc);

            if (_hDeviceHandle != IntPtr.Zero)
                Win32PInvoke.UnregisterDeviceNotification(_hDeviceHandle);

            if (_hDeviceBootHandle != IntPtr.Zero)
                Win32PInvoke.UnregisterDeviceNotification(_hDeviceBootHandle);
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == Win32PInvoke.WM_POWERBROADCAST)
            {
                // Only power-setting changes are read. For these, lParam points at a
                // POWERBROADCAST_SETTING.
                if (m.WParam.ToInt32() == Win32PInvoke.PBT_POWERSETTINGCHANGE)
                {
                    var ps = (Win32PInvoke.POWERBROADCAST_SETTING)Marshal.PtrToStructure(m.LParam, typeof(Win32PInvoke.POWERBROADCAST_SETTING));
                    if (ps.PowerSetting == Win32PInvoke.GUID_MONITOR_POWER_ON)
                    {
                        // Any Data value other than 0 or 1 is ignored.
                        if (ps.Data == 0) // OFF
                            _systemStatus?.OnDisplayState(false);
                        else if (ps.Data == 1) // ON
                            _systemStatus?.OnDisplayState(true);
                    }
                }
            }
            else if (m.Msg == Win32PInvoke.WM_DEVICECHANGE)
            {
                var parm = (uint)m.WParam;
                // Only arrival and complete-removal codes are examined; every other
                // WM_DEVICECHANGE code falls through untouched.
                if (parm == Win32PInvoke.DBT_DEVICEARRIVAL || parm == Win32PInvoke.DBT_DEVICEREMOVECOMPLETE)
                {
                    // The common header is read first to confirm a device-interface broadcast,
                    // before the larger struct is read from the same pointer.
                    var hdr = (Win32PInvoke.DEV_BROADCAST_HDR)Marshal.PtrToStructure(m.LParam, typeof(Win32PInvoke.DEV_BROADCAST_HDR));
                    if (Win32PInvoke.DBT_DEVTYP_DEVICEINTERFACE == hdr.dbch_DeviceType)
                    {
                        try
                        {
                            // Catch exception when device cannot be dereferenced, a device may have been plugged in, put in sleep mode or shut down
                            // and some of its properties cannot be determined.
                            var dbv = (Win32PInvoke.DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(m.LParam, typeof(Win32PInvoke.DEV_BROADCAST_DEVICEINTERFACE));

                            ushort vid = 0, pid = 0;
                            // vid and pid start at 0 and are used only when one of the path
                            // parsers succeeds.
                            if (DriverHelper.GetIdFromDevicePath(dbv.dbcc_name, ref vid, ref pid))
                            {
                                // Events from devices with any other vendor id are dropped here.
                                if (DriverHelper.IXTELIN_VID == vid)
                                {
                                    Trace.TraceInformation(String.Format("vid {0} pid {1} type {2}", vid, pid, (int)m.WParam == Win32PInvoke.DBT_DEVICEARRIVAL ? "Plug" : "Unplug"));
                                    // wParam is passed as the type so the queue can tell an
                                    // arrival from a removal. If the handler is null, the event is
                                    // dropped.
                                    _deviceDetectionHandler?.Enqueue(vid, pid, (uint)m.WParam);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Trace.TraceError("Exception caught: {0}", e.Message);
                        }
                    }
                }
            }
            // Every message, handled here or not, still goes on to the default processing.
            base.WndProc(ref m);
        }
    }
}
