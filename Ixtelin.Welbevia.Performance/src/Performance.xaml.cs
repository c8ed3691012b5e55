/*
 * A WPF user control that shows and edits fan settings for the current device across four
 * performance modes (Ultrabook, Productivity, Gaming, Balanced). For each mode the user can switch
 * the fan between auto and manual and set a manual fan speed with a slider. SetAndLoadDevice reads
 * the device's stored settings into Model and pushes them into the controls; the UI handlers then
 * write each change back into Model and call AddBackendCall. AddBackendCall snapshots all of Model
 * into a new request and puts it on one of nine per-setting queues, each drained by its own
 * background task started in the constructor, so Set calls run off the UI thread and a burst of
 * changes to one setting collapses to the newest unsent snapshot. A fan-forced-auto event from the
 * device events client can force the Ultrabook fan back to auto and disable manual control.
 */
using System;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Threading.Tasks;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.ViewModelCommon;
using Contract.System.PerformanceModeLib;
using Contract.Common;

namespace Ixtelin.Welbevia.Performance
{
    /// <summary>
    /// Interaction logic for Performance.xaml
    /// </summary>
    public partial class Performance : UserControl
    {
        /// <summary>
        /// Device whose settings are shown; SetAndLoadDevice replaces it, and it supplies the
        /// request's Device and the name used in log lines.
        /// </summary>
        DeviceInfo objDevice = null;
        /// <summary>
        /// Used both to read settings by device handle and, from the queue threads, to send each
        /// queued request with Set.
        /// </summary>
        PerformanceModeClient objPerformanceClient = null;
        /// <summary>
        /// Shared events client from getInstance; only its fan-forced-auto event is used, and only
        /// while the control is loaded.
        /// </summary>
        DeviceEventsClient dec = null;
        /// <summary>
        /// When false, Slider_ValueChanged ignores slider changes, so values written by code while
        /// loading or switching modes are not sent back as user edits.
        /// </summary>
        private bool _isUiCall = true;
        /// <summary>
        /// Last settings read from the back end in SetAndLoadDevice; only the values copied from it
        /// into Model are used afterwards.
        /// </summary>
        Contract.System.PerformanceModeLib.PerformanceMode PerformanceModeGetter = null;
        /// <summary>
        /// True between the start and end of a thumb drag; it suppresses Slider_ValueChanged so a
        /// drag yields one request, from Slider_DragCompleted, instead of one per intermediate
        /// value.
        /// </summary>
        bool dragStarted = false;
        /// <summary>
        /// Holds the four slider styles looked up by key when the mode changes; it stays null until
        /// SetAndLoadDevice loads it.
        /// </summary>
        private ResourceDictionary res = null;
        /// <summary>
        /// Profile stamped on every request built by AddBackendCall; OnLoad sets it from the active
        /// profile.
        /// </summary>
        public Profile GetSetProfile
        {
            get; set;
        }
        /// <summary>
        /// Command reached from the markup through DataContext; it resets the slider through
        /// SetDefault.
        /// </summary>
        public ICommand DefaultCommand { get; set; }
        /// <summary>
        /// Latest value from the fan-forced-auto event; when true and Ultrabook is selected, manual
        /// fan control is disabled and the fan is forced to auto.
        /// </summary>
        private bool _isLocked = false;

        /// <summary>
        /// One pending-request queue per PerformanceCallType. AddBackendCall empties a queue of
        /// waiting items before adding, so its consumer skips stale requests for that setting.
        /// </summary>
        private BlockingCollection<Action> _modeCalls;
        private BlockingCollection<Action> _ultraModeCalls;
        private BlockingCollection<Action> _balancedModeCalls;
        private BlockingCollection<Action> _prodModeCalls;
        private BlockingCollection<Action> _gameModeCalls;
        private BlockingCollection<Action> _ultraRpmCalls;
        private BlockingCollection<Action> _balancedRpmCalls;
        private BlockingCollection<Action> _prodRpmCalls;
        private BlockingCollection<Action> _gameRpmCalls;

        // Other
        PerformanceModel Model;

