/*
 * Drives the settings window: it shows one of three panels, switches the display language, lists
 * devices that can be reset and runs the reset, and sets the UI theme. The constructor wires
 * everything up. It binds the settings view model, fills the language combo box, loads the string
 * dictionary for the stored culture, binds the plugged-device lists and subscribes to the shared
 * device event client. A language picked in the combo box changes only this window's resources
 * until Close_Button_Click applies it to the application's resources and relabels the owner
 * window's tab menu. A reset is a three-step handshake. ResetButtonClick stores the clicked row's
 * controls in fields, ResetDevice_Click queues them, and each reset-completed event dequeues them
 * in first-in, first-out order.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.SettingsViewModel;
using System.Windows.Navigation;
using Microsoft.Win32;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using Ixtelin.Welbevia.Model;
using System.Collections.ObjectModel;
using Ixtelin.Welbevia.Logging;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ixtelin.Welbevia.ViewModel;
using Ixtelin.Welbevia.DynamicTabMenuControl;
using Ixtelin.AccountManager;
using Contract.Central;

namespace Ixtelin.Welbevia.SettingWindow
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// View model whose GetSettings result becomes the window's DataContext in the constructor,
        /// so XAML bindings on the general panel read from it.
        /// </summary>
        private SettingsVM objSettingsVM;
        /// <summary>
        /// One busy-indicator and error-icon pair per reset started, in start order. Each
        /// reset-completed event removes the oldest pair, so completions are matched to rows by
        /// order, not by device. Example: reset row A, then row B; the first event updates A's
        /// controls and the second updates B's.
        /// </summary>
        private Queue<Tuple<CheckBox, Canvas>> _queue = new Queue<Tuple<CheckBox, Canvas>>();
        /// <summary>
        /// Display strings bound to ddlLanguage, one per UtilityFunctions.Languages value in enum
        /// order. The same strings are compared against GetDescription results to work out which
        /// language is selected.
        /// </summary>
        private ObservableCollection<string> Languages;
        /// <summary>
        /// True while the language combo box is being refilled or rebound.
        /// ddlLanguage_SelectionChanged returns at once while it is set, so selection changes made
        /// by code do not re-apply a language.
        /// </summary>
        private bool callFromPopulateLanguages = false;
        /// <summary>
        /// Last combo item recorded by ShowLinesOnLangagueBased or by the language selection
        /// handler. Close_Button_Click reads it to decide which culture to apply application-wide.
        /// </summary>
        private object selectedLang;
        /// <summary>
        /// Client used by ResetDevice_Click to reset onboard memory on devices whose instance
        /// reports IsOBMSupported.
        /// </summary>
        private OnBoardMemClient objOBMClient;
        /// <summary>
        /// Confirmation popup found in the Grid of the reset row last clicked. ResetButtonClick
        /// opens it and ResetDevice_Click closes it.
        /// </summary>
        private Popup popUpConfirmation;

        /// <summary>
        /// Shared event client from getInstance. Its reset-completed and power-switch events update
        /// the reset list and the per-row status icons.
        /// </summary>
        DeviceEventsClient dec;
        /// <summary>
        /// Busy indicator of the row whose reset button was clicked last. ResetDevice_Click queues
        /// it with _errorIcon before starting a reset.
        /// </summary>
        private CheckBox _busyAnimation;
        /// <summary>
        /// Error icon of the row whose reset button was clicked last. It is shown when a
        /// reset-completed event reports failure.
        /// </summary>
        private Canvas _errorIcon;
        /// <summary>
        /// Last device instance looked up. It is overwritten by both ResetButtonClick and
        /// DeviceMasterGuideMouseLeftButtonUp, and ResetDevice_Click reads IsOBMSupported from
        /// whatever value it holds at that moment.
        /// </summary>
        private DeviceInstance _deviceInstance;
        /// <summary>
        /// Account manager client created with two empty strings. It reads and writes the UI theme
        /// and stores the UI language.
        /// </summary>
        private AccountManagerClient objAccManagerClient;
        /// <summary>
        /// False while SetCurrentTheme sets the theme radio buttons from code, so the Checked
        /// handlers do not write the theme back. It starts false, so theme clicks do nothing until
        /// SetCurrentTheme has run once.
        /// </summary>
        private Boolean _isUICall = false;
        /// <summary>
        /// General mode selects list index 0, which shows the General panel. Any other mode selects
        /// index 1, which shows the Reset panel. SettingsList_SelectionChanged does the actual
        /// panel switching.
        /// </summary>
        public MainWindow(SettingsWindowMode mode)
        {
            this.InitializeComponent();
            this.objSettingsVM = new SettingsVM();
            objOBMClient = new OnBoardMemClient();
            objAccManagerClient = new AccountManagerClient(string.Empty, string.Empty);
            Languages = new ObservableCollection<string>();
            // DataContext is set before the rest of the setup so bindings resolve against the
            // settings object from the start.
            this.DataContext = this.objSettingsVM.GetSettings;

            if (mode == SettingsWindowMode.General)
                this.SettingsList.SelectedIndex = 0;
            else
                this.SettingsList.SelectedIndex = 1;

            // PopulateLanguages fills Languages and sets the selected index. The flag is then
            // raised again around the ItemsSource assignment, because binding the list can raise
            // SelectionChanged and that must not count as a user choice.
            this.PopulateLanguages();
            callFromPopulateLanguages = true;
            ddlLanguage.ItemsSource = Languages;
            callFromPopulateLanguages = false;

            // Loads the string dictionary for the stored culture into this window's resources. The
            // same call also refreshes device names and rebuilds the reset list.
            this.SetLanguageDictionary(ApplicationSetting.GetApplicationSettingInstance().CurrentCulture);

            // The manual list is bound straight to the shared PlugedDevices collection, so
            // plugging or unplugging a device updates it without more code here.
            devicesManualList.ItemsSource = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices;
            SetDataContextForResetDevices();
            // Keeps the "no device" text in step with the shared collection after construction.
            // The if/else below sets its initial state.
            ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.CollectionChanged += this.PlugedDevices_CollectionChanged;
            if (ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Count == 0)
                this.txtNoDevice.Visibility = Visibility.Visible;
            else
                this.txtNoDevice.Visibility = Visibility.Collapsed;

            Version version = GetInstalledIxtelinSynapseVersion();
            if (!version.Equals(new Version(0, 0, 0, 0)))
            {
                tblBuild.Text = version.ToString();
            }

            dec = DeviceEventsClient.getInstance();
            // Reset-completed events drive the queued busy and error controls; see
            // Dec_OnEventResetOnboardMemChanged.
            dec.OnEventResetOnboardMemChanged += Dec_OnEventResetOnboardMemChanged;

            // The reset handler is detached when the window unloads.
            Unloaded += MainWindow_Unloaded;
            // This reads ddlLanguage.SelectedItem, so it has to run after the combo box has been
            // filled and an item selected above.
            this.ShowLinesOnLangagueBased();


            // The pool thread waits on Dispatcher.Invoke. Because the constructor itself runs on
            // the UI thread, SetCurrentTheme runs only after the constructor has returned and the
            // UI thread is free.
            Task.Run(() =>
            {
                Dispatcher.Invoke(() =>
                {
                    this.SetCurrentTheme();
                });
            });
            // Power-switch changes rebuild the reset list; see Dec_OnEventPowerSwitchStateChanged.
            dec.OnEventPowerSwitchStateChanged += Dec_OnEventPowerSwitchStateChanged;
        }

        /// <summary>
        /// Runs its work on the UI thread because the event can arrive on another thread. When
        /// state is true, it does the full rebuild, including the product ID 104 check. When state
        /// is false, it lists every resettable plugged device except those sharing the event
        /// device's Product_ID. Example: the event reports product 104 with state false and devices
        /// 104 and 90 are both resettable; the list becomes [90].
        /// </summary>
        void Dec_OnEventPowerSwitchStateChanged(Contract.Common.Device device, bool state)
        {
            Dispatcher.Invoke(() =>
            {
                if (state)
                {
                    SetDataContextForResetDevices();
                    return;
                }
                List<Contract.Common.Device> dev = new List<Contract.Common.Device>();

                // The list is detached first and then given a new List instance, so the ListBox
                // rebuilds its items from the new contents.
                resetDeviceList.ItemsSource = null;
                foreach (var device1 in ApplicationSetting._instance.PlugedDevices)
                {
                    if (DeviceHelper.GetDeviceInstance(device1).CanReset && device.Product_ID != device1.Product_ID)
                        dev.Add(device1);

                }
                resetDeviceList.ItemsSource = dev;
            });
        }
        /// <summary>
        /// Reads the stored theme through the account manager. None, Light and any unlisted value
        /// all check LightTheme, and Dark checks DarkTheme. _isUICall is held false around the
        /// change so the Checked handlers return without calling SetUITheme.
        /// </summary>
        private void SetCurrentTheme()
        {
            UiTheme currentTheme = this.objAccManagerClient.GetUITheme();
            this._isUICall = false;
            switch (currentTheme)
            {
                case UiTheme.None:
                case UiTheme.Light:
                    LightTheme.IsChecked = true;
                    break;
                case UiTheme.Dark:
                    DarkTheme.IsChecked = true;
                    break;
                default:
                    LightTheme.IsChecked = true;
                    break;
            }
            // From here on, clicks on the theme radio buttons reach the account manager.
            this._isUICall = true;
        }
        /// <summary>
        /// Looks up the power-switch record for the device's handle. It returns true only when a
        /// record exists and its State equals 1; with no record it returns false.
        /// </summary>
        private bool IsMiaMouseExist(Contract.Common.Device device)
        {
            PowerSwitchClient client = new PowerSwitchClient();
            Contract.PowerSwitchLib.PowerSwitch checkKeyboad = null;
            checkKeyboad = client.GetByDeviceHandle(device.Handle);
            if (checkKeyboad != null)
            {
                if (checkKeyboad.State == 0x1)
                {
                    return true;
                }
                else
                    return false;
            }
            return false;
        }
        /// <summary>
        /// Builds a new list of plugged devices whose device instance reports CanReset. A device
        /// with product ID 104 stays in the list only while IsMiaMouseExist returns true for it.
        /// Example: resettable devices 104 (switch state 0) and 99 give the list [99].
        /// </summary>
        private void SetDataContextForResetDevices()
        {
            List<Contract.Common.Device> dev = new List<Contract.Common.Device>();

            resetDeviceList.ItemsSource = null;
            foreach (var device in ApplicationSetting._instance.PlugedDevices)
            {
                if (DeviceHelper.GetDeviceInstance(device).CanReset)
                {
                    dev.Add(device);
                    // A 104 device is added first and then removed again when the check fails, so
                    // the net effect is that it is left out.
                    if (device.Product_ID == 104 && !IsMiaMouseExist(device))
                    {
                        dev.Remove(device);
                    }

                }
            }
            resetDeviceList.ItemsSource = dev;
            
        }

        /// <summary>
        /// Detaches the reset-completed handler from the shared event client when the window
        /// unloads.
        /// </summary>
        private void MainWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            dec.OnEventResetOnboardMemChanged -= Dec_OnEventResetOnboardMemChanged;
        }

        /// <summary>
        /// Handles the end of one reset. On the UI thread it takes the oldest queued pair, hides
        /// its busy indicator if there is one, and shows its error icon only when success is false.
        /// On success the error icon stays collapsed, as ResetDevice_Click left it. Each event uses
        /// up exactly one queue entry; Queue.Dequeue throws InvalidOperationException when the
        /// queue is empty.
        /// </summary>
        private async void Dec_OnEventResetOnboardMemChanged(Contract.Common.Device device, bool success)
        {
            await this.Dispatcher.BeginInvoke(() =>
            {
                var tuple = this._queue.Dequeue();
                var busy = tuple.Item1;
                var error = tuple.Item2;
                if (busy != null)
                {
                    busy.Visibility = Visibility.Hidden;
                }
                if (!success)
                {
                    error.Visibility = Visibility.Visible;
                }
            });
        }
        /// <summary>
        /// Shows the "no device" text only while the shared plugged-device collection is empty.
        /// </summary>
        private void PlugedDevices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Count == 0)
                this.txtNoDevice.Visibility = Visibility.Visible;
            else
                this.txtNoDevice.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Rebuilds Languages from UtilityFunctions.Languages, using each member's Description
        /// text. It then selects the stored CurrentCultureIndex. That index is written elsewhere as
        /// the enum's integer value, so it matches a list position only while the enum values run
        /// 0, 1, 2 and so on in declaration order. The flag is held true throughout so the
        /// selection change is ignored.
        /// </summary>
        private void PopulateLanguages()
        {
            callFromPopulateLanguages = true;
            this.Languages.Clear();

            foreach (var enumLanguage in Enum.GetValues(typeof(UtilityFunctions.Languages)))
            {
                this.Languages.Add(GetDescription((Enum)enumLanguage));
            }

            this.ddlLanguage.SelectedIndex = ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex;
            (SettingsList.Items[1] as ListBoxItem).Content = this.TryFindResource("reset").ToString().ToUpper();
            callFromPopulateLanguages = false;
        }

        /// <summary>
        /// Returns the DescriptionAttribute text of the enum member, or the member name when it has
        /// no attribute. Example: a member with no attribute called Foo returns "Foo". Because the
        /// combo box shows these strings, they also serve as the keys for matching the selected
        /// language.
        /// </summary>
        public static string GetDescription(Enum en)
        {
            Type type = en.GetType();

            // Finds the member by its ToString name. A value with no matching member yields no
            // attributes, so its ToString text is returned.
            MemberInfo[] memInfo = type.GetMember(en.ToString());

            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attrs != null && attrs.Length > 0)
                    return ((DescriptionAttribute)attrs[0]).Description;
            }

            return en.ToString();
        }

        /// <summary>
        /// Method get version of inslled Ixtelin Synapse
        /// <returns> Installed version of Ixtelin Synapse</returns>
        /// </summary>
        private Version GetInstalledIxtelinSynapseVersion()
        {
            Version ixtelinSynapseInstalledVersion = new Version(0, 0, 0, 0);

            const string subKey = "SOFTWARE\\Ixtelin\\Welbevia\\IxtelinSynapse";
            const string keyName = "ProductVersion";

            // Reads from the LocalMachine hive. OpenSubKey returns null when the key is absent,
            // which the null check below covers.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(subKey))
            {
                if (key != null && key.GetValue(keyName) != null)
                {
                    string installedIxtelinSynapseVersionStr = key.GetValue(keyName) as string;
                    if (installedIxtelinSynapseVersionStr != string.Empty)
                    {
                        ixtelinSynapseInstalledVersion = new Version(installedIxtelinSynapseVersionStr);
                    }
                }
            }
            return ixtelinSynapseInstalledVersion;
        }
        /// <summary>
        /// Index 0 shows General, 1 shows Reset and 2 shows About, collapsing the other two panels
        /// each time. Index -1 (no selection) and any index above 2 leave the panels as they are.
        /// </summary>
        private void SettingsList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (SettingsList.SelectedIndex >= 0)//the raw click on the selecteditem
            {
                if (SettingsList.SelectedIndex == 0)
                {
                    this.About.Visibility = Visibility.Collapsed;
                    this.General.Visibility = Visibility.Visible;
                    this.Reset.Visibility = Visibility.Collapsed;
                }
                else if (SettingsList.SelectedIndex == 1)
                {
                    this.About.Visibility = Visibility.Collapsed;
                    this.General.Visibility = Visibility.Collapsed;
                    this.Reset.Visibility = Visibility.Visible;

                }
                else if (SettingsList.SelectedIndex == 2)
                {
                    this.About.Visibility = Visibility.Visible;
                    this.General.Visibility = Visibility.Collapsed;
                    this.Reset.Visibility = Visibility.Collapsed;
                }

            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {

        }


        /// <summary>
        /// Hides both underline paths and then shows linePath for English, Japanese, Korean,
        /// Spanish, Russian and both Chinese variants, or linePath1 for French, German and
        /// Portuguese (Brazil). A selection that matches none leaves both hidden. It expects an
        /// item to be selected, and it records that item in selectedLang for Close_Button_Click.
        /// </summary>
        private void ShowLinesOnLangagueBased()
        {
            this.linePath.Visibility = Visibility.Collapsed;
            this.linePath1.Visibility = Visibility.Collapsed;

            var selectedValue = this.ddlLanguage.SelectedItem;
            selectedLang = selectedValue;

            if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.English)) //en-US
            {
                this.linePath.Visibility = Visibility.Visible;
                return;
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.French)) //fr-FR
            {
              
                this.linePath1.Visibility = Visibility.Visible;
                return;
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.German)) //de-DE
            {             
                this.linePath1.Visibility = Visibility.Visible;
                return;
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.Japanese)) //ja-JP
            {             
                this.linePath.Visibility = Visibility.Visible;
                return;
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.Korean)) //ko-KR
            {            
                this.linePath.Visibility = Visibility.Visible;
                return;
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.PortugueseBrazil)) //pt-BR
            {               
                this.linePath1.Visibility = Visibility.Visible;
                return;
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.Spanish)) //es-ES
            {             
                this.linePath.Visibility = Visibility.Visible;
                return;
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.Russian)) //ru-RU
            {                
                this.linePath.Visibility = Visibility.Visible;
                return;
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.ChineseSimplified)) //zh-CHS
            {              
                this.linePath.Visibility = Visibility.Visible;
                return;
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.ChineseTraditional)) //'zh-CHT'
            {
                this.linePath.Visibility = Visibility.Visible;
                return;
            }
        }
        /// <summary>
        /// Applies a user's language choice to this window only. The new thread only queues the
        /// work with InvokeAsync at Background priority, so the work runs later on the UI thread,
        /// after pending higher-priority work such as rendering. The try block covers only that
        /// queuing call; the queued action runs outside it.
        /// </summary>
        private void ddlLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
          
            if (callFromPopulateLanguages)
            {
                return;
            }
            Thread th = new Thread(new ThreadStart(() =>
            {
                try
                {
                this.Dispatcher.InvokeAsync(new System.Action(() =>
                {
                    if ((sender as ComboBox).SelectedItem != null)
                    {
                        var selectedValue = ddlLanguage.SelectedItem;
                        selectedLang = selectedValue;
                        // Checked again because the action runs after queuing, and the flag may
                        // have changed in between.
                        if (!callFromPopulateLanguages)
                        {
                            // Same line mapping as ShowLinesOnLangagueBased. Each branch also
                            // stores the culture name and enum index, swaps this window's string
                            // dictionary, sets the UI thread's culture and stores the UI language
                            // through the account manager.
                            this.linePath.Visibility = Visibility.Collapsed;
                            this.linePath1.Visibility = Visibility.Collapsed;
                            // Example: English stores "en-US" and (int)Languages.English, loads
                            // StringResources.en-US.xaml into the window, and reports English to
                            // the account manager.
                            if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.English)) //en-US
                            {
                                this.linePath.Visibility = Visibility.Visible;
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "en-US";
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.English;
                                this.SetLanguageDictionary("en-US");
                                SetCulture(UtilityFunctions.Languages.English);
                                this.objAccManagerClient.SetUILanguage(Ixtelin.ActionService.Languages.English);

                            }
                            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.French)) //fr-FR
                            {
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "fr-FR";
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.French;
                                this.SetLanguageDictionary("fr-FR");
                                SetCulture(UtilityFunctions.Languages.French);
                                this.linePath1.Visibility = Visibility.Visible;
                                this.objAccManagerClient.SetUILanguage(Ixtelin.ActionService.Languages.fr_french);

                            }
                            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.German)) //de-DE
                            {
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "de-DE";
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.German;
                                this.SetLanguageDictionary("de-DE");
                                SetCulture(UtilityFunctions.Languages.German);
                                this.linePath1.Visibility = Visibility.Visible;
                                this.objAccManagerClient.SetUILanguage(Ixtelin.ActionService.Languages.de_Deutsch);

                            }
                            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.Japanese)) //ja-JP
                            {
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "ja-JP";
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.Japanese;
                                this.SetLanguageDictionary("ja-JP");
                                SetCulture(UtilityFunctions.Languages.Japanese);
                                this.linePath.Visibility = Visibility.Visible;
                                this.objAccManagerClient.SetUILanguage(Ixtelin.ActionService.Languages.ja_japanese);
                            }
                            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.Korean)) //ko-KR
                            {
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "ko-KR";
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.Korean;
                                this.SetLanguageDictionary("ko-KR");
                                SetCulture(UtilityFunctions.Languages.Korean);
                                this.linePath.Visibility = Visibility.Visible;
                                this.objAccManagerClient.SetUILanguage(Ixtelin.ActionService.Languages.ko_korean);
                            }
                            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.PortugueseBrazil)) //pt-BR
                            {
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "pt-BR";
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.PortugueseBrazil;
                                this.SetLanguageDictionary("pt-BR");
                                SetCulture(UtilityFunctions.Languages.PortugueseBrazil);
                                this.linePath1.Visibility = Visibility.Visible;
                                this.objAccManagerClient.SetUILanguage(Ixtelin.ActionService.Languages.pt_brazil);
                            }
                            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.Spanish)) //es-ES
                            {
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "es-ES";
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.Spanish;
                                this.SetLanguageDictionary("es-ES");
                                SetCulture(UtilityFunctions.Languages.Spanish);
                                this.linePath.Visibility = Visibility.Visible;
                                this.objAccManagerClient.SetUILanguage(Ixtelin.ActionService.Languages.es_espanol);
                            }
                            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.Russian)) //ru-RU
                            {
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "ru-RU";
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.Russian;
                                this.SetLanguageDictionary("ru-RU");
                                SetCulture(UtilityFunctions.Languages.Russian);
                                this.linePath.Visibility = Visibility.Visible;
                                this.objAccManagerClient.SetUILanguage(Ixtelin.ActionService.Languages.ru_russian);
                            }
                            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.ChineseSimplified)) //zh-CHS
                            {
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "zh-CHS";
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.ChineseSimplified;
                                this.SetLanguageDictionary("zh-CHS");
                                SetCulture(UtilityFunctions.Languages.ChineseSimplified);
                                this.linePath.Visibility = Visibility.Visible;
                                this.objAccManagerClient.SetUILanguage(Ixtelin.ActionService.Languages.zh_chinese_simplified);
                            }
                            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.ChineseTraditional)) //'zh-CHT'
                            {
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "zh-CHT";
                                ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.ChineseTraditional;
                                this.SetLanguageDictionary("zh-CHT");
                                SetCulture(UtilityFunctions.Languages.ChineseTraditional);
                                this.linePath.Visibility = Visibility.Visible;
                                this.objAccManagerClient.SetUILanguage(Ixtelin.ActionService.Languages.zh_chinese_traditional);
                            }
                            // Rebuilds the list in the new language. Clearing the list drops the
                            // selection, which is then restored from the CurrentCultureIndex
                            // stored just above, under the flag. The Reset list item is also
                            // relabelled from the newly loaded dictionary.
                            this.PopulateLanguages();
                            // Has the client UI update its device state for the new culture.
                            BrisaRiaClientUI.Instance().SetDeviceBasedOnCulture();
                            // Re-adds resources for every plugged device and every installed
                            // optional module so their strings follow the new language.
                            foreach (var d in ApplicationSetting._instance.PlugedDevices)
                            {
                                UtilityFunctions.AddDeviceResources(d);

                            }
                            foreach (var module in ApplicationSetting._instance.OptionalInstalledModules)
                            {
                                UtilityFunctions.AddModuleResources(module);
                            }
                        }
                    }
                }),System.Windows.Threading.DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                    if (ex.InnerException != null)
                    {
                        string excecption = ex.InnerException.Message;
                    }
            }
        }));

         th.Start();      
        }

        /// <summary>
        /// Maps a language to its culture name, with English and any unlisted value both giving
        /// "en-US". Only the calling thread's formatting and UI cultures change. When called from
        /// the UI thread, that thread's culture-aware formatting and resource lookup follow the new
        /// culture.
        /// </summary>
        private void SetCulture(UtilityFunctions.Languages lang)
        {
            CultureInfo currentCulture = new CultureInfo("en-US");
            switch (lang)
            {
                case UtilityFunctions.Languages.English:
                    currentCulture = new CultureInfo("en-US");
                    break;
                case UtilityFunctions.Languages.ChineseSimplified:
                    currentCulture = new CultureInfo("zh-CHS");
                    break;
                case UtilityFunctions.Languages.ChineseTraditional:
                    currentCulture = new CultureInfo("zh-CHT");
                    break;
                case UtilityFunctions.Languages.French:
                    currentCulture = new CultureInfo("fr-FR");
                    break;
                case UtilityFunctions.Languages.German:
                    currentCulture = new CultureInfo("de-DE");
                    break;
                case UtilityFunctions.Languages.Korean:
                    currentCulture = new CultureInfo("ko-KR");
                    break;
                case UtilityFunctions.Languages.Japanese:
                    currentCulture = new CultureInfo("ja-JP");
                    break;
                case UtilityFunctions.Languages.Spanish:
                    currentCulture = new CultureInfo("es-ES");
                    break;
                case UtilityFunctions.Languages.PortugueseBrazil:
                    currentCulture = new CultureInfo("pt-BR");
                    break;
                case UtilityFunctions.Languages.Russian:
                    currentCulture = new CultureInfo("ru-RU");
                    break;
                default:
                    break;
        }
            System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = currentCulture;
        }

        /// <summary>
        /// Swaps the string resource dictionary in this window's merged dictionaries. Example:
        /// "fr-FR" builds a pack URI ending in StringResources.fr-FR.xaml. Every merged dictionary
        /// whose file name starts with "StringResources." but differs from that file is removed,
        /// and the target is added if no merged dictionary has its URI. It then refreshes device
        /// and module resources and rebuilds both device lists. Any exception ends the method
        /// quietly, and steps already done stay in effect.
        /// </summary>
        private void SetLanguageDictionary(string CurrentCulture)
        {
            try
            {
                var langFile = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + CurrentCulture + ".xaml";
                ResourceDictionary dict = new ResourceDictionary();
                dict.Source = new Uri(langFile, UriKind.Absolute);
                var existingResourceDictionary = this.Resources.MergedDictionaries
                  .Where(p => p.Source.AbsoluteUri.ToString()
                      .Contains("pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources.")).FirstOrDefault();
                // Compares only the last path segment. Example: with StringResources.de-DE.xaml
                // merged and fr-FR requested, the de-DE dictionary is selected for removal.
                List<ResourceDictionary> OtherLanguageDictioneries =
                  this.Resources.MergedDictionaries
                  .Where(p => p.Source.AbsolutePath.Split('/').Last().StartsWith("StringResources.") && p.Source.AbsolutePath.Split('/').Last() != dict.Source.AbsolutePath.Split('/').Last()).ToList();
                // The candidates were copied into a list with ToList, so removing them from
                // MergedDictionaries does not disturb the loop.
                for (int i = 0; i < OtherLanguageDictioneries.Count(); i++)
                {
                    var removedResourceDictionary = this.Resources.MergedDictionaries
                    .Where(p => p == OtherLanguageDictioneries[i]).First();
                    this.Resources.MergedDictionaries.Remove(removedResourceDictionary);
                }

                // Adds the dictionary only when no merged dictionary already has the same absolute
                // URI, so applying the same culture twice does not stack copies.
                if (this.Resources.MergedDictionaries
                    .Where(p => p.Source.AbsoluteUri.Equals(dict.Source.AbsoluteUri)).Count() <= 0)
                {
                    this.Resources.MergedDictionaries.Add(dict);
                }

                if (ApplicationSetting.GetApplicationSettingInstance().PlugedDevices != null)
                {
                    foreach (Contract.Common.Device item in ApplicationSetting.GetApplicationSettingInstance().PlugedDevices)
                    {
                        string deviceName = string.Empty;
                        UtilityFunctions.AddDeviceResources(item);
                        // The name key is "<Product_ID>_<Edition_ID>"; for example, product 90
                        // edition 2 looks up "90_2". The lookup is in the application-level
                        // resources, not the window dictionary swapped above. The device's Name is
                        // replaced only when that lookup gives a non-empty string.
                        if (!string.IsNullOrEmpty(System.Windows.Application.Current.TryFindResource(item.Product_ID + "_" + item.Edition_ID)?.ToString()))
                        {
                            item.Name = System.Windows.Application.Current.TryFindResource(item.Product_ID + "_" + item.Edition_ID)?.ToString();
                        }
                    }
                    foreach (var module in ApplicationSetting.GetApplicationSettingInstance().OptionalInstalledModules)
                    {                     
                        UtilityFunctions.AddModuleResources(module);
                    }

                    // Setting ItemsSource to null and back makes the list rebuild its items, so
                    // renamed devices show their new names.
                    devicesManualList.ItemsSource = null;
                    devicesManualList.ItemsSource = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices;
                    // The reset list is rebuilt as well, so it shows the updated names.
                    SetDataContextForResetDevices();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Update Device names in history list.
        /// </summary>
        /// <param name="previousdictionary">previous dictionary.</param>
        /// <param name="deviceName">name of the device.</param>
        private static void UpdateDeviceNamesInHistory(ResourceDictionary previousdictionary, string deviceName)
        {
            // Renames navigation-history entries. Any entry whose DeviceName equals the previous
            // dictionary's value for deviceName gets the current application resource value for
            // the same key. With a null previous dictionary nothing changes.
            if (previousdictionary != null)
            {
                var navigationList = UserNavigationHistory.GetInstance().UserNavigation.Where(p => p.DeviceName == previousdictionary[deviceName].ToString());
                if (navigationList.Count() > 0)
                {
                    foreach (var item in navigationList)
                    {
                        item.DeviceName = System.Windows.Application.Current.TryFindResource(deviceName).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Minimize-to-tray can be changed only while start-at-startup is checked.
        /// </summary>
        private void chkStartAtStartup_Checked(object sender, RoutedEventArgs e)
        {
            chkMinimizeToTray.IsEnabled = true;
        }

        /// <summary>
        /// Unchecking start-at-startup disables the minimize-to-tray option.
        /// </summary>
        private void chkStartAtStartup_Unchecked(object sender, RoutedEventArgs e)
        {
            chkMinimizeToTray.IsEnabled = false;
        }

        private void btnTermsofServ_Click(object sender, RoutedEventArgs e)
        {
            // Opens the terms-of-service page by passing its address to Process.Start.
            Process.Start("http://www.company.example/terms-of-service/");

        }
        private void btnPrivacyPolicy_Click(object sender, RoutedEventArgs e)
        {
            // Opens the privacy policy page by passing its address to Process.Start.
            Process.Start("http://www.company.example/privacy-policy");
        }

        private void btnOpenSource_Click(object sender, RoutedEventArgs e)
        {
            // Opens the open-source notices page by passing its address to Process.Start.
            Process.Start("http://support.company.example/open-source-software-notices");
        }

        private void btnEULA_Click(object sender, RoutedEventArgs e)
        {
            // Opens the end-user license agreement document by passing its address to
            // Process.Start.
            Process.Start("https://assets.company.example/downloads/software/EndUserLicenseAgreement.pdf");
        }
        /// <summary>
        /// Asks the accounts client to show the profile page, then blocks the UI thread for 500 ms
        /// before returning.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            AccountsClient.Instance().ShowPage(BrisaRiaPagesEnum.Profile);
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// Appends a language-specific file suffix to a partial guide address, based on the combo
        /// box selection. Example: partial P with French selected gives "Pfr.pdf". Korean uses
        /// "kr", Simplified Chinese "zh-CN", Traditional Chinese "zh-TW" and Portuguese (Brazil)
        /// "pt-BR". When no language matches, the partial address is returned unchanged.
        /// </summary>
        private string getMasterGuide(string partialURL)
        {
            string masterGuideURL = partialURL;
            var selectedValue = this.ddlLanguage.SelectedItem;
            if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.English)) //en-US
            {
                masterGuideURL += "en.pdf";
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.French)) //fr-FR
            {
                masterGuideURL += "fr.pdf";

            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.German)) //de-DE
            {
                masterGuideURL += "de.pdf";
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.Japanese)) //ja-JP
            {
                masterGuideURL += "ja.pdf";
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.Korean)) //ko-KR
            {
                masterGuideURL += "kr.pdf";
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.PortugueseBrazil)) //pt-BR
            {
                masterGuideURL += "pt-BR.pdf";
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.Spanish)) //es-ES
            {
                masterGuideURL += "es.pdf";
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.Russian)) //ru-RU
            {
                masterGuideURL += "ru.pdf";
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.ChineseSimplified)) //zh-CHS
            {
                masterGuideURL += "zh-CN.pdf";
            }
            else if (selectedValue.ToString() == GetDescription(UtilityFunctions.Languages.ChineseTraditional)) //'zh-CHT'
            {
                masterGuideURL += "zh-TW.pdf";
            }

            return masterGuideURL;
        }

        #region Footer

        private void JOIN_INSIDERButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the insider program page through Process.Start.
            Process.Start("https://insider.company.example/");
        }

        private void FacebookFollowClick(object sender, RoutedEventArgs e)
        {
            // Opens the follow page on the matching social network through Process.Start.
            Process.Start("https://www.facebook.com/ixtelin");
        }

        private void TwitterFollowClick(object sender, RoutedEventArgs e)
        {
            // Opens the follow page on the matching social network through Process.Start.
            Process.Start("https://twitter.com/intent/follow?screen_name=Ixtelin");
        }
        private void youTubeClick(object sender, RoutedEventArgs e)
        {
            // Opens the subscribe page for the channel through Process.Start.
            Process.Start("https://www.youtube.com/Ixtelin?sub_confirmation=1");
        }
        #endregion
        /// <summary>
        /// Applies the language recorded in selectedLang to the whole application. It stores the
        /// culture name and index, swaps the application-level dictionary, sets the UI thread's
        /// culture, saves the settings and has the client UI update its devices. Exceptions from
        /// that part are caught and ignored, and the window closes either way.
        /// Grid_MouseLeftButtonUp also calls it with null arguments, which it never reads.
        /// </summary>
        public void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same language-to-culture mapping as the selection handler, but it calls
                // SetLanguageDictionaryGlobal so every window that uses application resources
                // picks up the strings.
                if (selectedLang.ToString() == GetDescription(UtilityFunctions.Languages.English))
                {
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "en-US";
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.English;
                    this.SetLanguageDictionaryGlobal("en-US");
                    SetCulture(UtilityFunctions.Languages.English);

                }
                else if (selectedLang.ToString() == GetDescription(UtilityFunctions.Languages.French))
                {
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "fr-FR";
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.French;
                    this.SetLanguageDictionaryGlobal("fr-FR");
                    SetCulture(UtilityFunctions.Languages.French);
                }
                else if (selectedLang.ToString() == GetDescription(UtilityFunctions.Languages.German))
                {
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "de-DE";
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.German;
                    this.SetLanguageDictionaryGlobal("de-DE");
                    SetCulture(UtilityFunctions.Languages.German);
                }

                else if (selectedLang.ToString() == GetDescription(UtilityFunctions.Languages.Japanese))
                {
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "ja-JP";
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.Japanese;
                    this.SetLanguageDictionaryGlobal("ja-JP");
                    SetCulture(UtilityFunctions.Languages.Japanese);
                }
                else if (selectedLang.ToString() == GetDescription(UtilityFunctions.Languages.Korean))
                {
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "ko-KR";
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.Korean;
                    this.SetLanguageDictionaryGlobal("ko-KR");
                    SetCulture(UtilityFunctions.Languages.Korean);
                }
                else if (selectedLang.ToString() == GetDescription(UtilityFunctions.Languages.PortugueseBrazil))
                {
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "pt-BR";
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.PortugueseBrazil;
                    this.SetLanguageDictionaryGlobal("pt-BR");
                    SetCulture(UtilityFunctions.Languages.PortugueseBrazil);
                }
                else if (selectedLang.ToString() == GetDescription(UtilityFunctions.Languages.Spanish))
                {
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "es-ES";
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.Spanish;
                    this.SetLanguageDictionaryGlobal("es-ES");
                    SetCulture(UtilityFunctions.Languages.Spanish);
                }
                else if (selectedLang.ToString() == GetDescription(UtilityFunctions.Languages.Russian))
                {
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "ru-RU";
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.Russian;
                    this.SetLanguageDictionaryGlobal("ru-RU");
                    SetCulture(UtilityFunctions.Languages.Russian);
                }
                else if (selectedLang.ToString() == GetDescription(UtilityFunctions.Languages.ChineseSimplified))
                {
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "zh-CHS";
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.ChineseSimplified;
                    this.SetLanguageDictionaryGlobal("zh-CHS");
                    SetCulture(UtilityFunctions.Languages.ChineseSimplified);
                }
                else if (selectedLang.ToString() == GetDescription(UtilityFunctions.Languages.ChineseTraditional))
                {
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "zh-CHT";
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = (int)UtilityFunctions.Languages.ChineseTraditional;
                    this.SetLanguageDictionaryGlobal("zh-CHT");
                    SetCulture(UtilityFunctions.Languages.ChineseTraditional);
                }
                // The culture name and index were set above, so this save stores the final
                // language choice.
                UtilityFunctions.UpdateSetting();
                // Runs after the application dictionary swap, so the client UI updates its devices
                // against the new strings.
                BrisaRiaClientUI.Instance().SetDeviceBasedOnCulture();

               
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    string excecption = ex.InnerException.Message;
                }
            }
            // The window closes before the owner is touched. The owner's element named
            // overlayBorder is then collapsed if it exists.
            this.Close();

            var parentWindow = Window.GetWindow(this.Owner);
            if(parentWindow != null)
            {
                Border overlay = (Border)parentWindow.FindName("overlayBorder");
                if(overlay != null)
                {
                    overlay.Visibility = Visibility.Collapsed;
                }
            }

        }

        /// <summary>
        /// Same dictionary swap as SetLanguageDictionary, applied to Application.Current.Resources.
        /// For any culture except "en-US", it clears OthersDictionary and copies every entry of the
        /// new dictionary into it, casting keys and values to string. It then refreshes device and
        /// module resources, relabels the owner's tab menu and renames plugged devices and modules.
        /// An exception, such as a non-string entry or a missing resource, is caught at the end and
        /// skips every later step.
        /// </summary>
        private void SetLanguageDictionaryGlobal(string CurrentCulture)
        {
            try
            {
                var langFile = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + CurrentCulture + ".xaml";
                ResourceDictionary dict = new ResourceDictionary();
                dict.Source = new Uri(langFile, UriKind.Absolute);
                var existingResourceDictionary = System.Windows.Application.Current.Resources.MergedDictionaries
                  .Where(p => p.Source.AbsoluteUri.ToString()
                      .Contains("pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources.")).FirstOrDefault();
                // Same last-segment test as SetLanguageDictionary: every string dictionary except
                // the requested file is collected for removal.
                List<ResourceDictionary> OtherLanguageDictioneries =
                  System.Windows.Application.Current.Resources.MergedDictionaries
                  .Where(p => p.Source.AbsolutePath.Split('/').Last().StartsWith("StringResources.") && p.Source.AbsolutePath.Split('/').Last() != dict.Source.AbsolutePath.Split('/').Last()).ToList();
                for (int i = 0; i < OtherLanguageDictioneries.Count(); i++)
                {
                    var removedResourceDictionary = System.Windows.Application.Current.Resources.MergedDictionaries
                    .Where(p => p == OtherLanguageDictioneries[i]).First();
                    System.Windows.Application.Current.Resources.MergedDictionaries.Remove(removedResourceDictionary);


                }

                // Added only when no merged dictionary has the same URI, so application resources
                // hold one copy of the requested strings.
                if (System.Windows.Application.Current.Resources.MergedDictionaries
                    .Where(p => p.Source.AbsoluteUri.Equals(dict.Source.AbsoluteUri)).Count() <= 0)
                {
                    System.Windows.Application.Current.Resources.MergedDictionaries.Add(dict);
                }
                if (CurrentCulture != "en-US")
                {
                    ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Clear();
                    foreach (var key in dict.Cast<System.Collections.DictionaryEntry>())
                    {
                        ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.TryAdd((string)key.Key, (string)key.Value);                        
                    }
                    this.TryFindResource("APPLICATION_NAME");
                }

                // Device and module resources are re-added so their strings follow the new
                // application dictionary.
                foreach (var dictionarya in ApplicationSetting._instance.PlugedDevices)
                {
                    UtilityFunctions.AddDeviceResources(dictionarya);                  
                }
                foreach (var module in ApplicationSetting.GetApplicationSettingInstance().OptionalInstalledModules)
                {
                    UtilityFunctions.AddModuleResources(module);
                }
                // Finds the owner's element named MainTabMenu and takes its TabMenuVM. Plugins are
                // matched by Type, ProductID or PluginCode and get a new Name; plugin types get a
                // new Typecode. Each new value is the resource string in upper case. Example: the
                // plugin with ProductID 1 gets the "registerProductWarrenty" string in upper case.
                // Each item is looked up again before it is assigned, and a missing item is
                // skipped.
                var parent = Window.GetWindow(this.Owner);
                TabMenuVM tabMenuVM = null;
                if (parent != null)
                {
                    tabMenuVM = (TabMenuVM)((TabMenu)(parent.FindName("MainTabMenu"))).DataContext;
                    if (tabMenuVM != null)
                    {
                        if (tabMenuVM.GetAllPlugins.Where((x) => x.Type == "COMPATIBLE DEVICES").FirstOrDefault() != null)
                        {
                            tabMenuVM.GetAllPlugins.Where((x) => x.Type == "COMPATIBLE DEVICES").FirstOrDefault().Name =
                                System.Windows.Application.Current.TryFindResource("viewComptatibleDevices").ToString().ToUpper();
                        }
                        if (tabMenuVM.GetAllPlugins.Where((x) => x.ProductID == 1).FirstOrDefault() != null)
                        {
                            tabMenuVM.GetAllPlugins.Where((x) => x.ProductID == 1).FirstOrDefault().Name =
                                System.Windows.Application.Current.TryFindResource("registerProductWarrenty").ToString().ToUpper();
                        }
                        if (tabMenuVM.GetAllPlugins.Where((x) => x.ProductID == 3).FirstOrDefault() != null)
                        {
                            tabMenuVM.GetAllPlugins.Where((x) => x.ProductID == 3).FirstOrDefault().Name =
                                System.Windows.Application.Current.TryFindResource("visitIxtelinStore").ToString().ToUpper();
                        }
                        if (tabMenuVM.GetAllPlugins.Where((x) => x.ProductID == 4).FirstOrDefault() != null)
                        {
                            tabMenuVM.GetAllPlugins.Where((x) => x.ProductID == 4).FirstOrDefault().Name =
                            System.Windows.Application.Current.TryFindResource("visitIxtelinGameStore").ToString().ToUpper();
                        }
                        if (tabMenuVM.GetAllPlugins.Where((x) => x.PluginCode == "CHROMA APPS").FirstOrDefault() != null)
                        {
                            tabMenuVM.GetAllPlugins.Where((x) => x.PluginCode == "CHROMA APPS").FirstOrDefault().Name =
                            System.Windows.Application.Current.TryFindResource("DEVICE_TAB_CHROMAAPPS").ToString().ToUpper();
                        }

                        if (tabMenuVM.GetAllPlugins.Where((x) => x.PluginCode == Constants.IXTELIN_MACRO_MODULE).FirstOrDefault() != null)
                        {
                            tabMenuVM.GetAllPlugins.Where((x) => x.PluginCode == Constants.IXTELIN_MACRO_MODULE).FirstOrDefault().Name =
                            System.Windows.Application.Current.TryFindResource(Constants.IXTELIN_MACRO_MODULE).ToString().ToUpper();
                        }
                        if (tabMenuVM.GetAllPlugins.Where((x) => x.PluginCode == Constants.IXTELIN_CHROMA_MODULE).FirstOrDefault() != null)
                        {
                            tabMenuVM.GetAllPlugins.Where((x) => x.PluginCode == Constants.IXTELIN_CHROMA_MODULE).FirstOrDefault().Name =
                            System.Windows.Application.Current.TryFindResource(Constants.IXTELIN_CHROMA_MODULE).ToString().ToUpper();
                        }
                        if (tabMenuVM.GetAllPlugins.Where((x) => x.PluginCode == "BETA FEEDBACK").FirstOrDefault() != null)
                        {
                            tabMenuVM.GetAllPlugins.Where((x) => x.PluginCode == "BETA FEEDBACK").FirstOrDefault().Name =
                            System.Windows.Application.Current.TryFindResource("BetaFeedBack").ToString().ToUpper();
                        }
                        if (tabMenuVM.GetPluginTypeList.Where(x => x.Type == Constants.IXTELIN_CHROMA_MODULE).FirstOrDefault() != null)
                        {
                            tabMenuVM.GetPluginTypeList.Where(x => x.Type == Constants.IXTELIN_CHROMA_MODULE).FirstOrDefault().Typecode =
                            System.Windows.Application.Current.TryFindResource(Constants.IXTELIN_CHROMA_MODULE).ToString().ToUpper();
                        }
                        if (tabMenuVM.GetPluginTypeList.Where(x => x.Type == "SYNAPSE").FirstOrDefault() != null)
                        {
                            tabMenuVM.GetPluginTypeList.Where(x => x.Type == "SYNAPSE").FirstOrDefault().Typecode =
                            System.Windows.Application.Current.TryFindResource("topBarSynapse").ToString().ToUpper();
                        }
                        if (tabMenuVM.GetPluginTypeList.Where(x => x.Type == "MOUSE").FirstOrDefault() != null)
                        {
                            tabMenuVM.GetPluginTypeList.Where(x => x.Type == "MOUSE").FirstOrDefault().Typecode =
                            System.Windows.Application.Current.TryFindResource("topBarMouse").ToString().ToUpper();
                        }
                        if (tabMenuVM.GetPluginTypeList.Where(x => x.Type == "SYSTEM").FirstOrDefault() != null)
                        {
                            tabMenuVM.GetPluginTypeList.Where(x => x.Type == "SYSTEM").FirstOrDefault().Typecode =
                            System.Windows.Application.Current.TryFindResource("SYNAPSE_TAB_SYSTEM").ToString().ToUpper();
                        }
                        if (tabMenuVM.GetPluginTypeList.Where(x => x.Type == "KEYBOARD").FirstOrDefault() != null)
                        {
                            tabMenuVM.GetPluginTypeList.Where(x => x.Type == "KEYBOARD").FirstOrDefault().Typecode =
                            System.Windows.Application.Current.TryFindResource("topBarKeyboard").ToString().ToUpper();
                        }
                        if (tabMenuVM.GetPluginTypeList.Where(x => x.Type == "AUDIO").FirstOrDefault() != null)
                        {
                            tabMenuVM.GetPluginTypeList.Where(x => x.Type == "AUDIO").FirstOrDefault().Typecode =
                            System.Windows.Application.Current.TryFindResource("topBarHeadset").ToString().ToUpper();
                        }
                        if (tabMenuVM.GetPluginTypeList.Where(x => x.Type == "KEYPAD").FirstOrDefault() != null)
                        {
                            tabMenuVM.GetPluginTypeList.Where(x => x.Type == "KEYPAD").FirstOrDefault().Typecode =
                            System.Windows.Application.Current.TryFindResource("topBarKeypad").ToString().ToUpper();
                        }
                        if (tabMenuVM.GetPluginTypeList.Where(x => x.Type == "MOUSEMAT").FirstOrDefault() != null)
                        {
                            tabMenuVM.GetPluginTypeList.Where(x => x.Type == "MOUSEMAT").FirstOrDefault().Typecode =
                            System.Windows.Application.Current.TryFindResource("topBarMousemat").ToString().ToUpper();
                        }
                        if (tabMenuVM.GetPluginTypeList.Where(x => x.Type == "PROFILES").FirstOrDefault() != null)
                        {
                            tabMenuVM.GetPluginTypeList.Where(x => x.Type == "PROFILES").FirstOrDefault().Typecode =
                            System.Windows.Application.Current.TryFindResource("topBarProfiles").ToString().ToUpper();
                        }
                        if (tabMenuVM.GetPluginTypeList.Where(x => x.Type == Constants.IXTELIN_MACRO_MODULE).FirstOrDefault() != null)
                        {
                            tabMenuVM.GetPluginTypeList.Where(x => x.Type == Constants.IXTELIN_MACRO_MODULE).FirstOrDefault().Typecode =
                            System.Windows.Application.Current.TryFindResource(Constants.IXTELIN_MACRO_MODULE).ToString().ToUpper();
                        }
                        if (tabMenuVM.GetAllPlugins.Where((x) => x.PluginCode == "BETA FEEDBACK").FirstOrDefault() != null)
                        {
                            tabMenuVM.GetAllPlugins.Where((x) => x.PluginCode == "BETA FEEDBACK").FirstOrDefault().Name =
                            System.Windows.Application.Current.TryFindResource("BetaFeedBack").ToString().ToUpper();
                        }
                    }

                }
                // Renames each plugged device from its "<Product_ID>_<Edition_ID>" resource and
                // copies that name to the tab-menu plugin with the same product and edition.
                if (ApplicationSetting.GetApplicationSettingInstance().PlugedDevices != null)
                {
                    foreach (Contract.Common.Device pluggedDevice in ApplicationSetting.GetApplicationSettingInstance().PlugedDevices)
                    {
                        var masterGuide = tabMenuVM.GetAllPlugins.Where((x) => x.ProductID == pluggedDevice.Product_ID && x.EditionID == pluggedDevice.Edition_ID).FirstOrDefault();

                        string masterGuideURL = string.Empty;
                        if (!string.IsNullOrEmpty(System.Windows.Application.Current.TryFindResource(pluggedDevice.Product_ID + "_" + pluggedDevice.Edition_ID)?.ToString()))
                        {
                            pluggedDevice.Name = System.Windows.Application.Current.TryFindResource(pluggedDevice.Product_ID + "_" + pluggedDevice.Edition_ID)?.ToString();
                            if (masterGuide != null)
                                masterGuide.Name = pluggedDevice.Name;
                        }
                        // For product 104, the plugin's name and image depend on the power-switch
                        // record. State 1 uses the "104_0_WithMouse" name key and the
                        // "_WithMouse.png" image; any other state uses "104_0_WithoutMouse" and
                        // the plain ".png". The name key always uses edition 0, while the image
                        // path uses the device's own Edition_ID. With no power-switch record, the
                        // name from the earlier step stays.
                        if (pluggedDevice != null && pluggedDevice.Product_ID == 104)
                        {
                            PowerSwitchClient client = new PowerSwitchClient();
                            Contract.PowerSwitchLib.PowerSwitch checkKeyboad = null;
                            checkKeyboad = client.GetByDeviceHandle(pluggedDevice.Handle);
                            if (checkKeyboad != null)
                            {
                                if (checkKeyboad.State == 0x1)
                                {
                                    masterGuide.Name = System.Windows.Application.Current.TryFindResource(pluggedDevice.Product_ID + "_0_WithMouse").ToString();
                                    // Example image URI: product 104, edition 0, layout 0 gives
                                    // ".../Ixtelin.Welbevia_104_0.Resources;component/PluginImages/104_0_0_WithMouse.png".
                                    masterGuide.PluginImagePath = "pack://application:,,,/Ixtelin.Welbevia_" + pluggedDevice.Product_ID + "_" + pluggedDevice.Edition_ID +
                                    ".Resources;component/PluginImages/" + pluggedDevice.Product_ID + "_" + pluggedDevice.Edition_ID + "_" + pluggedDevice.Layout + "_WithMouse.png";
                                }
                                else
                                {
                                    masterGuide.Name = System.Windows.Application.Current.TryFindResource(pluggedDevice.Product_ID + "_0_WithoutMouse").ToString();
                                    masterGuide.PluginImagePath = "pack://application:,,,/Ixtelin.Welbevia_" + pluggedDevice.Product_ID + "_" + pluggedDevice.Edition_ID +
                                    ".Resources;component/PluginImages/" + pluggedDevice.Product_ID + "_" + pluggedDevice.Edition_ID + "_" + pluggedDevice.Layout + ".png";
                                }
                            }
                        }
                    }
                }
                // For each installed optional module, the plugin whose PluginCode equals the
                // module name is renamed from the resource keyed by the upper-cased name. Example:
                // a module named "abc" uses key "ABC". Nothing changes when that resource is
                // missing or empty.
                if (ApplicationSetting.GetApplicationSettingInstance().OptionalInstalledModules.Any())
                {
                    foreach (Ixtelin.Welbevia.Common.Module module in ApplicationSetting.GetApplicationSettingInstance().OptionalInstalledModules)
                    {
                        var masterGuide = tabMenuVM.GetAllPlugins.Where((x) => x.PluginCode == module.Name).FirstOrDefault();
                        string masterGuideURL = string.Empty;
                        if (!string.IsNullOrEmpty(System.Windows.Application.Current.TryFindResource(module.Name?.ToUpper())?.ToString()))
                        {
                            if (masterGuide != null)
                                masterGuide.Name = System.Windows.Application.Current.TryFindResource(module.Name?.ToUpper())?.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string excecption = ex.Message;
            }
        }
        /// <summary>
        /// Opens the guide for the device in the clicked StackPanel, whose DataContext is the
        /// Device. The product ID table picks a partial guide address. Any other product falls back
        /// to the device instance's OMG value. getMasterGuide then adds the language suffix, and
        /// the result opens through Process.Start unless it is empty. Exceptions are written to the
        /// log. The lookup also overwrites _deviceInstance, which the reset flow reads.
        /// </summary>
        private void DeviceMasterGuideMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    string masterGuideURL = string.Empty;
                    _deviceInstance = DeviceHelper.GetDeviceInstance((Contract.Common.Device)(sender as StackPanel).DataContext);
                    switch ((int)((Contract.Common.Device)(sender as StackPanel).DataContext).Product_ID)
                    {
                        case 89:
                            masterGuideURL = getMasterGuide(UtilityFunctions.GetStringValue(MasterGuides.BlackwidowX_Chroma));
                            break;
                        case 90:
                            masterGuideURL = getMasterGuide(UtilityFunctions.GetStringValue(MasterGuides.Mamba_HyperFlux));
                            break;
                        case 99:
                            masterGuideURL = getMasterGuide(UtilityFunctions.GetStringValue(MasterGuides.DeathAdder));
                            break;
                        case 100:
                            masterGuideURL = getMasterGuide(UtilityFunctions.GetStringValue(MasterGuides.Mamba));
                            break;
                        case 3849:
                            masterGuideURL = getMasterGuide(UtilityFunctions.GetStringValue(MasterGuides.Lancehead_Wireless_NoEditionID));
                            break;
                        case 3848:
                            masterGuideURL = getMasterGuide(UtilityFunctions.GetStringValue(MasterGuides.Mamba_WirelessNoEDITION));
                            break;
                        case 545:
                            masterGuideURL = getMasterGuide(UtilityFunctions.GetStringValue(MasterGuides.Speedster));
                            break;
                        default:
                            masterGuideURL = string.Empty;
                            break;

                    }
                    // Unlisted products reach this point with an empty address and use the partial
                    // address from the device instance instead.
                    if(string.IsNullOrEmpty(masterGuideURL))
                    {
                        masterGuideURL = getMasterGuide(_deviceInstance.OMG);
                    }

                    if (masterGuideURL != string.Empty)
                    {
                        Process.Start(masterGuideURL);
                    }
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Opening Master Guide: " + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        private void viewMoreBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void collapseBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void CollapseAnimation_Completed(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Closes the window only when the click's source is the window named "SettingsWindow"
        /// itself. A click that lands on a child element has that element as its source and leaves
        /// the window open. It closes through Close_Button_Click, so the chosen language is applied
        /// first.
        /// </summary>
        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.Source is Window && (e.Source as Window).Name == "SettingsWindow")
            {
                Close_Button_Click(null, null);
            }
        }

        /// <summary>
        /// Shows the pop for resting the device
        /// </summary>
        /// <param name="sender">button</param>
        /// <param name="e">eventarges</param>
        private void ResetButtonClick(object sender, RoutedEventArgs e)
        {
            this._busyAnimation = ((sender as Button).Parent as Grid).Children.OfType<CheckBox>().Where(p => p.Name == "BusyAnimation").FirstOrDefault();
            this._errorIcon = ((sender as Button).Parent as Grid).Children.OfType<Canvas>().Where(p => p.Name == "ErrorIcon").FirstOrDefault();
            this.popUpConfirmation = ((sender as Button).Parent as Grid).Children.OfType<Popup>().Where(p => p.Name == "popUpConfirmation").FirstOrDefault();

            if (this.popUpConfirmation != null)
            {
                TextBlock resetConfirmationText = (TextBlock)this.popUpConfirmation.FindName("ResetConfirm");
                if (resetConfirmationText != null)
                {
                    this._deviceInstance = DeviceHelper.GetDeviceInstance((Contract.Common.Device)(sender as Button).DataContext);
                    if(this._deviceInstance != null && !this._deviceInstance.IsOBMSupported)
                    {
                        resetConfirmationText.Text = this.TryFindResource("ResetConfirmationNonOBM").ToString();
                    }
                }
                // Opening the popup is the only action here; the reset itself starts in
                // ResetDevice_Click when the user confirms.
                this.popUpConfirmation.IsOpen = true;
            }


        }

        /// <summary>
        /// Sets the first-load flags back to true, sets DashboardTutorialDismiss to "0" and clears
        /// LinkDevicePopup so the tutorials and prompts appear again, then saves the settings.
        /// </summary>
        private void btnResetTutorials_Click(object sender, RoutedEventArgs e)
        {

            ApplicationSetting.GetApplicationSettingInstance().IsFirstLoad = true; //this will reset all the tutorials in the channels    
            ApplicationSetting.GetApplicationSettingInstance().IsHypershiftFirstLoad = true;
            ApplicationSetting.GetApplicationSettingInstance().IsHybridStorageFirstLoad = true;
            ApplicationSetting.GetApplicationSettingInstance().DashboardTutorialDismiss = "0";
            ApplicationSetting.GetApplicationSettingInstance().LinkDevicePopup = false;
            UtilityFunctions.UpdateSetting();
        }

        /// <summary>
        /// Reset Device
        /// </summary>
        /// <param name="sender">button</param>
        /// <param name="e">eventarges</param>
        private async void ResetDevice_Click(object sender, RoutedEventArgs e)
        {
            this._queue.Enqueue(new Tuple<CheckBox, Canvas>(this._busyAnimation, this._errorIcon));

            //launch the busy control
            this._busyAnimation.Visibility = Visibility.Visible;
            this._errorIcon.Visibility = Visibility.Collapsed;

            //close the popup
            if (this.popUpConfirmation != null)
            {
                this.popUpConfirmation.IsOpen = false;
            }
            await Task.Delay(1000);
            if (this._deviceInstance.IsOBMSupported)
            {
                // For an OBM device, success adds the device to the profile controller. The queued
                // pair is removed only when the event client raises the reset-completed event.
                if (this.objOBMClient.ResetOnboardMem(((sender as Button).DataContext as Contract.Common.Device).Handle))
                {
                    ProfileControllerClient client = new ProfileControllerClient();
                    client.Add(((sender as Button).DataContext as Contract.Common.Device));
                }

            }
            else
            {
                // A device without onboard-memory support raises the reset-completed event
                // directly with success true, so its queued pair is removed and its busy indicator
                // hidden.
                this.dec._OnEventResetOnboardMem(((sender as Button).DataContext as Contract.Common.Device), true);
            }

        }

        /// <summary>
        /// Does nothing while the theme is being set from code. Otherwise it shows the theme busy
        /// indicator, saves the light theme on a pool thread so the UI stays responsive, and hides
        /// the indicator when the call returns.
        /// </summary>
        private async void LightTheme_Checked(object sender, RoutedEventArgs e)
        {
            if (!this._isUICall)
                return;
            this.BusyAnimationTheme.Visibility = Visibility.Visible;
            await Task.Run(() =>
            {
                this.objAccManagerClient.SetUITheme(UiTheme.Light);
            });
            this.BusyAnimationTheme.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Same as LightTheme_Checked but saves the dark theme; it is also skipped while _isUICall
        /// is false.
        /// </summary>
        private async void DarkTheme_Checked(object sender, RoutedEventArgs e)
        {
            if (!this._isUICall)
                return;
            this.BusyAnimationTheme.Visibility = Visibility.Visible;
            await Task.Run(() =>
            {
                this.objAccManagerClient.SetUITheme(UiTheme.Dark);
            });
            this.BusyAnimationTheme.Visibility = Visibility.Hidden;
        }
    }



}
