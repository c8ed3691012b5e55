/*
 * Displays the current device's battery level as one of eleven canvases named "_0" to "_100" in
 * steps of ten, plus a percentage text and a charging indicator. LoadBattery reads the state on
 * the UI dispatcher and publishes it through State for XAML bindings. It then sets up timers:
 * while charging, a 30-second refresh and a 500 ms fill animation; while not charging, a refresh
 * every 15 minutes. A theme change reloads the control, and unloading stops both timers and
 * detaches the theme handler.
 */
using Contract.BatteryLib;
using Contract.Common;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Ixtelin.Welbevia.BatteryIndicator
{
    /// <summary>
    /// Interaction logic for BatteryDetails.xaml
    /// </summary>
    public partial class BatteryDetails : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Periodic refresh timer; its ticks call LoadBattery(true) so the running timers are kept
        /// rather than torn down.
        /// </summary>
        DispatcherTimer _dispatcherTimer;
        DispatcherTimer _animationDispatcherTimer;

        /// <summary>
        /// Suffix of the canvas currently shown, kept as a multiple of ten; it briefly holds the
        /// raw percentage between the read and the rounding.
        /// </summary>
        volatile uint _charging;
        Battery _state;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                propertyChanged(this, e);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Battery State
        {
            get { return _state; }
            set
            {
                _state = value;
                OnPropertyChanged("State");
            }
        }

        public BatteryDetails()
        {
            InitializeComponent();
            Unloaded += BatteryDetails_Unloaded;
            // Bindings in the XAML resolve against this control, so setting State updates them
            // through PropertyChanged.
            DataContext = this;
            // The handler is attached through the type rather than an instance and is removed in
            // BatteryDetails_Unloaded; until then it keeps this control reachable.
            UtilityFunctions.ThemeChange += UtilityFunctions_ThemeChange;
        }

        private async void UtilityFunctions_ThemeChange(SynapseUiTheme obj)
        {
            await LoadBattery();
        }

        private void BatteryDetails_Unloaded(object sender, RoutedEventArgs e)
        {
            _dispatcherTimer?.Stop();
            _animationDispatcherTimer?.Stop();

            _dispatcherTimer = null;
            _animationDispatcherTimer = null;
            UtilityFunctions.ThemeChange -= UtilityFunctions_ThemeChange;
        }

        private async void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            await LoadBattery(true);
        }

        /// <summary>
        /// Fill animation: each tick hides the current canvas and shows the next one ten higher. At
        /// 73%, the sequence shown is 70, 80, 90, 100, then back to 70.
        /// </summary>
        private void animationDispatcherTimer_Tick(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {


                charging.Visibility = Visibility.Visible;
                (FindName("_" + _charging) as Canvas).Visibility = Visibility.Hidden;
                _charging = _charging + 10;
                if (_charging > 100)
                {
                    // Integer division rounds down, so 73 / 10 * 10 gives 70.
                    _charging = State.BatteryPercentage / 10 * 10;
                }

                (FindName("_" + _charging) as Canvas).Visibility = Visibility.Visible;

            });
        }

        public async Task LoadBattery(bool isFromTimer = false)
        {
            // The body runs on the UI thread. Because the lambda is async, the awaited operation
            // can complete at its first await, before the new reading has been applied.
            await Dispatcher.BeginInvoke(new Action(async () =>
            {
                try
                {
                    // Calls that do not come from the refresh timer drop both timers, so they are
                    // recreated for the state just read.
                    if (!isFromTimer)
                    {
                        _dispatcherTimer?.Stop();
                        _animationDispatcherTimer?.Stop();

                        _dispatcherTimer = null;
                        _animationDispatcherTimer = null;
                    }
                    var state = await new BatteryClient().GetByDeviceHandle(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);

                    _charging = state.BatteryPercentage;
                    State = state;

                    // For any other BatteryState, the indicator's visibility is left unchanged and
                    // no timer is created.
                    if (state.BatteryState == BatteryState.Charging)
                    {
                        charging.Visibility = Visibility.Visible;

                    }
                    else if (state.BatteryState == BatteryState.NotCharging)
                    {
                        charging.Visibility = Visibility.Hidden;
                    }
                    _charging = _charging / 10 * 10;
                    // All eleven canvases are hidden so that only the one matching the rounded
                    // level stays visible.
                    for (uint i = 0; i <= 100; i = i + 10)
                    {
                        (FindName("_" + i) as Canvas).Visibility = Visibility.Hidden;
                    }
                    (FindName("_" + _charging) as Canvas).Visibility = Visibility.Visible;
                    txtBatteryPercentage.Text = " " + state.BatteryPercentage.ToString() + "%";
                    if (State.BatteryState == BatteryState.Charging)
                    {
                        // Timer-driven reloads while charging find the animation already enabled,
                        // so the existing timers keep running.
                        if (_animationDispatcherTimer == null || _animationDispatcherTimer.IsEnabled == false)
                        {
                            _dispatcherTimer?.Stop();
                            _charging = _charging / 10 * 10;
                            _dispatcherTimer = new DispatcherTimer();
                            _dispatcherTimer.Tick += dispatcherTimer_Tick;
                            _dispatcherTimer.Interval = new TimeSpan(0, 0, 30);
                            _dispatcherTimer.Start();

                            _animationDispatcherTimer = new DispatcherTimer();
                            _animationDispatcherTimer.Tick += animationDispatcherTimer_Tick;
                            _animationDispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                            _animationDispatcherTimer.Start();
                        }
                    }

                    if (State.BatteryState == BatteryState.NotCharging)
                    {
                        // The refresh timer is rebuilt when none is running, or when the animation
                        // is still on, which happens right after charging stops.
                        if (_dispatcherTimer == null || _dispatcherTimer.IsEnabled == false || (_animationDispatcherTimer != null && _animationDispatcherTimer.IsEnabled))
                        {
                            _dispatcherTimer?.Stop();
                            if (_animationDispatcherTimer != null)
                            {
                                _animationDispatcherTimer.IsEnabled = false;
                            }
                            _charging = _charging / 10 * 10;
                            _dispatcherTimer = new DispatcherTimer();
                            _dispatcherTimer.Tick += dispatcherTimer_Tick;
                            _dispatcherTimer.Interval = new TimeSpan(0, 15, 0);
                            _dispatcherTimer.Start();
                        }
                    }


                }
                catch (Exception ex)
                {
                    // Failures are logged and swallowed, and the control keeps showing the
                    // previous reading.
                    RzLogger.WriteLogs("Error in BatteryDetails" + ex);
                }

            }));


        }


    }
}