        public Performance()
        {
            InitializeComponent();
            // Lets markup bindings such as DefaultCommand resolve against the control itself.
            DataContext = this;

            dec = DeviceEventsClient.getInstance();
            objDevice = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
            objPerformanceClient = new PerformanceModeClient();

            // The event subscription waits for Loaded and is removed on Unloaded, so the shared
            // events client does not hold or call into a control that is off screen.
            Loaded += PerformanceTab_Loaded;
            Unloaded += PerformanceTab_Unloaded;

            DefaultCommand = new RelayCommand(SetDefault);

            // Model starts empty; it is filled from the back end only when SetAndLoadDevice runs.
            Model = new PerformanceModel();
            // All nine queues must exist before ProcessBackendCalls runs, because each consumer
            // task reads its queue field when it starts and would fail on null.
            _modeCalls = new BlockingCollection<Action>();
            _ultraModeCalls = new BlockingCollection<Action>();
            _balancedModeCalls = new BlockingCollection<Action>();
            _prodModeCalls = new BlockingCollection<Action>();
            _gameModeCalls = new BlockingCollection<Action>();
            _ultraRpmCalls = new BlockingCollection<Action>();
            _balancedRpmCalls = new BlockingCollection<Action>();
            _prodRpmCalls = new BlockingCollection<Action>();
            _gameRpmCalls = new BlockingCollection<Action>();
            // The consumers start before any settings are loaded; their queues stay empty until a
            // handler calls AddBackendCall.
            ProcessBackendCalls();
        }

        /// <summary>
        /// Starts nine background loops on thread-pool tasks, one per queue. GetConsumingEnumerable
        /// blocks each loop until an item arrives and yields items in the order added. Requests for
        /// one setting are therefore sent one at a time and in order, while different queues run in
        /// parallel with no ordering between them. Each loop stays blocked on its pool thread until
        /// its collection is marked complete for adding.
        /// </summary>
        private void ProcessBackendCalls()
        {
            Task.Run(() =>
            {
                // Every action goes through RunBackendCall, which catches failures, so one failed
                // Set does not end this loop and stop the queue.
                foreach (var action in _modeCalls.GetConsumingEnumerable())
                {
                    RunBackendCall(action);
                }                
            });

            Task.Run(() =>
            {
                foreach (var action in _ultraModeCalls.GetConsumingEnumerable())
                {
                    RunBackendCall(action);
                }
            });

            Task.Run(() =>
            {
                foreach (var action in _balancedModeCalls.GetConsumingEnumerable())
                {
                    RunBackendCall(action);
                }
            });

            Task.Run(() =>
            {
                foreach (var action in _prodModeCalls.GetConsumingEnumerable())
                {
                    RunBackendCall(action);
                }
            });

            Task.Run(() =>
            {
                foreach (var action in _gameModeCalls.GetConsumingEnumerable())
                {
                    RunBackendCall(action);
                }
            });

            Task.Run(() =>
            {
                foreach (var action in _ultraRpmCalls.GetConsumingEnumerable())
                {
                    RunBackendCall(action);
                }
            });

            Task.Run(() =>
            {
                foreach (var action in _balancedRpmCalls.GetConsumingEnumerable())
                {
                    RunBackendCall(action);
                }
            });

            Task.Run(() =>
            {
                foreach (var action in _prodRpmCalls.GetConsumingEnumerable())
                {
                    RunBackendCall(action);
                }
            });

            Task.Run(() =>
            {
                foreach (var action in _gameRpmCalls.GetConsumingEnumerable())
                {
                    RunBackendCall(action);
                }
            });
        }

        /// <summary>
        /// Resets the slider of the selected mode to a fixed value: 3100 for Ultrabook, 4300 for
        /// Productivity, 4700 for Gaming, and 4300 for anything else, which covers Balanced. Each
        /// value lies inside the range that mode's slider is given, for example 4700 within
        /// Gaming's 4500 to 5000. Only the slider is set here. Model and the back end change only
        /// when Slider_ValueChanged takes up the new value, which it does when no drag is running
        /// and _isUiCall is true.
        /// </summary>
        private void SetDefault(object obj)
        {
            if (listModes.SelectedItem == itemUltrabook)
            {
                FanSpeedSlider.Value = 3100;
            }
            else if (listModes.SelectedItem == itemProductivity)
            {
                FanSpeedSlider.Value = 4300;
            }
            else if (listModes.SelectedItem == itemGaming)
            {
                FanSpeedSlider.Value = 4700;
            }
            else
            {
                FanSpeedSlider.Value = 4300;
            }
        }

