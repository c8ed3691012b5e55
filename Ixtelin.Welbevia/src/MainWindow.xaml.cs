/*
 * Code-behind for the application's main window. The constructor wires the window to account,
 * device-detection, device-event, tab-menu and macro-recording sources, restores the saved window
 * size, and starts a background thread that serves a named pipe. Each pipe connection supplies one
 * byte, which becomes a command run on the UI dispatcher to show, hide or shut down the window.
 * Account sync events toggle the chkSync indicator. Power-switch events and the first completed
 * sync rename and re-image a plugin entry. The isClosing flag is shared between the pipe thread
 * and the dispatcher: EXIT sets it and the pipe loop reads it.
 */
#define TRACE
using Contract.Common;
using Contract.Central;
using Contract.MacroLib;
using Contract.PowerSwitchLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.SettingsViewModel;
using Ixtelin.Welbevia.ViewModel;
using Ixtelin.Welbevia.ViewModelCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Shell;
using System.Windows.Threading;

namespace Ixtelin.Welbevia
{
    public partial class MainWindow : Window
    {
        private Ixtelin.AccountManager.AccountManagerClient objAccManagerClient;
        private Ixtelin.Welbevia.SettingWindow.MainWindow objSettingWindow;
        private string preLangCulture;

        /// <summary>
        /// Declared here, but none of the code below reads or writes it.
        /// </summary>
        private bool updateProfileAnimation;
        private bool updateDeviceTypeAnimation;
        private string apppath;

        private bool isLoadSynapseFromSettings;

        #region Private Variable
        private DeviceDetectionClient _deviceDetectionClient;
        private FeatureModeClient _featureModeClient;
        private DeviceEventsClient _deviceEventsClient;
        private readonly AccountsClient _accounts;
        private string MacroName = null;
        Guid MacroGuid;
        private bool isStart;
        private bool isMouseDown = false;
        private Point startPosition;

        private Macro objMacro;
        /// <summary>
        /// Both DPI values start at 96, the WPF device-independent baseline where one unit equals
        /// one pixel.
        /// </summary>
        private float desktopDpiX = 96;
        private float desktopDpiY = 96;
        private bool onDevicePlugin;
        /// <summary>
        /// Both minimums are loaded once in the constructor from the application settings and are
        /// not refreshed afterwards.
        /// </summary>
        private double kAppWindowWidthMinimum;
        private double kAppWindowHeightMinimum;
        private double tabControlItemWidth = 100.0; // Should match with Default tab width
        private bool isResizing = false;

        private double windowWidth;
        private bool isLoadedFully = false;
        private ObservableCollection<PluginTypeModel> objPluginTypeCollection;
        //UndoBackForward variable
        private Stack<Point> itemsAxis;
        private bool isBackOrForward = false;
        private IRzConfiguratorPlugin objPlugin;
        RzConfiguratorHost RzHost;

