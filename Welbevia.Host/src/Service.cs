/*
 * Runs the host as a Windows service, or under a debug form when started interactively. Start
 * resets the trace log, refreshes runtime folders from staging folders under common application
 * data, starts the OWIN web app, registers a native control handler for power and device
 * notifications, and launches processes in the user session. That handler forwards power, session
 * and shutdown events to the system status service and queues device arrivals and removals. Stop
 * unregisters the notification handles, kills the interactive process and disposes the container.
 * Program resolves missing assemblies beside the requester or in the runtime binary folder,
 * caching each by path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using System.Diagnostics;
using System.Linq;
using Microsoft.VisualBasic.Logging;
using System.IO;
using System.ServiceProcess;
using Common.Host;
using Microsoft.Owin.Hosting;

namespace Welbevia.Host
{
    /// <summary>
    /// The public _Start and _Stop methods hold the real start and stop work; OnStart and OnStop
    /// only delegate to them before calling the base implementation.
    /// </summary>
    public class Service : ServiceBase
    {
        #region Field Region

        /// <summary>
        /// Power-setting notification handles for monitor power and battery percentage. Zero means
        /// not registered, and _Stop unregisters only the nonzero ones.
        /// </summary>
        private nint _hDisplaySrc = IntPtr.Zero;
        private nint _hBatterySrc = IntPtr.Zero;
        /// <summary>
        /// Handle from RegisterServiceCtrlHandlerEx; both power-setting registrations and both
        /// device registrations are made against it.
        /// </summary>
        private nint _hServiceHandle = IntPtr.Zero;
        /// <summary>
        /// Device notification handles for the HID and the USB device interface classes, in that
        /// order of registration.
        /// </summary>
        private nint _hDeviceHandle = IntPtr.Zero;
        private nint _hDeviceBootHandle = IntPtr.Zero;

        private BootStrapper _boot;
        private ISystemStatus _systemStatus;
        private IServiceStatus _serviceStatus = null;
        private IProcessExtensions _processExtensions = null;
        /// <summary>
        /// Held in a field so the garbage collector cannot collect the delegate while native code
        /// still holds the callback pointer to it.
        /// </summary>
        private Win32PInvoke.ServiceControlHandlerEx _powerNotificationCallback;
        /// <summary>
        /// Created only after both device registrations succeed; otherwise it stays null, and the
        /// null-conditional calls skip Enqueue and Stop.
        /// </summary>
        private DeviceDetectionThread _deviceDetectionHandler;
        private IContainer components = null;

        #endregion

        #region Constructor

        public Service()
        {
            // InitializeComponent runs first and sets the service name; the flags after it tell
            // ServiceBase which controls this service accepts.
            InitializeComponent();
            CanHandlePowerEvent = true;
            CanHandleSessionChangeEvent = true;
            CanStop = true;
            CanShutdown = true;
        }

        #endregion

        #region Overriden Method Region

        protected override void OnStart(string[] args)
        {
            // Start work runs before base.OnStart, so an exception thrown by _Start propagates out
            // of OnStart.
            _Start();
            base.OnStart(args);
        }

        protected override void OnStop()
        {
            _Stop();
            base.OnStop();
        }

        public void _Start()
        {
            // Measures the whole start sequence; the elapsed time is traced just before Started is
            // reported.
            var startTimer = Stopwatch.StartNew();

            // Add listener to capture debug from independent devices
            string progDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            // log_filepath is taken relative to the common application data folder; Path.Combine
            // returns the setting unchanged if it is an absolute path.
            string logPath = Path.Combine(progDataPath, ConfigurationManager.AppSettings["log_filepath"]);
            string logLocation = Path.GetDirectoryName(logPath);

            // Deleting the previous log gives each start a fresh file; if the file is locked, the
            // error is swallowed and new entries are appended to the old content.
            if (File.Exists(logPath))
            {
                try
                {
                    File.Delete(logPath);
                }
                catch (Exception)
                {
                    /* Do nothing, logs will continue to build */
                }
            }

            // The directory must exist before the listener below writes its first entry.
            if (!Directory.Exists(logLocation))
            {
                Directory.CreateDirectory(logLocation);
            }
            

            // Setting a custom location, the log's directory and its base name makes the listener
            // write to the same path that was just deleted.
            FileLogTraceListener fileListener = new FileLogTraceListener(logPath)
            {
                TraceOutputOptions = TraceOptions.DateTime
            };
            fileListener.Location = LogFileLocation.Custom;
            fileListener.BaseFileName = Path.GetFileNameWithoutExtension(logPath);
            fileListener.CustomLocation = Path.GetDirectoryName(logPath);
            fileListener.MaxFileSize = 1048576L; //1MB
            Trace.Listeners.Add(fileListener);
            // AutoFlush writes every trace entry to the file at once, so entries are not lost if
            // the process ends abruptly.
            Trace.AutoFlush = true;
            Trace.TraceInformation("****************************Starting Welbevia Web Service****************************");

            // Copy SDKs to bin to make it local
            var stagingBinPath = Path.Combine(progDataPath, ConfigurationManager.AppSettings["staging_binary_path"]);
            // Each staging path has a matching runtime path below; staging folders act as the
            // source and runtime folders as the target.
            var stagingDevPath = Path.Combine(progDataPath, ConfigurationManager.AppSettings["staging_device_path"]);
            var stagingLlbPath = Path.Combine(progDataPath, ConfigurationManager.AppSettings["staging_lib_path"]);

            var binPath = Path.Combine(progDataPath, ConfigurationManager.AppSettings["runtime_binary_path"]);
            var devPath = Path.Combine(progDataPath, ConfigurationManager.AppSettings["runtime_device_path"]);
            var llbPath = Path.Combine(progDataPath, ConfigurationManager.AppSettings["runtime_lib_path"]);
            
            
            // The runtime binary folder is deleted and rebuilt only when a staging binary folder
            // exists. Device files are copied only in that same case, and over the existing device
            // folder without deleting it first.
            if (Directory.Exists(stagingBinPath))
            {
                if (Directory.Exists(binPath))
                {
                    Trace.TraceInformation($"Deleting {binPath} binaries path");
                    DirectoryHelper.DeleteDirectory(binPath);
                }

                // Copy staging to bin path
                Trace.TraceInformation($"Copying {stagingBinPath} directory to {binPath} binaries path");
                var copied = DirectoryHelper.CopyDirToBin(stagingBinPath, binPath);
                Trace.TraceInformation($"{copied} files copied");
                // then devices
                if (Directory.Exists(stagingDevPath))
                {
                    Trace.TraceInformation($"Copying {stagingDevPath} directory to {devPath} devices binaries path");
                    DirectoryHelper.Copy(stagingDevPath, devPath);
                    Trace.TraceInformation($"Copying of {stagingDevPath} done.");
                }
            }

            // The lib folder is refreshed independently of the binary folder: deleted and recopied
            // whenever its staging folder exists.
            if (Directory.Exists(stagingLlbPath))
            {
                if (Directory.Exists(llbPath))
                {
                    Trace.TraceInformation($"Deleting {llbPath} lib binaries path");
                    DirectoryHelper.DeleteDirectory(llbPath);
                }

                // Copy to devices lib path
                Trace.TraceInformation($"Copying {stagingLlbPath} directory to {llbPath} lib binaries path");
                DirectoryHelper.Copy(stagingLlbPath, llbPath);
                Trace.TraceInformation($"Copying of {stagingLlbPath} done.");
            }

            // The DLL lands in a subfolder of the staging lib path; that folder was already copied
            // to the runtime lib path above during this start.
            CopyRzAPIChromaSDKDLL(stagingLlbPath);

            _boot = BootStrapper.Instance;

            // Subscribing lets the status service request a stop, which runs OnStopServiceEvent
            // and then ServiceBase.Stop.
            _serviceStatus = _boot.ServiceProvider.GetService(typeof(IServiceStatus)) as IServiceStatus;
            _serviceStatus.OnStopServiceEvent += OnStopServiceEvent;
            _serviceStatus?.ServiceStatusChanged(ServiceStatus.Starting);
            
            // SignalR
            try
            {
                // A failure to start the web app is only traced, so the service keeps running
                // without its web endpoints.
                WebApp.Start<Startup>(ConfigurationManager.AppSettings["uri"]);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error while running SignalR, " + ex.Message);
            }

            _processExtensions = _boot.ServiceProvider.GetService(typeof(IProcessExtensions)) as IProcessExtensions;

            // Both listeners return at once when running interactively, so the debug form gets no
            // native notifications. The device listener registers against _hServiceHandle, which
            // only the system listener sets, so this order is required.
            SetupSystemEventListener();
            SetupDeviceEventListener();

            startTimer.Stop();
            var elapsedMs = startTimer.ElapsedMilliseconds;
            Trace.TraceInformation($"Service _Start took {elapsedMs} milliseconds");
            
            // Started is reported before the user-session processes are launched, so launch
            // problems do not delay or change the reported status.
            _serviceStatus?.ServiceStatusChanged(ServiceStatus.Started);

            StartInterActiveProcess();
        }

        private void OnStopServiceEvent()
        {
            Trace.TraceInformation($"OnStopServiceEvent: Stop service manually.");

            // ServiceBase.Stop ends in OnStop and therefore in _Stop.
            Stop();
        }

        /// <summary>
        /// Looks up the SDK install folder under HKLM and, when the InstallPath value is present
        /// and non-empty and its bin folder holds the DLL, copies that DLL into a subfolder of the
        /// given staging lib path. A missing key, value or file leaves everything untouched.
        /// </summary>
        private void CopyRzAPIChromaSDKDLL(string stagingLibPath)
        {
            string ixtelinChromaRegPath = @"SOFTWARE\Ixtelin Chroma SDK";
            string installPath = @"InstallPath";
            string apiDllPath = string.Empty;

            var apiDllFolder = Path.Combine(stagingLibPath, "ChromaAPI");

            // OpenSubKey returns null when the key is absent; a using block accepts null, and the
            // check below then skips all work.
            using (RegistryKey localKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ixtelinChromaRegPath))
            {
                if (localKey != null && localKey.GetValue(installPath) != null)
                {
                    var chromaInstallPath = localKey.GetValue(installPath) as string;
                    if (chromaInstallPath != string.Empty)
                    {
                        apiDllPath = Path.Combine(chromaInstallPath, @"bin", "RzAPIChromaSDK.dll");
                    }

                    if (File.Exists(apiDllPath))
                    {
                        DirectoryHelper.CopyFileToBin(apiDllPath, apiDllFolder);
                    }
                }
            }
        }

        public void _Stop()
        {
            // Device detection is stopped before the status change and before any handle is
            // unregistered.
            _deviceDetectionHandler?.Stop();
            _serviceStatus?.ServiceStatusChanged(ServiceStatus.Stopping); 

            var startTimer = Stopwatch.StartNew();

            // Unregister from receiving power notifications.
            if (_hDisplaySrc != IntPtr.Zero)
            {
                Win32PInvoke.UnregisterPowerSettingNotification(_hDisplaySrc);
            }

            if (_hBatterySrc != IntPtr.Zero)
            {
                Win32PInvoke.UnregisterPowerSettingNotification(_hBatterySrc);
            }

            // Both device notification handles are released here, after the power-setting handles.
            if (_hDeviceHandle != IntPtr.Zero)
            {
                Win32PInvoke.UnregisterDeviceNotification(_hDeviceHandle);
            }

            if (_hDeviceBootHandle != IntPtr.Zero)
            {
                Win32PInvoke.UnregisterDeviceNotification(_hDeviceBootHandle);
            }

            // Kills every running copy of the interactive process before the container is
            // disposed.
            StopInterActiveProcess();
            // _boot is only assigned in _Start, so _Stop requires that _Start ran first.
            _boot.Container.Dispose();

            Trace.TraceInformation("***DI Module Disposed***");
            Trace.TraceInformation("****************************Stopping Welbevia Web Service****************************");
            
            startTimer.Stop();
            var elapsedMs = startTimer.ElapsedMilliseconds;
            Trace.TraceInformation($"Service _Stop took {elapsedMs} milliseconds");
            _serviceStatus?.ServiceStatusChanged(ServiceStatus.Stopped);
        }

        /// <summary>
        /// Does nothing when running interactively or when the container has no ISystemStatus.
        /// Otherwise registers the native control handler for this service name, then monitor power
        /// and battery percentage notifications against its handle. Each failure is traced and ends
        /// setup, leaving the later handles at zero.
        /// </summary>
        private void SetupSystemEventListener()
        {
            if (Environment.UserInteractive)
            {
                return;
            }

            _systemStatus = BootStrapper.Instance.ServiceProvider.GetService(typeof(ISystemStatus)) as ISystemStatus;
            if (_systemStatus == null)
            {
                return;
            }

            _powerNotificationCallback = ServiceControlHandler;
            // The returned handle identifies this service to the power-setting and device
            // registrations that follow.
            _hServiceHandle = Win32PInvoke.RegisterServiceCtrlHandlerEx(ServiceName, _powerNotificationCallback, IntPtr.Zero);

            if (_hServiceHandle == IntPtr.Zero)
            {
                Trace.TraceError("RegisterServiceCtrlHandlerEx failed.");
                return;
            }

            // Registers for monitor power on/off changes; the callback arrives as a power event
            // with a power-setting payload.
            _hDisplaySrc = Win32PInvoke.RegisterPowerSettingNotification(_hServiceHandle, ref Win32PInvoke.GUID_MONITOR_POWER_ON,
                Win32PInvoke.DEVICE_NOTIFY_SERVICE_HANDLE);

            if (_hDisplaySrc == IntPtr.Zero)
            {
                Trace.TraceError("RegisterPowerSettingNotification GUID_MONITOR_POWER_ON failed.");
                return;
            }

            // Registers for battery percentage changes; ServiceControlHandler forwards their data
            // to OnBatteryEvent.
            _hBatterySrc = Win32PInvoke.RegisterPowerSettingNotification(_hServiceHandle, ref Win32PInvoke.GUID_BATTERY_PERCENTAGE_REMAINING,
                Win32PInvoke.DEVICE_NOTIFY_SERVICE_HANDLE);

            if (_hBatterySrc == IntPtr.Zero)
            {
                Trace.TraceError("RegisterPowerSettingNotification GUID_BATTERY_PERCENTAGE_REMAINING failed.");
                return;
            }
        }

        /// <summary>
        /// Registers for arrival and removal of HID device interfaces and then of USB device
        /// interfaces. One filter structure is reused, and its class GUID is changed between the
        /// two calls. The device detection thread is created only when both registrations succeed.
        /// </summary>
        private void SetupDeviceEventListener()
        {
            if (Environment.UserInteractive)
            {
                return;
            }

            var deviceInterface = new Win32PInvoke.DEV_BROADCAST_DEVICEINTERFACE();

            // dbcc_size must hold the marshalled size of the structure, and the same size is used
            // for each unmanaged buffer.
            var dbcDevicetype = Marshal.SizeOf(deviceInterface);
            deviceInterface.dbcc_size = dbcDevicetype;
            deviceInterface.dbcc_devicetype = Win32PInvoke.DBT_DEVTYP_DEVICEINTERFACE;
            deviceInterface.dbcc_classguid = Win32PInvoke.GUID_DEVINTERFACE_HID;  

            nint devBroadcastDeviceInterface = new nint();

            devBroadcastDeviceInterface = Marshal.AllocHGlobal(dbcDevicetype);
            // RegisterDeviceNotification takes a pointer, so the filter is copied into unmanaged
            // memory first.
            Marshal.StructureToPtr(deviceInterface, devBroadcastDeviceInterface, true);

            _hDeviceHandle = Win32PInvoke.RegisterDeviceNotification(_hServiceHandle, devBroadcastDeviceInterface, Win32PInvoke.DEVICE_NOTIFY_SERVICE_HANDLE);

            if (_hDeviceHandle == IntPtr.Zero)
            {
                Trace.TraceError("RegisterDeviceNotification failed.");
                return;
            }

            // Only the class GUID changes; size and device type stay as set above.
            deviceInterface.dbcc_classguid = Win32PInvoke.GUID_DEVINTERFACE_USB_DEVICE;
            devBroadcastDeviceInterface = Marshal.AllocHGlobal(dbcDevicetype);
            Marshal.StructureToPtr(deviceInterface, devBroadcastDeviceInterface, true);

            _hDeviceBootHandle = Win32PInvoke.RegisterDeviceNotification(_hServiceHandle, devBroadcastDeviceInterface, Win32PInvoke.DEVICE_NOTIFY_SERVICE_HANDLE);

            if (_hDeviceBootHandle == IntPtr.Zero)
            {
                Trace.TraceError("RegisterDeviceNotification failed.");
                return;
            }

            _deviceDetectionHandler = new DeviceDetectionThread();
        }

        /// <summary>
        /// Native callback for the handler registered in SetupSystemEventListener. It dispatches on
        /// the control code, and for device, power and session controls also on eventType, with
        /// eventData pointing at a structure whose type depends on both. Handled cases set
        /// NO_ERROR.
        /// </summary>
        private int ServiceControlHandler(int control, int eventType, nint eventData, nint context)
        {
            // Returned unchanged for any control or event type that no case below handles.
            int returnCode = 120;

            switch (control)
            {
                case Win32PInvoke.SERVICE_CONTROL_STOP:
                    Stop();
                    returnCode = Win32PInvoke.NO_ERROR;
                    break;

                case Win32PInvoke.SERVICE_CONTROL_DEVICEEVENT:
                    switch (eventType)
                    {
                        case Win32PInvoke.DBT_DEVICEARRIVAL:      // New hardware
                        case Win32PInvoke.DBT_DEVICEREMOVECOMPLETE:      // Hardware was removed
                            // Only the common header is read first; its device type decides
                            // whether the larger device-interface structure may be read from the
                            // same pointer.
                            var header = (Win32PInvoke.DEV_BROADCAST_HDR)Marshal.PtrToStructure(eventData, typeof(Win32PInvoke.DEV_BROADCAST_HDR));

                            if (header.dbch_DeviceType == Win32PInvoke.DBT_DEVTYP_DEVICEINTERFACE)
                            {
                                try
                                {
                                    // dbcc_name holds the device path from which the vendor and
                                    // product IDs are parsed.
                                    Win32PInvoke.DEV_BROADCAST_DEVICEINTERFACE deviceEvent = (Win32PInvoke.DEV_BROADCAST_DEVICEINTERFACE)
                                            Marshal.PtrToStructure(eventData, typeof(Win32PInvoke.DEV_BROADCAST_DEVICEINTERFACE));
                                    ushort vid = 0;
                                    ushort pid = 0;

                                    // Only events whose device path yields a VID matching
                                    // Vendor.Ixtelin are queued. Other vendors' devices are
                                    // ignored.
                                    if (DriverHelper.GetIdFromDevicePath(deviceEvent.dbcc_name, ref vid, ref pid) && Vendor.Ixtelin == vid)
                                    {
                                        // Queues the vendor ID, product ID and arrival or removal
                                        // event type for the detection thread, so the callback
                                        // does no device work itself.
                                        _deviceDetectionHandler?.Enqueue(vid, pid, (uint)eventType);
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Marshalling and parsing errors are traced here, so no
                                    // exception escapes this branch into the native caller.
                                    Trace.TraceError("Exception caught: {0}", e.Message);
                                }
                            }
                            break;
                    }
                    break;

                case Win32PInvoke.SERVICE_CONTROL_SHUTDOWN:
                    // System status learns of the shutdown before Stop disposes the container.
                    _systemStatus?.OnSystemShutdown();
                    Stop();
                    returnCode = Win32PInvoke.NO_ERROR;
                    break;

                case Win32PInvoke.SERVICE_CONTROL_INTERROGATE:
                    // Interrogate needs only a success code; no state changes.
                    returnCode = Win32PInvoke.NO_ERROR;
                    break;

                case Win32PInvoke.SERVICE_CONTROL_POWEREVENT:
                    switch (eventType)
                    {
                        case Win32PInvoke.PBT_APMPOWERSTATUSCHANGE:
                            // system power state has changed but could not determine is it a suspend or resume event from this event only. relies on other events for suspend and resume:
                            // https://msdn.microsoft.com/en-us/library/windows/desktop/aa363480(v=vs.85).aspx
                            _systemStatus?.OnPowerEvent(PowerModes.StatusChange);
                            returnCode = Win32PInvoke.NO_ERROR;
                            break;

                        case Win32PInvoke.PBT_APMSUSPEND:
                            _systemStatus?.OnPowerEvent(PowerModes.Suspend);
                            returnCode = Win32PInvoke.NO_ERROR;
                            break;

                        case Win32PInvoke.PBT_APMRESUMESUSPEND:
                            _systemStatus?.OnPowerEvent(PowerModes.Resume);
                            returnCode = Win32PInvoke.NO_ERROR;
                            break;

                        case Win32PInvoke.PBT_POWERSETTINGCHANGE:
                            // The setting GUID in the payload picks which of the two registered
                            // settings changed.
                            var settingEventIn = (Win32PInvoke.POWERBROADCAST_SETTING)Marshal.PtrToStructure(eventData, typeof(Win32PInvoke.POWERBROADCAST_SETTING));

                            if (settingEventIn.PowerSetting == Win32PInvoke.GUID_MONITOR_POWER_ON)
                            {
                                // Data 0 reports the display as off and 1 as on; any other value
                                // leaves returnCode unchanged.
                                switch (settingEventIn.Data)
                                {
                                    case 0x0:
                                        _systemStatus?.OnDisplayState(false);
                                        returnCode = Win32PInvoke.NO_ERROR;
                                        break;
                                    case 0x1:
                                        _systemStatus?.OnDisplayState(true);
                                        returnCode = Win32PInvoke.NO_ERROR;
                                        break;
                                }
                            }
                            else if (settingEventIn.PowerSetting == Win32PInvoke.GUID_BATTERY_PERCENTAGE_REMAINING)
                            {
                                // Battery data is forwarded unchanged to the system status
                                // service.
                                _systemStatus?.OnBatteryEvent(settingEventIn.Data);
                                returnCode = Win32PInvoke.NO_ERROR;
                            }
                            break;
                    }

                    break;

                case Win32PInvoke.SERVICE_CONTROL_SESSIONCHANGE:
                    //The following are the notifications that are sent to a service in response to a logon, logoff, fast-user switching event (as specified in WParam).
                    //Windows Server 2003 and Windows XP : The service must register to receive session change notifications by specifying the SERVICE_ACCEPT_SESSIONCHANGE control in a call to the RegisterServiceCtrlHandlerEx function.
                    switch (eventType)
                    {
                        //for notification of the console connect event.
                        case Win32PInvoke.WTS_CONSOLE_CONNECT:
                            _systemStatus?.OnSessionChange(SessionSwitchReason.ConsoleConnect);
                            // Console connect and session logon also restart the interactive and
                            // UI processes through StartInterActiveProcess; the other session
                            // events are only forwarded.
                            StartInterActiveProcess();
                            returnCode = Win32PInvoke.NO_ERROR;
                            break;

                        case Win32PInvoke.WTS_CONSOLE_DISCONNECT:
                            _systemStatus?.OnSessionChange(SessionSwitchReason.ConsoleDisconnect);
                            returnCode = Win32PInvoke.NO_ERROR;
                            break;

                        case Win32PInvoke.WTS_REMOTE_CONNECT:
                            _systemStatus?.OnSessionChange(SessionSwitchReason.RemoteConnect);
                            returnCode = Win32PInvoke.NO_ERROR;
                            break;

                        case Win32PInvoke.WTS_REMOTE_DISCONNECT:
                            _systemStatus?.OnSessionChange(SessionSwitchReason.RemoteDisconnect);
                            returnCode = Win32PInvoke.NO_ERROR;
                            break;

                        case Win32PInvoke.WTS_SESSION_LOGON:
                            _systemStatus?.OnSessionChange(SessionSwitchReason.SessionLogon);
                            StartInterActiveProcess();
                            returnCode = Win32PInvoke.NO_ERROR;
                            break;

                        case Win32PInvoke.WTS_SESSION_LOGOFF:
                            _systemStatus?.OnSessionChange(SessionSwitchReason.SessionLogoff);
                            returnCode = Win32PInvoke.NO_ERROR;
                            break;

                        // for notification of the session lock event.
                        case Win32PInvoke.WTS_SESSION_LOCK:
                            _systemStatus?.OnSessionChange(SessionSwitchReason.SessionLock);
                            returnCode = Win32PInvoke.NO_ERROR;
                            break;

                        // for notification of the session unlock event.
                        case Win32PInvoke.WTS_SESSION_UNLOCK:
                            _systemStatus?.OnSessionChange(SessionSwitchReason.SessionUnlock);
                            returnCode = Win32PInvoke.NO_ERROR;
                            break;
                        // for notification of the session remote control event.
                        case Win32PInvoke.WTS_SESSION_REMOTE_CONTROL:
                            _systemStatus?.OnSessionChange(SessionSwitchReason.SessionRemoteControl);
                            returnCode = Win32PInvoke.NO_ERROR;
                            break;
                    }

                    break;

            }

            return returnCode;
        }

        /// <summary>
        /// Kills running copies of the interactive process, starts it from the service's base
        /// directory as the current user, and then calls StartUI. A failed launch or an exception
        /// is traced, and StartUI still runs.
        /// </summary>
        private void StartInterActiveProcess()
        {
            StopInterActiveProcess();

            // Start Interactive Process as logged on user
            string uwpProcessPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["interactive_process"]);

            try
            {
                // If _processExtensions is null, the ?. call yields null and null == false is
                // false, so nothing is launched and nothing is traced.
                if (_processExtensions?.StartProcessAsCurrentUser(uwpProcessPath, null, null, true) == false)
                {
                    Trace.TraceError("Failed to launch interactive process");
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Exception caught: {0}", e.Message);
            }

            StartUI();
        }

        /// <summary>
        /// Launches the UI process as the current user when the start-on-startup setting is true,
        /// adding a start-minimized argument when the minimize setting is true. It returns early
        /// while either installer process is running.
        /// </summary>
        private void StartUI()
        {
            // GetProcessesByName matches names without the .exe extension; a match on either name
            // stops the UI launch.
            if (Process.GetProcessesByName("IxtelinInstaller").Length > 0 ||
                Process.GetProcessesByName("Ixtelin.Welbevia.Installer").Length > 0)
            {
                Trace.TraceInformation("StartUI: LWI is running. abort...");
                return;
            }

            // Start UI Process as logged on user
            string uiProcessPath = GetUIPath();

            var appSettings = GetSettingMinimizeAppOnStartUp();
            if (appSettings == null)
            {
                return;
            }

            Trace.TraceInformation($"Synapse UI StartOnStartUp {appSettings.Item1} and MinimizeOnStartUp {appSettings.Item2}");

            // start UI app only when start on startup setting is enabled
            if (appSettings.Item1)
            {
                // Without minimize, arguments stays empty. With minimize, it is the ui_process
                // setting followed by /StartMinimized; for example, a setting of App.exe gives
                // App.exe /StartMinimized.
                var arguments = string.Empty;
                var uiworker = ConfigurationManager.AppSettings["ui_process"];
                Trace.TraceInformation("Synapse UI path is : " + uiProcessPath);

                // minimize on startup setting is enabled
                if (appSettings.Item2)
                {
                    arguments = $"{uiworker} /StartMinimized";
                }

                Trace.TraceInformation("Synapse UI arguments is : " + arguments);

                try
                {
                    // As in StartInterActiveProcess, a null _processExtensions skips the launch
                    // without any trace.
                    if (_processExtensions?.StartProcessAsCurrentUser(uiProcessPath, arguments, null, true) == false)
                    {
                        Trace.TraceError("Failed to launch interactive process");
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceError("Exception caught: {0}", e.Message);
                }
            }
        }

        #endregion

        /// <summary>
        /// Sets the service name that SetupSystemEventListener passes to
        /// RegisterServiceCtrlHandlerEx.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanPauseAndContinue = true;
            this.CanHandleSessionChangeEvent = true;
            this.ServiceName = "Synapse 3 Web Service";
        }
        #region Helpers

        /// <summary>
        /// Returns the Minimize/StartUp settings in the ApplicationSettings.txt
        /// </summary>
        public static Tuple<bool, bool> GetSettingMinimizeAppOnStartUp()
        {
            // A missing file gives true for both settings, and so does any read, parse or cast
            // error, because the catch returns the same tuple.
            try
            {
                // fetch ApplicationSetting.txt
                var settingsFilePath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Ixtelin\\Welbevia\\Settings\\ApplicationSetting.txt");

                // assume start on start up and minimize on startup to be true
                if (!File.Exists(settingsFilePath))
                {
                    return new Tuple<bool, bool>(true, true);
                }

                dynamic jsonObj;

                using (var sr = new StreamReader(settingsFilePath))
                {
                    jsonObj = Newtonsoft.Json.JsonConvert.DeserializeObject(sr.ReadToEnd());
                }

                // Item1 is StartOnStartUp and Item2 is MinimizeOnStartUp; a missing or non-boolean
                // property throws and falls into the catch.
                return new Tuple<bool, bool>((bool)jsonObj.StartOnStartUp, (bool)jsonObj.MinimizeOnStartUp);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to get ApplicationSetting. " + ex);
                return new Tuple<bool, bool>(true, true);
            }
        }

        /// <summary>
        /// Starts from a fixed Program Files (x86) path ending in the ui_process setting. The HKLM
        /// UIExePath value replaces it when that value exists and is not an empty string.
        /// </summary>
        private string GetUIPath()
        {
            var uiProcessPath =
                $@"C:\Program Files (x86)\Ixtelin\Welbevia\WPFUI\Framework\Ixtelin Synapse 3 Host\{ConfigurationManager
                    .AppSettings["ui_process"]}";

            var ixtelinSynapseKeyPath = @"SOFTWARE\Ixtelin\Welbevia\IxtelinSynapse";
            var uiExePathInstallPath = @"UIExePath";

            using (RegistryKey localKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ixtelinSynapseKeyPath))
            {
                if (localKey != null && localKey.GetValue(uiExePathInstallPath) != null)
                {
                    var retrievedUiProcessPath = localKey.GetValue(uiExePathInstallPath) as string;
                    if (retrievedUiProcessPath != string.Empty)
                    {
                        uiProcessPath = retrievedUiProcessPath;
                    }
                }
            }

            return uiProcessPath;
        }
        
        /// <summary>
        /// Loops until no process with the interactive_process file name remains, killing every
        /// match and waiting 100 ms between checks. For example, a setting of Worker.exe is
        /// searched as Worker. Any exception from the lookup or from Kill is traced and ends the
        /// loop.
        /// </summary>
        private void StopInterActiveProcess()
        {
            try
            {
                while (Process.GetProcessesByName(
                          Path.GetFileNameWithoutExtension(
                              ConfigurationManager.AppSettings["interactive_process"])).Length > 0)

                {
                    foreach (var process in
                        Process.GetProcessesByName(
                            Path.GetFileNameWithoutExtension(ConfigurationManager.AppSettings["interactive_process"])))
                    {
                        process.Kill();
                    }

                    Thread.Sleep(100);
                }
            }
            catch (Exception e)
            {
                Trace.TraceError($"StopInterActiveProcess: Exception occured - {e.Message}");
            }
        }
        #endregion
        
        /// <summary>
        /// Standard component disposal; base.Dispose runs whether or not components was set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    static class Program
    {
        /// <summary>
        /// Caches loaded assemblies by full file path, so each file is loaded once and later
        /// requests for it reuse the same Assembly.
        /// </summary>
        private static readonly Dictionary<string, System.Reflection.Assembly> _libs = new Dictionary<string, System.Reflection.Assembly>();

        static Program()
        {
            // The static constructor runs before Main, so the resolver is in place before the
            // service or the debug form loads any dependency.
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }

        /// <summary>
        /// Returns null when no requesting assembly is known. Otherwise it checks the cache for the
        /// requester's folder, then for the runtime binary folder, then loads from whichever of
        /// those two files exists. LoadFile loads by exact path.
        /// </summary>
        private static System.Reflection.Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            if (args.RequestingAssembly == null)
            {
                return null;
            }

            Trace.TraceInformation($"Requesting assembly: {args.RequestingAssembly.FullName}");

            System.Reflection.Assembly assembly = null;
            string dll = new System.Reflection.AssemblyName(args.Name).Name;
            string ver = new System.Reflection.AssemblyName(args.Name).FullName;

            var location = Path.GetDirectoryName(args.RequestingAssembly.Location);
            location = Path.Combine(location, dll.Contains(".dll") ? dll : dll + ".dll");

            string progDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            var binPath = Path.Combine(progDataPath, ConfigurationManager.AppSettings["runtime_binary_path"]);
            var globalPath = Path.Combine(binPath, dll.Contains(".dll") ? dll : dll + ".dll");

            // Cache keys ignore the requested version, so a request for another version of an
            // already loaded file receives the cached assembly.
            if (_libs.ContainsKey(location))
            {
                Trace.TraceInformation($"{dll} already loaded locally. Reusing: {ver}");
                assembly = _libs[location];
            }
            else if (_libs.ContainsKey(globalPath))
            {
                Trace.TraceInformation($"{dll} already loaded globally. Reusing: {ver}");
                assembly = _libs[globalPath];
            }
            else if (File.Exists(location))
            {
                Trace.TraceInformation($"{location}: Resolving dependency using local path");

                try
                {
                    // A load failure is traced and null is returned, so the runtime raises its own
                    // load error for the original request.
                    assembly = System.Reflection.Assembly.LoadFile(location);
                    _libs[location] = assembly;
                    Trace.TraceInformation($"{location}: Successfully resolved.");
                }
                catch (Exception e) { Trace.TraceError($"{location}: {e.Message}"); }
            }
            else
            {
                Trace.TraceInformation($"{globalPath}: Resolving dependency using global path");

                if (File.Exists(globalPath))
                {
                    try
                    {
                        assembly = System.Reflection.Assembly.LoadFile(globalPath);
                        _libs[globalPath] = assembly;
                        Trace.TraceInformation($"{globalPath}: Successfully resolved.");
                    }
                    catch (Exception e) { Trace.TraceError($"{globalPath}: {e.Message}"); }
                }
            }

            return assembly;
        }

        static void Main()
        {
            // An interactive start runs the debug form instead of the service; both Setup methods
            // skip native registration in this mode.
            if (Environment.UserInteractive)
            {
                System.Windows.Forms.Application.EnableVisualStyles();
                System.Windows.Forms.Application.Run(new DebugServiceForm());
            }
            else
            {
                ServiceBase.Run(new Service());
            }
        }
    }
}
