using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using Contract.Common;
using Contract.System.ScreenRefreshRateLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.ScreenRefresh
{
    /// <summary>
    /// The laptop screen refresh rate on the Charlotte performance tab. OnLoad reads the device's
    /// rate from the service (ScreenRefreshRateClient, api/ScreenRefreshRate) and shows it among
    /// the rates offered; choosing another rate sends it back for the device, tagged with the
    /// profile in GetSetProfile.
    /// </summary>
    public partial class ScreenRefreshControl : UserControl
    {
        /// <summary>The rates a Charlotte panel runs at; the device's current rate is added if it is another.</summary>
        public static readonly uint[] StandardRates = { 60u, 144u };

        private readonly ScreenRefreshRateClient objScreenRefreshClient;
        private ScreenRefreshRate currentRate;
        // Cleared while the control fills the list itself, so that doing so sends nothing back.
        private bool isUiCall = true;

        public Profile GetSetProfile { get; set; }

        public ScreenRefreshControl()
        {
            InitializeComponent();
            objScreenRefreshClient = new ScreenRefreshRateClient();
        }

        /// <summary>
        /// Reads the current rate of the current device and shows it. May be called from any
        /// thread; the list is filled on the control's dispatcher. Failures are logged.
        /// </summary>
        public async Task OnLoad()
        {
            try
            {
                DeviceInfo device = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
                ScreenRefreshRate rate = await Task.Run(() => objScreenRefreshClient.GetByDeviceHandle(device.Handle));
                if (rate == null)
                {
                    return;
                }
                currentRate = rate;
                Dispatcher.Invoke(() =>
                {
                    isUiCall = false;
                    cmbRefreshRate.ItemsSource = RatesToOffer(rate.RefreshRate);
                    cmbRefreshRate.SelectedItem = rate.RefreshRate;
                    isUiCall = true;
                });
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("ScreenRefreshControl OnLoad: " + ex);
            }
        }

        /// <summary>The standard rates plus the device's current one, in ascending order.</summary>
        public static List<uint> RatesToOffer(uint current)
        {
            return StandardRates.Concat(new[] { current }).Where(r => r > 0).Distinct().OrderBy(r => r).ToList();
        }

        private async void cmbRefreshRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isUiCall || currentRate == null || !(cmbRefreshRate.SelectedItem is uint))
            {
                return;
            }
            uint chosen = (uint)cmbRefreshRate.SelectedItem;
            if (chosen == currentRate.RefreshRate)
            {
                return;
            }
            ScreenRefreshRate item = new ScreenRefreshRate
            {
                RefreshRate = chosen,
                DisplaySetting = currentRate.DisplaySetting
            };
            if (GetSetProfile != null)
            {
                item.Profile = new Profile(GetSetProfile);
            }
            item.Device = UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
            try
            {
                if (await objScreenRefreshClient.Set(item))
                {
                    currentRate = item;
                }
                else
                {
                    // Not taken (e.g. the display needs a mode change first): show the device's rate again.
                    await OnLoad();
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("ScreenRefreshControl Set: " + ex);
            }
        }
    }
}