        #endregion
        private SettingsVM objSettingsVM;
        private TabMenuVM objTabMenuVM;
        private SlideInMenuViewModel objSlideMenuVM;
        //Private Members
        private UserNavigationHistory objUserNavigationHistory;
        /// <summary>
        /// Set only by SetApplicationSize, matching the WindowState restored from settings.
        /// </summary>
        private bool isMaximized;
        /// <summary>
        /// Written on the UI dispatcher by the EXIT command and read by the pipe thread's loop
        /// condition, which stops the server after the current connection.
        /// </summary>
        private bool isClosing;
        /// <summary>
        /// Created inside PipeServer on the server thread, so it stays null until that thread has
        /// started.
        /// </summary>
        private NamedPipeServerStream pipeServerStream;
        /// <summary>
        /// Marked as a background thread before it starts, so it does not keep the process alive
        /// once the UI exits.
        /// </summary>
        private Thread ServerThread;
        private SynapseUiTheme _theme;
        #region Public Variables
        /// <summary>
        /// Handed to DeviceDetectionClient, which fills it. It must therefore exist before that
        /// client is constructed.
        /// </summary>
        public ThreadSafeObservableCollection<ClientDevice> DEVICEDATASOURCE { get; set; }
        #endregion
        #region External Variables
        /// <summary>
        /// These four user32 imports give direct access to foreground, monitor and cursor functions
        /// that WPF does not expose.
        /// </summary>
        [DllImport("User32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(ref Point lpPoint);

        [DllImport("User32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        #endregion

        #region Available Methods
        public MainWindow()
        {
            RzLogger.WriteLine("Main Window constructor");
            try
            {
                // Must run first: named elements such as win, DropDownMenu, MainTabMenu,
                // btnUserAvatar, rzAvatarPop, ModulesListBox and chkSync are null until the XAML
                // is loaded.
                InitializeComponent();
                BrisaRiaClientUI.Instance().RegisterUI();
                LoadOptionalModuleResources();
                // SourceInitialized fires once the native window handle exists, which is earlier
                // than Loaded.
                win.SourceInitialized += new System.EventHandler(win_SourceInitialized);
                isLoadSynapseFromSettings = false;

                BrisaRiaClientUI.Instance().ShowPlugin += ShowPlugin;
                UtilityFunctions.OpenResetWindow += OpenSettingsResetWindow;

                objAccManagerClient = new Ixtelin.AccountManager.AccountManagerClient(String.Empty, String.Empty);
                objAccManagerClient.UILanguageChanged += ObjAccManagerClient_UILanguageChanged;
                // The theme value returned by the account manager is cast straight to the
                // SynapseUiTheme enum, without a range check.
                _theme = (SynapseUiTheme)objAccManagerClient.GetUITheme();
                kAppWindowWidthMinimum = ApplicationSetting.GetApplicationSettingInstance().MinimumAppWidth;
                kAppWindowHeightMinimum = ApplicationSetting.GetApplicationSettingInstance().MinimumAppHeight;

                DEVICEDATASOURCE = new ThreadSafeObservableCollection<ClientDevice>();
                new Macro();
                _deviceEventsClient = DeviceEventsClient.getInstance();

                objUserNavigationHistory = UserNavigationHistory.GetInstance();
                ApplicationSetting.GetApplicationSettingInstance().PropertyChanged += MainWindow_PropertyChanged;
                objUserNavigationHistory.PropertyChanged += ObjUserNavigationHistory_PropertyChanged;
                Loaded += MainWindow_Loaded;
                windowWidth = Application.Current.MainWindow.Width;

                objPluginTypeCollection = new ObservableCollection<PluginTypeModel>();
                itemsAxis = new Stack<Point>();

                // The menu is bound to the collection itself, so later additions to
                // objPluginTypeCollection appear without rebinding.
                DropDownMenu.ItemsSource = objPluginTypeCollection;
                MainTabMenu.LayoutUpdated += MainTabMenu_LayoutUpdated;

                RzHost = new RzConfiguratorHost();
                global::Welbevia.Macros.Common.Utilities.EventDelegates.OnShowDevicePanelEvent += EventDelegates_OnShowDevicePanelEvent;
                global::Welbevia.Macros.Common.Utilities.EventDelegates.OnMainViewLoaded += EventDelegates_OnMainViewLoaded;
                global::Welbevia.Macros.Common.Utilities.EventDelegates.OnMacroRecordingStarted += EventDelegates_OnMacroRecordingStarted;
                global::Welbevia.Macros.Common.Utilities.EventDelegates.OnMacroRecordingStopped += EventDelegates_OnMacroRecordingStopped;
                // The tab-menu view model must exist before SynapsePlugin runs and before any sync
                // or power-switch handler reads objTabMenuVM.GetAllPlugins.
                objTabMenuVM = new TabMenuVM();
                MainTabMenu.DataContext = objTabMenuVM;

                objTabMenuVM.PropertyChanged += ObjTabMenuVM_PropertyChanged;
                SynapsePlugin(0, true);

                _featureModeClient = new FeatureModeClient();
                LoadOptionalModules();
                LoadModules();
                LoadIxtelinCustomTiles();
                RzLogger.WriteLine("Device detection client initialized");
                _deviceDetectionClient = new DeviceDetectionClient(DEVICEDATASOURCE);
                _deviceDetectionClient.OnDeviceLoading += OnDevicePlugin;
                _deviceDetectionClient.OnDeviceLoaded += OnDevicePluginLoaded;
                _deviceDetectionClient.OnDeviceRemoved += OnDevicePlugout;

                objSlideMenuVM = new SlideInMenuViewModel();
                objSettingsVM = new SettingsVM();
                btnUserAvatar.Loaded += BtnUserAvatar_Loaded;
                // The popup's top-left corner is placed relative to the avatar button. For a 40x40
                // button and a 200-wide popup, X = 40 - 200 - 10 = -170 and Y = 38. The popup's
                // right edge then sits 10 units inside the button's right edge, and its top
                // overlaps the button's bottom by 2.
                rzAvatarPop.CustomPopupPlacementCallback = new CustomPopupPlacementCallback((popupSize, targetSize, offset) =>
                {
                    Point p = new Point();
                    p.Y = targetSize.Height - 2;
                    p.X = targetSize.Width - popupSize.Width - 10;
                    CustomPopupPlacement[] ttplace = new CustomPopupPlacement[] { new CustomPopupPlacement(p, PopupPrimaryAxis.None) };
                    return ttplace;
                });

                //context switching
                var activeProfile = ApplicationSetting.GetApplicationSettingInstance().DeviceId;
                isStart = false;
                // DoWork runs on a thread-pool thread. Because the worker is started from the UI
                // thread, RunWorkerCompleted is raised back on the dispatcher.
                BackgroundWorker owroker = new BackgroundWorker();
                owroker.DoWork += OWroker_DoWork;
                owroker.RunWorkerCompleted += OWroker_RunWorkerCompleted;
                owroker.RunWorkerAsync();
                ModulesListBox.Items.Clear();

                // The window's DataContext is the slide-menu item list, not a view-model object,
                // so bindings in the window resolve against that list.
                DataContext = objSlideMenuVM.GetSlideMenuItems;

                _accounts = AccountsClient.Instance();
                _accounts.ReloadProfilePic += _accounts_ReloadProfilePic;

                UpdateClientUI.Instance().OnUninstallComplete += MainWindow_OnUninstallComplete;
                UpdateClientUI.Instance().OnUninstallStart += MainWindow_OnUninstallStart;

                RzLogger.FunctionExecutionTimeLog("MainWindow Loaded");
                RzLogger.WriteLine("MainWindow Loaded");

                // The saved size is applied after the view models and clients exist, so handlers
                // reacting to size changes find them set.
                SetApplicationSize();

                StartSynapseCommunicationServer();

                // These handlers are attached last, so power-switch and sync events raised during
                // construction are not handled here.
                _deviceEventsClient.OnEventPowerSwitchStateChanged += Dec_OnEventPowerSwitchStateChanged;
                _accounts.OnPostFirstSyncComplete += _accounts_OnPostFirstSyncComplete;
                _accounts.OnSyncProgress += _accounts_OnSyncProgress;
                _accounts.OnSyncComplete += _accounts_OnSyncComplete;
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("Error loading synapse window" + e);
            }
        }

        /// <summary>
        /// Only these six statuses hide the indicator. Any other status leaves it in its current
        /// state.
        /// </summary>
        private void _accounts_OnSyncComplete(SyncStatusEnum reason)
        {
            if (reason == SyncStatusEnum.SUCCESS || reason == SyncStatusEnum.BATCH_SUCCESS ||
                reason == SyncStatusEnum.SERVER_ERROR || reason == SyncStatusEnum.UPDATE_REQUIRED ||
                reason == SyncStatusEnum.ERROR || reason == SyncStatusEnum.DEVICE_NOT_CONFIGURED)
            {
                // BeginInvoke queues the change on the UI thread and returns at once, so the
                // caller is not blocked.
                Dispatcher.BeginInvoke(delegate ()
                {
                    chkSync.Visibility = Visibility.Hidden;
                });
                
            }
        }

        /// <summary>
        /// The indicator is visible while work remains. With 5 of 12 items complete it is Visible,
        /// and at 12 of 12 it becomes Hidden.
        /// </summary>
        private void _accounts_OnSyncProgress(SyncProgressEventArgsInfo args)
        {
            Dispatcher.BeginInvoke(delegate ()
            {
                chkSync.Visibility = (args.CompleteItems == args.TotalItems) ? Visibility.Hidden : Visibility.Visible;
            });
        }

        /// <summary>
        /// Passing null makes HandledMiaMat find the plugin entry itself, because no specific
        /// device arrives with this event.
        /// </summary>
        private void _accounts_OnPostFirstSyncComplete()
        {
            HandledMiaMat(null);
        }

        /// <summary>
        /// When device is null, a Device is built from the plugin entry with product ID 104. The
        /// switch state for that handle is then queried, and the entry's name and image are set
        /// from it. Devices with any other product ID are ignored.
        /// </summary>
        private void HandledMiaMat(Device device)
        {
            if (device == null)
            {
                PluginModel miaMat = objTabMenuVM.GetAllPlugins.Where(o => o.ProductID == 104).FirstOrDefault();
                if (miaMat != null)
                {
                    device = new Device { Product_ID = miaMat.ProductID, Edition_ID = miaMat.EditionID, Layout = miaMat.Layout, Handle = miaMat.Handle };
                }
            }
            if (device != null && device.Product_ID == 104)
            {
                PowerSwitchClient switchClient = new PowerSwitchClient();
                Contract.PowerSwitchLib.PowerSwitch PS600 = null;
                PS600 = switchClient.GetByDeviceHandle(device.Handle);
                if(PS600 != null)
                {
                    PluginModel miaMat = objTabMenuVM.GetAllPlugins.Where(o => o.ProductID == device.Product_ID).FirstOrDefault();
                    
                    if(PS600.State == (uint)SwitchState.ON)
                    {
                        // The name comes from a resource keyed by product ID, so product 104 reads
                        // the key "104_0_WithMouse". The image for edition 2, layout 1 would be
                        // PluginImages/104_2_1_WithMouse.png in that product's resource assembly.
                        miaMat.Name = Application.Current.TryFindResource($"{device.Product_ID}_0_WithMouse").ToString();
                        miaMat.PluginImagePath = $"pack://application:,,,/Ixtelin.Welbevia_{device.Product_ID}_{device.Edition_ID}.Resources;component/PluginImages/{device.Product_ID.ToString()}_{device.Edition_ID.ToString()}_{device.Layout.ToString()}_WithMouse.png";
                    }
                    else
                    {
                        // Any state other than ON, not just OFF, selects the without-mouse name
                        // and the image without the suffix.
                        miaMat.Name = Application.Current.TryFindResource($"{device.Product_ID}_0_WithoutMouse").ToString();
                        miaMat.PluginImagePath = $"pack://application:,,,/Ixtelin.Welbevia_{device.Product_ID}_{device.Edition_ID}.Resources;component/PluginImages/{device.Product_ID.ToString()}_{device.Edition_ID.ToString()}_{device.Layout.ToString()}.png";
                    }
                }
            }
        }

        /// <summary>
        /// Unlike HandledMiaMat, this method uses the state passed in rather than querying the
        /// switch. It looks up the entry by the device's own product ID, without restricting it to
        /// 104.
        /// </summary>
        private void Dec_OnEventPowerSwitchStateChanged(Device device, bool state)
        {
            // Invoke is synchronous, so the thread raising the event waits until the plugin entry
            // has been updated.
            Dispatcher.Invoke(() =>
            {
                PluginModel miaMat = objTabMenuVM.GetAllPlugins.Where(o => o.ProductID == device.Product_ID).FirstOrDefault();
                if (state)
                {
                    miaMat.Name = Application.Current.TryFindResource($"{device.Product_ID}_0_WithMouse").ToString();
                    miaMat.PluginImagePath = $"pack://application:,,,/Ixtelin.Welbevia_{device.Product_ID}_{device.Edition_ID}.Resources;component/PluginImages/{device.Product_ID.ToString()}_{device.Edition_ID.ToString()}_{device.Layout.ToString()}_WithMouse.png";
                }
                else
                {
                    miaMat.Name = Application.Current.TryFindResource($"{device.Product_ID}_0_WithoutMouse").ToString();
                    miaMat.PluginImagePath = $"pack://application:,,,/Ixtelin.Welbevia_{device.Product_ID}_{device.Edition_ID}.Resources;component/PluginImages/{device.Product_ID.ToString()}_{device.Edition_ID.ToString()}_{device.Layout.ToString()}.png";
                }
            });
        }

        private void StartSynapseCommunicationServer()
        {
            try
            {
                ServerThread = new Thread(PipeServer);
                ServerThread.IsBackground = true;
                ServerThread.Start();
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("Error while initializing messaging mode" + e);
            }
        }
        /// <summary>
        /// Enum.TryParse accepts any integer string, even one that is not a defined member. For
        /// example, 255 or the -1 that ReadByte returns at end of stream parses, matches no case in
        /// ActOnPipeCommand, and does nothing. NONE is returned only when parsing fails.
        /// </summary>
        private EPipeCommands InterpretePipeCommand(int v)
        {
            if (Enum.TryParse(String.Format("{0}", v), out EPipeCommands eCompiled))
            {
                return eCompiled;
            }

            return EPipeCommands.NONE;
        }


        /// <summary>
        /// The server allows one instance, uses byte mode and 4096-byte buffers. It serves one
        /// client at a time: wait, read one byte, act, disconnect, then repeat. Because
        /// WaitForConnection blocks, isClosing is checked only after a connection ends. Any
        /// exception logs and ends the thread for good.
        /// </summary>
        private void PipeServer(object data)
        {
            try
            {
                // The pipe is opened to the current user's SID with read and write rights, so only
                // the account that started this window can connect and send a command byte.
                var pipeSecurity = new PipeSecurity();
                var pipeAccessRule = new PipeAccessRule(WindowsIdentity.GetCurrent().User, PipeAccessRights.ReadWrite, AccessControlType.Allow);
                pipeSecurity.AddAccessRule(pipeAccessRule);
                pipeServerStream = new NamedPipeServerStream("IxtelinWelbeviaUI", PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.WriteThrough, 4096, 4096, pipeSecurity);
                do
                {
                    RzLogger.WriteLine("Waiting for client to connect to server");
                    pipeServerStream.WaitForConnection();
                    // Skipping the read while closing means a client connecting after EXIT has no
                    // effect.
                    if (pipeServerStream.IsConnected && !isClosing)
                    {
                        ActOnPipeCommand(InterpretePipeCommand(pipeServerStream.ReadByte()));
                    }
                    // Disconnect is needed before the same server instance can accept the next
                    // client.
                    pipeServerStream.Disconnect();
                }
                while (!isClosing);
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("error while piperserver thread" + e);
            }
        }

        private void ActOnPipeCommand(EPipeCommands c)
        {
            // Send is the highest dispatcher priority, and Invoke blocks the pipe thread until the
            // command finishes. Later clients therefore wait for the current command to complete.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Send,
                             new ThreadStart(() =>
                             {
                                 try
                                 {
                                     switch (c)
                                     {
                                         case EPipeCommands.NONE:
                                             return;

                                         case EPipeCommands.SHOW:
                                             {
                                                 this.Show();
                                                 if (this.WindowState == WindowState.Minimized)
                                                 {
                                                     this.WindowState = WindowState.Normal;
                                                 }
                                                 this.Activate();
                                                 // Setting Topmost to true and then false raises the
                                                 // window above others once, then restores normal
                                                 // stacking.
                                                 this.Topmost = true;
                                                 this.Topmost = false;

                                                 RzLogger.WriteLine($"Synapse Window Activated:{this.IsActive} and visible {this.Visibility}");
                                                 //if it could not be activated
                                                 if (!this.IsActive || this.Visibility != Visibility.Visible)
                                                 {
                                                     RzLogger.WriteLine("UI could not show, need to create new process for UI to launch");
                                                     //start the process responsible of UI
                                                     StartUI();
                                                 }
                                             }
                                             break;
                                         case EPipeCommands.MINIMIZE:
                                             {
                                                 this.Hide();
                                             }
                                             break;
                                         case EPipeCommands.EXIT:
                                             {
                                                 RzLogger.WriteLine("disconnected");
                                                 // The flag is set before Shutdown so the pipe loop
                                                 // ends once this connection has been disconnected.
                                                 isClosing = true;
                                                 Application.Current.Shutdown();
                                             }
                                             break;
                                     }
                                 }
                                 catch (Exception e)
                                 {
                                     RzLogger.WriteLine("error after command" + e);
                                 }
                             }));
        }

        /// <summary>
        /// The executable path is built relative to the base directory, going up one folder into a
        /// sibling host folder. Shutdown only requests the exit and returns, so the process start
        /// on the next line still runs. Failures are rethrown wrapped and then logged by
        /// ActOnPipeCommand's catch.
        /// </summary>
        private void StartUI()
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = Path.Combine(UtilityFunctions.GetBaseDirectoryPath(), "..\\Ixtelin Synapse 3 Host\\Ixtelin Synapse 3.exe");
                RzLogger.WriteLine("Synapse 3 location is:" + info.FileName);
                Application.Current.Shutdown();
                System.Diagnostics.Process.Start(info);
            }
            catch (Exception ex)
            {
                throw new Exception("StartProcessAsCurrentUser: Exception occured while trying to run " + ex);
            }
        }
        /// <summary>
        /// This method reads ApplicationSetting._instance directly, relying on
        /// GetApplicationSettingInstance having already created it earlier in the constructor.
        /// Exceptions are rethrown, and the constructor's catch then logs them.
        /// </summary>
        private void SetApplicationSize()
        {
            try
            {
                // The saved height and width apply only when the window was last left unmaximized.
                // Otherwise the window opens maximized and keeps its XAML size for restore.
                if (ApplicationSetting._instance.IsLastMaximized == false)
                {
                    Height = ApplicationSetting._instance.LastSetAppHeight;
                    Width = ApplicationSetting._instance.LastSetAppWidth;
                    WindowState = WindowState.Normal;
                    isMaximized = false;
                }
                else
                {
                    WindowState = WindowState.Maximized;
                    isMaximized = true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        private void _accounts_ReloadProfilePic()
        {
            // LoadAvatar runs on the thread pool, so the event's raiser returns without waiting
            // for the picture to reload.
            Task.Run(() =>
            {
                LoadAvatar();
            });
        }
        #endregion
    }
}