        /// <summary>
        /// Subscribes on every load; the paired Unloaded handler removes the same delegate, so
        /// repeated load and unload cycles do not stack handlers.
        /// </summary>
        private async void PerformanceTab_Loaded(object sender, RoutedEventArgs e)
        {
            dec.OnFanForcedAutoChanged += Dec_OnFanForcedAutoChanged;
        }

        private void PerformanceTab_Unloaded(object sender, RoutedEventArgs e)
        {
            dec.OnFanForcedAutoChanged -= Dec_OnFanForcedAutoChanged;
        }

        /// <summary>
        /// Fills the control. The profile is read first so that any request queued during loading
        /// carries it; then the settings for the current device are loaded.
        /// </summary>
        public async Task OnLoad()
        {
            GetSetProfile = ApplicationSetting._instance.ActiveProfile;
            await SetAndLoadDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
        }
        /// <summary>
        /// Loads the stored settings for the given device and shows them. It loads the slider style
        /// dictionary, fetches settings by the device handle, and copies the auto flags and fan
        /// speeds of all four modes, plus the active mode, into Model. It then refreshes the
        /// controls on the UI thread. An exception thrown before that refresh, such as a failed
        /// fetch, is logged and leaves the controls as they were.
        /// </summary>
        public async Task SetAndLoadDevice(DeviceInfo objDevice)
        {
            try
            {
                // Later requests and log lines use this device.
                this.objDevice = objDevice;

                res = Application.LoadComponent(new Uri("/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Shared/RzSlider.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary;
                PerformanceModeGetter = objPerformanceClient.GetByDeviceHandle(objDevice.Handle);
                // The auto flags use 0 for manual and 1 for auto, as updateControlsBinding and the
                // radio button handlers read them.
                Model.UltrabookFanMode = PerformanceModeGetter.UltrabookSetting.Auto;
                Model.ProductivityFanMode = PerformanceModeGetter.ProductivitySetting.Auto;
                Model.GamingFanMode = PerformanceModeGetter.GamingSetting.Auto;
                Model.BalancedFanMode = PerformanceModeGetter.BalancedSetting.Auto;

                Model.UltrabookFanRpm = PerformanceModeGetter.UltrabookSetting.FanRPM;
                Model.ProductivityFanRpm = PerformanceModeGetter.ProductivitySetting.FanRPM;
                Model.GamingFanRpm = PerformanceModeGetter.GamingSetting.FanRPM;
                Model.BalancedFanRpm = PerformanceModeGetter.BalancedSetting.FanRPM;
                // The active mode is read last; updateControlsBinding branches on it to decide
                // which mode's values the slider and radio buttons show.
                Model.Mode = PerformanceModeGetter.Mode;

                // Dispatcher.Invoke runs the block on the UI thread and waits for it; when already
                // on the UI thread it runs the block directly.
                this.Dispatcher.Invoke(() =>
                {
                    // The flag is cleared for the refresh so that slider values set from Model are
                    // not treated as user edits and queued back.
                    _isUiCall = false;
                    updateControlsBinding();
                    _isUiCall = true;
                    // Builds the help text from five resource strings: the general help, then
                    // "Balanced - " with its tooltip and "Gaming - " with its tooltip, separated
                    // by blank lines. TryFindResource returns null for a missing key and
                    // string.Format prints null as empty, so a missing string leaves a gap rather
                    // than throwing.
                    HelpBtnTooltip.Content = string.Format("{0}\n\n{1} - {2}\n\n{3} - {4}", Application.Current.TryFindResource("performance_help_tooltip"), Application.Current.TryFindResource("Balanced"), Application.Current.TryFindResource("Balanced_Tooltip"), Application.Current.TryFindResource("Gaming"), Application.Current.TryFindResource("Gaming_Tooltip"));
                });
            }
            catch (Exception ex)
            {
                // Logs the failure with the device name instead of rethrowing it to the awaiting
                // caller.
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Updates the controls in the UI
        /// </summary>
        private void updateControlsBinding()
        {
            // Any mode other than Ultrabook, Productivity or Gaming is shown as Balanced. A fan
            // mode of 0 checks manual and enables the slider panel, and 1 checks auto and disables
            // it; any other value leaves the radio buttons and panel as they were.
            if (Model.Mode == PerformanceModeType.Ultrabook)
            {
                listModes.SelectedItem = itemUltrabook;

                if (Model.UltrabookFanMode == 0)
                {
                    manualRB.IsChecked = stkFanSpeed.IsEnabled = true;
                    autoRB.IsChecked = false;
                }
                else if (Model.UltrabookFanMode == 1)
                {
                    manualRB.IsChecked = stkFanSpeed.IsEnabled = false;
                    autoRB.IsChecked = true;
                }

                // A WPF slider clamps Value between Minimum and Maximum, so a stored Ultrabook
                // speed of 1500 would show as 1900 and one of 5200 as 5000.
                FanSpeedSlider.Style = res["IxtelinSliderForFanLow"] as Style;
                FanSpeedSlider.Minimum = 1900;
                FanSpeedSlider.Maximum = 5000;
                // Ultrabook has the widest range, 1900 to 5000.
                FanSpeedSlider.Value = Model.UltrabookFanRpm;

            }
            else if (Model.Mode == PerformanceModeType.Productivity)
            {
                listModes.SelectedItem = itemProductivity;

                if (Model.ProductivityFanMode == 0)
                {
                    manualRB.IsChecked = stkFanSpeed.IsEnabled = true;
                    autoRB.IsChecked = false;
                }
                else if (Model.ProductivityFanMode == 1)
                {
                    manualRB.IsChecked = stkFanSpeed.IsEnabled = false;
                    autoRB.IsChecked = true;
                }

                FanSpeedSlider.Style = res["IxtelinSliderForFanProduct"] as Style;
                // Productivity allows 3500 to 5000.
                FanSpeedSlider.Minimum = 3500;
                FanSpeedSlider.Maximum = 5000;
                FanSpeedSlider.Value = Model.ProductivityFanRpm;
            }
            else if (Model.Mode == PerformanceModeType.Gaming)
            {
                listModes.SelectedItem = itemGaming;

                if (Model.GamingFanMode == 0)
                {
                    manualRB.IsChecked = stkFanSpeed.IsEnabled = true;
                    autoRB.IsChecked = false;
                }
                else if (Model.GamingFanMode == 1)
                {
                    manualRB.IsChecked = stkFanSpeed.IsEnabled = false;
                    autoRB.IsChecked = true;
                }

                FanSpeedSlider.Style = res["IxtelinSliderForFanGame"] as Style;
                // Gaming has the narrowest range, 4500 to 5000, so manual mode can only choose the
                // upper speeds.
                FanSpeedSlider.Minimum = 4500;
                FanSpeedSlider.Maximum = 5000;
                FanSpeedSlider.Value = Model.GamingFanRpm;

            }
            else
            {
                listModes.SelectedItem = itemBalanced;

                if (Model.BalancedFanMode == 0)
                {
                    manualRB.IsChecked = stkFanSpeed.IsEnabled = true;
                    autoRB.IsChecked = false;
                }
                else if (Model.BalancedFanMode == 1)
                {
                    manualRB.IsChecked = stkFanSpeed.IsEnabled = false;
                    autoRB.IsChecked = true;
                }

                FanSpeedSlider.Style = res["IxtelinSliderForFanBalanced"] as Style;
                // Balanced allows 4000 to 5000; this branch also handles any unrecognised mode.
                FanSpeedSlider.Minimum = 4000;
                FanSpeedSlider.Maximum = 5000;
                FanSpeedSlider.Value = Model.BalancedFanRpm;
            }

            // Re-applies the fan lock after the refresh, because the branch above may have checked
            // manual for Ultrabook while the fan is forced to auto.
            EnableDisableManualLocking();
        }

        /// <summary>
        /// Event when the fan is locked
        /// </summary>
        /// <param name="device">Active device</param>
        /// <param name="isForced">true if the fan is forced to be in auto mode; otherwise, false</param>
        public void Dec_OnFanForcedAutoChanged(Device device, bool isForced)
        {
            // Stores the lock state before re-evaluating the controls, which read _isLocked; the
            // UI work is marshalled through the dispatcher inside EnableDisableManualLocking.
            _isLocked = isForced;
            EnableDisableManualLocking();
        }

        /// <summary>
        /// Builds a full request from the current Model: the auto flags and speeds of all four
        /// modes, the active mode, the device and the profile. It queues the request on the queue
        /// for the given call type. The snapshot is taken now, on the caller's thread, so the
        /// queued action sends the settings as they were at this moment even if Model changes
        /// before it runs. Waiting requests in the same queue are dropped first, so a fast series
        /// of slider moves sends only the newest unsent speed; a request the consumer has already
        /// taken still runs.
        /// </summary>
        private void AddBackendCall(PerformanceCallType type)
        {
            var currentPerformance = new PerformanceMode();
            currentPerformance.Device = UtilityFunctions.ConvertDevice(objDevice);
            currentPerformance.UltrabookSetting.Auto = Model.UltrabookFanMode;
            currentPerformance.ProductivitySetting.Auto = Model.ProductivityFanMode;
            currentPerformance.GamingSetting.Auto = Model.GamingFanMode;
            currentPerformance.BalancedSetting.Auto = Model.BalancedFanMode;
            currentPerformance.UltrabookSetting.FanRPM = Model.UltrabookFanRpm;
            currentPerformance.ProductivitySetting.FanRPM = Model.ProductivityFanRpm;
            currentPerformance.GamingSetting.FanRPM = Model.GamingFanRpm;
            currentPerformance.BalancedSetting.FanRPM = Model.BalancedFanRpm;
            currentPerformance.Mode = Model.Mode;
            currentPerformance.Profile = GetSetProfile;

            // In each case both branches add the same action; the else branch only drops the
            // requests still waiting first. A call type without a case here queues nothing.
            switch (type)
            {
                case PerformanceCallType.Mode:
                    if (_modeCalls.Count == 0)
                    {
                        _modeCalls.Add(() =>
                            {
                                objPerformanceClient.Set(currentPerformance);
                            }
                        );
                    }
                    else
                    {
                        ClearCollection(_modeCalls);
                        _modeCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    break;
                case PerformanceCallType.UltrabookFanMode:
                    if (_ultraModeCalls.Count == 0)
                    {
                        _ultraModeCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    else
                    {
                        ClearCollection(_ultraModeCalls);
                        _ultraModeCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    break;
                case PerformanceCallType.BalancedFanMode:
                    if (_balancedModeCalls.Count == 0)
                    {
                        _balancedModeCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    else
                    {
                        ClearCollection(_balancedModeCalls);
                        _balancedModeCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    break;
                case PerformanceCallType.ProductivityFanMode:
                    if (_prodModeCalls.Count == 0)
                    {
                        _prodModeCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    else
                    {
                        ClearCollection(_prodModeCalls);
                        _prodModeCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    break;
                case PerformanceCallType.GamingFanMode:
                    if (_gameModeCalls.Count == 0)
                    {
                        _gameModeCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    else
                    {
                        ClearCollection(_gameModeCalls);
                        _gameModeCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    break;
                case PerformanceCallType.UltrabookFanRpm:
                    if (_ultraRpmCalls.Count == 0)
                    {
                        _ultraRpmCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    else
                    {
                        ClearCollection(_ultraRpmCalls);
                        _ultraRpmCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    break;
                case PerformanceCallType.BalancedFanRpm:
                    if (_balancedRpmCalls.Count == 0)
                    {
                        _balancedRpmCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    else
                    {
                        ClearCollection(_balancedRpmCalls);
                        _balancedRpmCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    break;
                case PerformanceCallType.ProductivityFanRpm:
                    if (_prodRpmCalls.Count == 0)
                    {
                        _prodRpmCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    else
                    {
                        ClearCollection(_prodRpmCalls);
                        _prodRpmCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    break;
                case PerformanceCallType.GamingFanRpm:
                    if (_gameRpmCalls.Count == 0)
                    {
                        _gameRpmCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    else
                    {
                        ClearCollection(_gameRpmCalls);
                        _gameRpmCalls.Add(() =>
                        {
                            objPerformanceClient.Set(currentPerformance);
                        }
                        );
                    }
                    break;
            }
        }

        /// <summary>
        /// Enables or disable the UI due to fan lock
        /// </summary>
        private void EnableDisableManualLocking()
        {
            // The lock only affects Ultrabook. When locked with Ultrabook selected, it shows the
            // lock indicator in a fixed opaque color, forces auto, disables the manual button and
            // the slider panel, and queues Ultrabook fan mode 1. In every other case the indicator
            // is made transparent and the manual button is enabled again, while the checked state
            // of the radio buttons is left as it is.
            this.Dispatcher.Invoke(() =>
            {
                if (listModes.SelectedItem == itemUltrabook && _isLocked)
                {
                    manualLocked.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFC83200"));
                    autoRB.IsChecked = true;
                    manualRB.IsChecked = manualRB.IsEnabled = stkFanSpeed.IsEnabled = false;
                    Model.UltrabookFanMode = 1;
                    // Every lock event that finds Ultrabook selected queues a request here, even
                    // when the Ultrabook fan mode was already 1.
                    AddBackendCall(PerformanceCallType.UltrabookFanMode);
                }
                else
                {
                    manualLocked.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                    manualRB.IsEnabled = true;
                }
            });
        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Opens the help tooltip to the right of the help button on hover; the mouse-leave handler
        /// closes it again.
        /// </summary>
        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Right;
        }

        private void helpBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = false;
        }

        /// <summary>
        /// Opening the tooltip on mouse up as well means a click shows it even if hovering did not.
        /// </summary>
        private void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Right;
        }

        /// <summary>
        /// Merges the string dictionary for the current culture into this control's resources; the
        /// file name is built from the culture, so "de-DE" gives StringResources.de-DE.xaml. An
        /// empty or null culture merges nothing. Any failure, such as no dictionary for that
        /// culture, is swallowed, and the control keeps the strings it already resolves.
        /// </summary>
        private void SetLanguageDictionary()
        {
            try
            {
                string currentCultureResource = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                if (!string.IsNullOrEmpty(currentCultureResource))
                {
                    string uriPath = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + currentCultureResource + ".xaml";
                    ResourceDictionary rd = new ResourceDictionary();
                    rd.Source = new Uri(uriPath, UriKind.Absolute);
                    this.Resources.MergedDictionaries.Add(rd);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Handles a mode pick. It sets Model.Mode, shows that mode's stored auto or manual state
        /// (any nonzero fan mode counts as auto), swaps the slider style and range, and loads the
        /// stored speed. It then queues a Mode request carrying the new mode.
        /// </summary>
        private void listModes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            ListBox listBox = sender as ListBox;
            if (listBox == null)
            {
                return;
            }
            if (listBox.SelectedItem == itemUltrabook)
            {
                Model.Mode = PerformanceModeType.Ultrabook;
                autoRB.IsChecked = Model.UltrabookFanMode == 0 ? false : true;
                manualRB.IsChecked = stkFanSpeed.IsEnabled = !autoRB.IsChecked.Value;
                FanSpeedSlider.Style = res["IxtelinSliderForFanLow"] as Style;
                // The guard is dropped around the range and value assignments so that none of the
                // slider changes they cause is stored or queued.
                _isUiCall = false;
                FanSpeedSlider.Minimum = 1900;
                FanSpeedSlider.Maximum = 5000;
                FanSpeedSlider.Value = Model.UltrabookFanRpm;
                _isUiCall = true;
            }
            else if (listBox.SelectedItem == itemProductivity)
            {
                Model.Mode = PerformanceModeType.Productivity;
                autoRB.IsChecked = Model.ProductivityFanMode == 0 ? false : true;
                manualRB.IsChecked = stkFanSpeed.IsEnabled = !autoRB.IsChecked.Value;
                FanSpeedSlider.Style = res["IxtelinSliderForFanProduct"] as Style;
                _isUiCall = false;
                FanSpeedSlider.Minimum = 3500;
                FanSpeedSlider.Maximum = 5000;
                FanSpeedSlider.Value = Model.ProductivityFanRpm;
                _isUiCall = true;
            }
            else if (listBox.SelectedItem == itemGaming)
            {
                Model.Mode = PerformanceModeType.Gaming;
                autoRB.IsChecked = Model.GamingFanMode == 0 ? false : true;
                manualRB.IsChecked = stkFanSpeed.IsEnabled = !autoRB.IsChecked.Value;
                FanSpeedSlider.Style = res["IxtelinSliderForFanGame"] as Style;
                // Without the guard, switching from Ultrabook at 3100 to Gaming would raise
                // Minimum to 4500, coerce the value to 4500, and store that as the Gaming speed
                // before the stored speed is applied.
                _isUiCall = false;
                FanSpeedSlider.Minimum = 4500;
                FanSpeedSlider.Maximum = 5000;
                FanSpeedSlider.Value = Model.GamingFanRpm;
                _isUiCall = true;
            }
            else
            {
                Model.Mode = PerformanceModeType.Balanced;
                autoRB.IsChecked = Model.BalancedFanMode == 0 ? false : true;
                manualRB.IsChecked = stkFanSpeed.IsEnabled = !autoRB.IsChecked.Value;
                FanSpeedSlider.Style = res["IxtelinSliderForFanBalanced"] as Style;
                _isUiCall = false;
                FanSpeedSlider.Minimum = 4000;
                FanSpeedSlider.Maximum = 5000;
                FanSpeedSlider.Value = Model.BalancedFanRpm;
                _isUiCall = true;
            }
            // Queued after Model.Mode is updated, so the snapshot carries the newly selected mode.
            AddBackendCall(PerformanceCallType.Mode);

            // Repeats the lock handling inline, because the branch above rechecked the radio
            // buttons from the stored fan mode. When not locked, nothing here runs and the manual
            // button keeps its enabled state.
            if (_isLocked)
            {
                if (listModes.SelectedItem == itemUltrabook)
                {
                    manualLocked.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFC83200"));
                    autoRB.IsChecked = true;
                    manualRB.IsChecked = manualRB.IsEnabled = stkFanSpeed.IsEnabled = false;
                    Model.UltrabookFanMode = 1;
                    AddBackendCall(PerformanceCallType.UltrabookFanMode);
                }
                else
                {
                    manualLocked.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                    manualRB.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Switches the selected mode's fan to auto (1) and queues that mode's fan-mode request. It
        /// acts only when auto is not already checked, so clicking the checked button sends
        /// nothing. The radio buttons and the slider panel are set directly in this preview
        /// handler.
        /// </summary>
        private void autoRB_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!autoRB.IsChecked.Value)
            {
                autoRB.IsChecked = true;
                manualRB.IsChecked = stkFanSpeed.IsEnabled = false;

                if (listModes.SelectedItem == itemUltrabook)
                {
                    Model.UltrabookFanMode = 1;
                    AddBackendCall(PerformanceCallType.UltrabookFanMode);
                }
                else if (listModes.SelectedItem == itemProductivity)
                {
                    Model.ProductivityFanMode = 1;
                    AddBackendCall(PerformanceCallType.ProductivityFanMode);
                }
                else if (listModes.SelectedItem == itemGaming)
                {
                    Model.GamingFanMode = 1;
                    AddBackendCall(PerformanceCallType.GamingFanMode);
                }
                else
                {
                    Model.BalancedFanMode = 1;
                    AddBackendCall(PerformanceCallType.BalancedFanMode);
                }
            }
        }

        /// <summary>
        /// Mirrors the auto handler: it sets the selected mode's fan mode to manual (0), enables
        /// the slider panel, and queues that mode's fan-mode request only when manual was not
        /// already checked.
        /// </summary>
        private void manualRB_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!manualRB.IsChecked.Value)
            {
                autoRB.IsChecked = false;
                manualRB.IsChecked = stkFanSpeed.IsEnabled = true;

                if (listModes.SelectedItem == itemUltrabook)
                {
                    Model.UltrabookFanMode = 0;
                    AddBackendCall(PerformanceCallType.UltrabookFanMode);
                }
                else if (listModes.SelectedItem == itemProductivity)
                {
                    Model.ProductivityFanMode = 0;
                    AddBackendCall(PerformanceCallType.ProductivityFanMode);
                }
                else if (listModes.SelectedItem == itemGaming)
                {
                    Model.GamingFanMode = 0;
                    AddBackendCall(PerformanceCallType.GamingFanMode);
                }
                else
                {
                    Model.BalancedFanMode = 0;
                    AddBackendCall(PerformanceCallType.BalancedFanMode);
                }
            }
        }

        private void Slider_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Stays true until Slider_DragCompleted clears it.
            dragStarted = true;
        }

        /// <summary>
        /// Replaces default wheel scrolling. The event is marked handled so nothing else scrolls,
        /// and the value moves by Delta / 1.2, so one standard notch of 120 moves the slider by
        /// 100. The slider clamps the result to its range, and the change reaches
        /// Slider_ValueChanged like any other change made outside a drag.
        /// </summary>
        private void Slider_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            e.Handled = true;
            Slider slider = (Slider)sender;
            slider.Value += e.Delta / 1.2;
        }

        /// <summary>
        /// Sends the final value of a thumb drag for the selected mode. Convert.ToUInt32 rounds to
        /// the nearest integer and sends halves to the even neighbour, so 4250.5 is stored as 4250
        /// and 4251.5 as 4252. dragStarted is cleared after queuing so that later wheel, keyboard
        /// or click changes are sent again by Slider_ValueChanged.
        /// </summary>
        private void Slider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            if (Model != null)
            {
                try
                {
                    if (listModes.SelectedItem == itemUltrabook)
                    {
                        Model.UltrabookFanRpm = Convert.ToUInt32(((Slider)sender).Value);
                        AddBackendCall(PerformanceCallType.UltrabookFanRpm);
                    }
                    else if (listModes.SelectedItem == itemProductivity)
                    {
                        Model.ProductivityFanRpm = Convert.ToUInt32(((Slider)sender).Value);
                        AddBackendCall(PerformanceCallType.ProductivityFanRpm);
                    }
                    else if (listModes.SelectedItem == itemGaming)
                    {
                        Model.GamingFanRpm = Convert.ToUInt32(((Slider)sender).Value);
                        AddBackendCall(PerformanceCallType.GamingFanRpm);
                    }
                    else
                    {
                        Model.BalancedFanRpm = Convert.ToUInt32(((Slider)sender).Value);
                        AddBackendCall(PerformanceCallType.BalancedFanRpm);
                    }
                    dragStarted = false;
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Stores and queues only changes made while no drag is running and _isUiCall is true; each
        /// one becomes a fan-speed request for whichever mode the list shows.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!dragStarted && _isUiCall)
            {
                //changed through number pressed instead of drag.
                if (Model != null)
                {
                    try
                    {
                        if (listModes.SelectedItem == itemUltrabook)
                        {
                            Model.UltrabookFanRpm = Convert.ToUInt32(((Slider)sender).Value);
                            AddBackendCall(PerformanceCallType.UltrabookFanRpm);
                        }
                        else if (listModes.SelectedItem == itemProductivity)
                        {
                            Model.ProductivityFanRpm = Convert.ToUInt32(((Slider)sender).Value);
                            AddBackendCall(PerformanceCallType.ProductivityFanRpm);
                        }
                        else if (listModes.SelectedItem == itemGaming)
                        {
                            Model.GamingFanRpm = Convert.ToUInt32(((Slider)sender).Value);
                            AddBackendCall(PerformanceCallType.GamingFanRpm);
                        }
                        else
                        {
                            Model.BalancedFanRpm = Convert.ToUInt32(((Slider)sender).Value);
                            AddBackendCall(PerformanceCallType.BalancedFanRpm);
                        }
                    }
                    catch (Exception ex)
                    {
                        RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Removes items still waiting without blocking. TryTake returns at once, and the loop ends
        /// when Count reaches zero, including when the consumer takes the last item at the same
        /// moment.
        /// </summary>
        private void ClearCollection(BlockingCollection<Action> collection)
        {
            Action pending;
            while (collection.Count > 0)
                collection.TryTake(out pending);
        }

        /// <summary>
        /// Runs one queued request on a consumer thread and logs any exception instead of letting
        /// it escape, which would fault the consumer task and stop its queue. objDevice is read
        /// with the null-conditional operator, so a null device still yields a log line.
        /// </summary>
        private void RunBackendCall(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + objDevice?.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }
    }
}
