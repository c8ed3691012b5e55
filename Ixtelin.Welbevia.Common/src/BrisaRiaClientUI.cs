/*
 * Builds and keeps the system-tray menu. Each device gets one parent entry, and that device's
 * profiles sit under it as sub-entries. Two maps tie the menu to data: _sysTrayItems maps a parent
 * entry Id to its Device, and _profiles maps a Device to the profiles behind its sub-entries.
 * RegisterUI has to run first, because it creates the feedback client and the tray root that every
 * other tray method uses. RegisterDevice builds or refreshes a device's entry, and
 * UnRegisterDevice removes it. Clicking a sub-entry switches the active profile, and clicking a
 * parent raises ShowPlugin. Theme changes recolour sub-entries and swap icons. Devices are also
 * added to and removed from the feedback client.
 */
using Ixtelin.AccountManager;
using Ixtelin.ActionService;
using Ixtelin.Welbevia.Logging;
using System;
using System.Reflection;
using Contract.Central;
using Contract.Common;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;

namespace Ixtelin.Welbevia.Common
{
    public class BrisaRiaClientUI
    {
        /// <summary>
        /// Raised on the WPF dispatcher by Parent_Clicked, with the Device mapped to the clicked
        /// parent entry.
        /// </summary>
        public Action<Device> ShowPlugin;
        /// <summary>
        /// Raised after the feedback client reports ExitApp, once its feedback devices have been
        /// cleared.
        /// </summary>
        public Action OnAppExit;

        private BrisaRiaClient _brisaRiaClient;
        private SystemTrayRoot m_root;
        /// <summary>
        /// Keyed by parent tray entry Id. Sub-entries are never added here, so a sub-entry's device
        /// is reached through its ParentId.
        /// </summary>
        private readonly ConcurrentDictionary<string, Device> _sysTrayItems;
        /// <summary>
        /// For each device, holds the profiles listed under its entry, followed by the active
        /// profile appended again. SubItem_Clicked looks profiles up here by sub-entry text.
        /// Lookups depend on Device equality and hash code.
        /// </summary>
        private readonly ConcurrentDictionary<Device, List<Profile>> _profiles;
        private static BrisaRiaClientUI _instance = null;
        /// <summary>
        /// Static lock shared by RegisterDevice, UnRegisterDevice, AddSysTrayItem and
        /// RemoveSysTrayItem. RegisterDevice calls AddSysTrayItem while holding it, which works
        /// because Monitor locks are re-entrant on the same thread.
        /// </summary>
        private static readonly object _syncObject = new object();

        /// <summary>
        /// Creates the instance on first call and returns that same object on later calls.
        /// </summary>
        public static BrisaRiaClientUI Instance()
        {
            if (_instance == null)
            {
                _instance = new BrisaRiaClientUI();
            }
            return _instance;
        }
        /// <summary>
        /// Source of the UI theme: RegisterDevice asks it for the current theme, and its
        /// UIThemeChanged event drives the recolouring handler.
        /// </summary>
        private readonly Ixtelin.AccountManager.AccountManagerClient objAccManagerClient = new Ixtelin.AccountManager.AccountManagerClient(string.Empty, string.Empty);

        private BrisaRiaClientUI()
        {
            _sysTrayItems = new ConcurrentDictionary<string, Device>();
            _profiles = new ConcurrentDictionary<Device, List<Profile>>();
            objAccManagerClient.UIThemeChanged += ObjAccManagerClient_UIThemeChanged;
        }

        /// <summary>
        /// Only sub-entries in the default text colour of one theme are switched to the other
        /// theme's colour: 33,33,33 becomes 204,204,204 on dark, and the reverse on light. Other
        /// colours, such as the 68,214,44 of the active profile, are left as they are.
        /// </summary>
        private void ObjAccManagerClient_UIThemeChanged(object sender, UIThemeChangedEventArgs e)
        {
            var isDarkTheme = e.NewTheme == UiTheme.Dark;
            // m_root is null until RegisterUI has built the tray root, so a theme change before
            // that has nothing to update.
            if (m_root == null)
            {
                return;
            }
            var tray_Items = m_root.GetItems();
            foreach (var item in tray_Items)
            {
                var tray_subitems = item.ListSubItems();
                foreach (var trayIItem in tray_subitems)
                {
                    if (isDarkTheme)
                    {
                        if (trayIItem.Color == System.Drawing.Color.FromArgb(33, 33, 33))
                        {
                            trayIItem.Color = System.Drawing.Color.FromArgb(204, 204, 204);
                        }
                        else
                        {
                            trayIItem.Color = trayIItem.Color;
                        }
                    }
                    else
                    {
                        if (trayIItem.Color == System.Drawing.Color.FromArgb(204, 204, 204))
                        {
                            trayIItem.Color = System.Drawing.Color.FromArgb(33, 33, 33);
                        }
                        else
                        {
                            trayIItem.Color = trayIItem.Color;
                        }
                    }
                }
                // After its sub-entries, each parent entry gets the icon variant for the new
                // theme, using the device mapped to its Id.
                SetImagesForSystrayItem(_sysTrayItems[item.Id], item, isDarkTheme);
            }
        }

        public void OnRenameProfile(Profile obj)
        {
            try
            {
                if (m_root == null)
                {
                    return;
                }
                SystemTrayItem item = null;
                // The tray entry is found by the profile's device Handle, so this shows the
                // renamed profile as that device's entry subtext.
                item = GetParentSysTrayItem(obj.Device);
                if (item == null)
                {
                    return;
                }
                item.SubText = obj.Name;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in OnRenameProfile"+ Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Works in two steps: it finds the map key whose device Handle matches, then finds the
        /// root entry with that Id. It returns null when either step finds nothing, when m_root is
        /// null, or on an exception.
        /// </summary>
        private SystemTrayItem GetParentSysTrayItem(Device obj)
        {
            try
            {
                // The match is on Handle, so two connected devices of one model each resolve to
                // their own entry.
                var parentId = _sysTrayItems.FirstOrDefault(x => x.Value.Handle == obj.Handle).Key;
                // With no match, FirstOrDefault yields a default KeyValuePair whose Key is null,
                // which is what this check detects.
                if (parentId == null)
                {
                    RzLogger.WriteLine("GetParentSysTrayItem: Could not find parent ID");
                    return null;
                }
                return m_root?.GetItems()?.FirstOrDefault(x => x.Id.Equals(parentId));
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in GetParentSysTrayItem" + Environment.NewLine + ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Both ShowFeedback and ShowPage only forward to the feedback client. They log and do
        /// nothing when RegisterUI has not created it, and they log timeouts, IO failures and other
        /// errors separately.
        /// </summary>
        public void ShowFeedback(IxtelinAppsEnum ixtelinApp)
        {
            try
            {
                if (_brisaRiaClient != null)
                {
                    _brisaRiaClient?.ShowFeedbackPage(ixtelinApp);
                }
                else
                {
                    RzLogger.WriteLine("ShowFeedback: BrisaRiaClient is null.");
                }
            }
            catch (System.TimeoutException)
            {
                RzLogger.WriteLine(String.Format("{0}: Timeout waiting for response from the service, Show Feedback failed", MethodBase.GetCurrentMethod().Name));
            }
            catch (System.IO.IOException e)
            {
                RzLogger.WriteLine(String.Format("{0}: Failed to communicate with the service: {1}, Show Feedback failed", MethodBase.GetCurrentMethod().Name, e.Message));
            }
            catch (Exception e)
            {
                RzLogger.WriteLine(String.Format("{0} Show Feedback failed - {1}",
                    MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void ShowPage(BrisaRiaPagesEnum page)
        {
            try
            {
                if (_brisaRiaClient != null)
                {
                    _brisaRiaClient?.ShowPage(page);
                }
                else
                {
                    RzLogger.WriteLine("ShowPage: IxtelinClientClient is null.");
                }
            }
            catch (System.TimeoutException)
            {
                RzLogger.WriteLine(String.Format("{0}: Timeout waiting for response from the service, Show Page failed", MethodBase.GetCurrentMethod().Name));
            }
            catch (System.IO.IOException e)
            {
                RzLogger.WriteLine(String.Format("{0}: Failed to communicate with the service: {1}, Show Page failed", MethodBase.GetCurrentMethod().Name, e.Message));
            }
            catch (Exception e)
            {
                RzLogger.WriteLine(String.Format("{0} Show Page failed - {1}",
                    MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        private Version GetInstalledIxtelinSynapseVersion()
        {
            var version = new Version(0, 0, 0, 0);
            var registryPath = @"SOFTWARE\Ixtelin\Welbevia\IxtelinSynapse";
            //HKEY_LOCAL_MACHINE\SOFTWARE\Ixtelin\Welbevia\IxtelinSynapse Value: ProductVersion
            string uiExePath = "ProductVersion";
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(registryPath))
            {
                if (registryKey != null && registryKey.GetValue(uiExePath) != null)
                {
                    // A value that isn't a string gives null here. That null passes the empty
                    // check and Version rejects it, and the same happens with malformed text. The
                    // resulting exception propagates to RegisterUI's catch, and RegisterUI then
                    // skips the tray setup.
                    var s = registryKey.GetValue(uiExePath) as string;
                    if (s != string.Empty)
                    {
                        version = new Version(s);
                    }
                }
            }
            return version;
        }
        /// <summary>
        /// Does nothing for the SYSTEM account, since the tray belongs to an interactive user
        /// session; _brisaRiaClient and m_root stay null in that case.
        /// </summary>
        public void RegisterUI()
        {
            RzLogger.WriteLine("InitializeSystemTray - Enter.");
            try
            {
                // The session check compares the returned value with the literal "SYSTEM".
                var loggedInUserSid = AccountsClient.Instance().LoggedInUser();
                if (!loggedInUserSid.Equals("SYSTEM"))
                {
                    RzLogger.WriteLine($"Initializing BrisaRiaClient {loggedInUserSid}");
                    _brisaRiaClient = new BrisaRiaClient();
                    var feedback = new FeedbackData();
                    feedback.IncludeLogs = true;
                    feedback.LogDirectory = Constants.IXTELIN_SERVICE_LOG;
                    // Path.Combine gets a single, already concatenated argument, so the base path
                    // must end in a separator: a base of C:\A\ gives C:\A\Logs, while a base of
                    // C:\A would give C:\ALogs.
                    feedback.SupplementalLogs.Add(new FeedbackData.SupplementalItem(
                        Path.Combine(Common.UtilityFunctions.GetBaseDirectoryPath() + "Logs"), "Synapse 3 UI Logs"));
                    feedback.SupplementalData = GetInstalledIxtelinSynapseVersion()?.ToString();
                    _brisaRiaClient.SetFeedbackTemplate(IxtelinApps.RCentral, feedback);
                    // Subscribed before the tray root exists so an exit request is handled from
                    // the moment the client is created.
                    _brisaRiaClient.ExitApp += _brisaRiaClient_ExitApp;
                    RzLogger.WriteLine("Initializing SystemTrayRoot");
                    InitializeSysRoot();
                }
                else
                {
                    RzLogger.WriteLine("InitializeSystemTray: Invalid windows session.");
                }
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in RegisterUI" + Environment.NewLine + e.ToString());
            }
            RzLogger.WriteLine("InitializeSystemTray - Done.");
        }

        private void InitializeSysRoot()
        {
            m_root = new SystemTrayRoot(IxtelinApps.RCentral);
            if (m_root != null)
            {
                // GetUIPath returns null only when reading the registry throws. In that case
                // LaunchPath is set to null.
                m_root.LaunchPath = GetUIPath();
                RzLogger.WriteLine("Calling BrisaRiaClient.SetSystemTray");
                _brisaRiaClient?.SetSystemTray(m_root);
            }
            else
            {
                RzLogger.WriteLine("Failed to initialize  SystemTrayRoot.");
            }
        }

        /// <summary>
        /// Uses the built-in default path unless UIExePath holds a non-empty string. A non-string
        /// value gives null from the cast, which passes the empty check and is returned.
        /// </summary>
        private string GetUIPath()
        {
            var path = "C:\\Program Files (x86)\\Ixtelin\\Welbevia\\UI\\Ixtelin Synapse 3.exe";
            try
            {
                //HKEY_LOCAL_MACHINE\SOFTWARE\Ixtelin\Welbevia\IxtelinSynapse Value: UIExePath
                var registryPath = @"SOFTWARE\Ixtelin\Welbevia\IxtelinSynapse";
                string uiExePath = "UIExePath";
                using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(registryPath))
                {
                    if (registryKey != null && registryKey.GetValue(uiExePath) != null)
                    {
                        var s = registryKey.GetValue(uiExePath) as string;
                        if (s != string.Empty)
                        {
                            path = s;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in GetUIPath" + Environment.NewLine + e.ToString());
                return null;
            }

            RzLogger.WriteLine("exe location set to ixtelin central is:" + path);
            return path;
        }
        /// <summary>
        /// Relabels each parent entry with its localized device name. This has to run after
        /// RegisterUI, because m_root is read outside the per-item try.
        /// </summary>
        public void SetDeviceBasedOnCulture()
        {
            var tray_Items = m_root.GetItems();
            foreach (var item in tray_Items)
            {
                try
                {
                    var device = _sysTrayItems[item.Id];
                    if (device != null)
                    {
                        // The temporary Device carries only Product_ID and Edition_ID, so a failed
                        // resource lookup falls back to that copy's Name rather than the
                        // registered device's name.
                        item.Text = GetDeviceClientName(new Device()
                        {
                            Product_ID = device.Product_ID,
                            Edition_ID = device.Edition_ID
                        });
                    }
                }
                catch (Exception e)
                {
                    RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in SetDeviceBasedOnCulture" + Environment.NewLine + e.ToString());
                }
            }
        }

        public void AddDeviceToFeedback(Device device)
        {
            try
            {
                // The application's CurrentCulture setting wins; the OS UI culture is used only
                // when that setting is null or empty.
                var currUICultureToken = string.Empty;
                if (string.IsNullOrEmpty(ApplicationSetting._instance.CurrentCulture))
                {
                    currUICultureToken = System.Globalization.CultureInfo.CurrentUICulture.Name;
                }
                else
                {
                    currUICultureToken = ApplicationSetting._instance.CurrentCulture;
                }
                // Only this culture replaces device.Name, and it does so on the caller's Device
                // object itself, with the resource text title-cased.
                if (currUICultureToken == "zh-CHS")
                {
                    // A missing resource comes back as null, so ToString throws. The catch below
                    // then logs it and the device is not added. An empty resource is rejected by
                    // the next check.
                    device.Name = Application.Current.TryFindResource(device.Product_ID + "_" + device.Edition_ID).ToString();
                    if (string.IsNullOrEmpty(device.Name))
                        throw new ArgumentException("Translation Exceptions occurred");
                    System.Globalization.TextInfo myTI = new System.Globalization.CultureInfo("zh-CHS").TextInfo;
                    device.Name = myTI.ToTitleCase(device.Name.ToLower());
                }
                // The byte cast keeps only the low 8 bits of Edition_ID in C#'s default unchecked
                // context. The name is passed through FilterDeviceName first.
                _brisaRiaClient?.AddFeedbackDevice(new IxtelinDevice(device.Product_ID, (byte)device.Edition_ID, device.Vendor_ID, FilterDeviceName(device.Name), null));
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in AddDeviceToFeedback" + Environment.NewLine + e.ToString());
            }
        }

        public void RemoveDeviceFromFeedback(Device device)
        {
            try
            {
                // Builds the descriptor from the same fields as AddDeviceToFeedback. Any zh-CHS
                // renaming already lives on the Device object that was passed there.
                _brisaRiaClient?.RemoveFeedbackDevice(new IxtelinDevice(device.Product_ID, (byte)device.Edition_ID, device.Vendor_ID, FilterDeviceName(device.Name), null));
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in RemoveDeviceFromFeedback" + Environment.NewLine + e.ToString());
            }
        }
        /// <summary>
        /// Removes every case-sensitive occurrence of "Dock" and "Dongle" without trimming: "Mouse
        /// Dock" becomes "Mouse " with its trailing space. Null or empty input gives an empty
        /// string.
        /// </summary>
        private string FilterDeviceName(string name)
        {
            try
            {
                if (string.IsNullOrEmpty(name))
                {
                    return string.Empty;
                }
                if (name.Contains("Dock"))
                {
                    name = name.Replace("Dock", "");
                }
                if (name.Contains("Dongle"))
                {
                    name = name.Replace("Dongle", "");
                }
            }
            catch(Exception e)
            {
                RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in FilterDeviceName" + Environment.NewLine + e.ToString());
            }
            return name;
        }
        /// <summary>
        /// The whole rebuild runs under _syncObject, so a concurrent RegisterDevice or
        /// UnRegisterDevice cannot interleave with it. If the device's active profile has an empty
        /// Id, nothing is shown.
        /// </summary>
        public void RegisterDevice(Device device)
        {
            try
            {
                lock (_syncObject)
                {
                    ProfileControllerClient _profileController = new ProfileControllerClient();
                    List<Profile> profiles = _profileController.GetProfilesByDeviceHandle(device.Handle);

                    Profile activeProfile = _profileController.GetActiveProfileByDeviceHandle(device.Handle);
                    if (activeProfile.ProfileId == Guid.Empty)
                    {
                        RzLogger.WriteLine("Active profile is empty for device:" + device);
                        return;
                    }

                    var themes = objAccManagerClient.GetUITheme();
                    var isDarkTheme = themes.Equals(UiTheme.Dark);

                    // The existing entry is found through the active profile's Device Handle, not
                    // the device argument, so the two must share a Handle for the refresh branch
                    // to be taken.
                    var parent = GetParentSysTrayItem(activeProfile.Device);
                    List<Profile> list = new List<Profile>();
                    if (parent != null)
                    {
                        parent.SubText = activeProfile.Name;
                        // ToList copies the sub-entries first so that removing them does not
                        // change the collection being iterated.
                        foreach (var sysItem in parent.ListSubItems().ToList())
                        {
                            parent.RemoveSubItem(sysItem.Id);
                        }
                        _profiles[device].Clear();
                        foreach (var profile in profiles.OrderBy(x => x.Name))
                        {
                            var item = new SystemTrayItem(profile.Name, "");
                            item.Clicked += SubItem_Clicked;
                            item.Color = isDarkTheme ? Color.FromArgb(204, 204, 204) : Color.FromArgb(33, 33, 33);
                            // The active profile is matched by name, so every profile sharing that
                            // name is shown in green.
                            if (activeProfile.Name.Equals(profile.Name))
                            {
                                item.Color = System.Drawing.Color.FromArgb(68, 214, 44);
                            }
                            parent.AddSubItem(item);
                            list.Add(profile);
                        }
                        // The active profile is appended after the sorted profiles. A name lookup
                        // with FirstOrDefault therefore finds the earlier sorted copy first.
                        list.Add(activeProfile);
                        _profiles[device] = list;
                    }
                    else
                    {
                        var item = new SystemTrayItem(GetDeviceClientName(device), activeProfile.Name);
                        SetImagesForSystrayItem(device, item, isDarkTheme);
                        item.Clicked += Parent_Clicked;
                        RzLogger.WriteLine("hitting addsystrayItem");
                        // AddSysTrayItem takes _syncObject again on this thread and calls
                        // RegisterUI if the tray root is still missing.
                        AddSysTrayItem(device, item);

                        foreach (var profile in profiles.OrderBy(x => x.Name))
                        {
                            var subitem = new SystemTrayItem(profile.Name, "");
                            subitem.Clicked += SubItem_Clicked;
                            subitem.Color = isDarkTheme ? Color.FromArgb(204, 204, 204) : Color.FromArgb(33, 33, 33);
                            if (activeProfile.Name.Equals(profile.Name))
                            {
                                subitem.Color = System.Drawing.Color.FromArgb(68, 214, 44);
                            }
                            item.AddSubItem(subitem);
                            list.Add(profile);
                        }
                        list.Add(activeProfile);
                        // TryAdd leaves any list already stored for an equal Device unchanged.
                        _profiles.TryAdd(device, list);
                    }
                }

            }
            catch (Exception e)
            {
                RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in RegisterDevice" + Environment.NewLine + e.ToString());
            }
        }
        /// <summary>
        /// Picks the icon file by device type and theme. A device instance's SysTrayImage name
        /// overrides that choice, with "_dark.png" or "_light.png" appended.
        /// </summary>
        private void SetImagesForSystrayItem(Device device, SystemTrayItem parent, bool isDarkTheme = false)
        {
            try
            {
                // The icon folder is a sibling of the base directory. A base of C:\A\B\ gives
                // C:\A\B, which then resolves through ".." to C:\A\Ixtelin.Welbevia.Common\Device
                // Tray Icons.
                string dir = Path.Combine(Path.GetDirectoryName(Common.UtilityFunctions.GetBaseDirectoryPath()), @"..\\Ixtelin.Welbevia.Common\Device Tray Icons");
                RzLogger.WriteLine("Directory for systray images is:" + dir);
                RzLogger.WriteLine("theme is dark:" + isDarkTheme.ToString());
                // A type with no case and no SysTrayImage leaves the name empty. Loading then
                // fails and is logged, and the entry keeps its previous image.
                string filename = string.Empty;
                switch (device.Type)
                {
                    case (uint)DeviceType.Mouse:
                        filename = isDarkTheme ? "mouse_dark.png" : "mouse_light.png";
                        break;
                    case (uint)DeviceType.Keyboard:
                        filename = isDarkTheme ? "keyboard_dark.png" : "keyboard_light.png";
                        break;
                    case (uint)DeviceType.Headset:
                        filename = isDarkTheme ? "speakers_dark.png" : "speakers_light.png";
                        break;
                    case (uint)DeviceType.Keypad:
                        filename = isDarkTheme ? "keypad_dark.png" : "keypad_light.png";
                        break;
                    case (uint)DeviceType.Mousepad:
                        filename = isDarkTheme ? "mousemat_dark.png" : "mousemat_light.png";
                        break;
                    case (uint)DeviceType.GameController:
                        filename = isDarkTheme ? "controller_dark.png" : "controller_light.png";
                        break;
                    case (uint)DeviceType.ChromaAddressableDevice:
                        filename = isDarkTheme ? "chroma_dark.png" : "chroma_light.png";
                        break;
                    case (uint)DeviceType.Desktop:
                        filename = isDarkTheme ? "desktop_dark.png" : "desktop_light.png";
                        break;
                    case (uint)DeviceType.Accessory:
                        filename = isDarkTheme ? "accessories_dark.png" : "accessories_light.png";
                        break;
                    case (uint)DeviceType.MouseMat:
                        filename = isDarkTheme ? "mouseandmat_dark.png" : "mouseandmat_light.png";
                        break;

                }

                var deviceInstance = DeviceHelper.GetDeviceInstance(device);
                if (!string.IsNullOrEmpty(deviceInstance.SysTrayImage))
                {
                    filename = isDarkTheme ? $"{deviceInstance.SysTrayImage}_dark.png" : $"{deviceInstance.SysTrayImage}_light.png";
                }
                using (Bitmap image = new Bitmap(Path.Combine(dir, filename)))
                {
                    // The image is copied so the file-backed bitmap can be disposed, which
                    // releases the file it was loaded from.
                    parent.DisplayImage = new Bitmap(image);
                }
            }
            catch(Exception e)
            {
                RzLogger.WriteLine("BrisaRiaClientUI: Exception in SetImagesForSystrayItem" + Environment.NewLine + e.ToString());
            }
        }
        /// <summary>
        /// An async void event handler, so the try must wrap the awaited call for its failures to
        /// be logged instead of escaping.
        /// </summary>
        private async void SubItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                var item = sender as SystemTrayItem;
                if (item == null) return;
                SystemTrayItem parentItem = null;
                // Sub-entries are not in _sysTrayItems, so the parent is found by matching the
                // sub-entry's ParentId against the root entries.
                foreach (var trayItem in m_root.GetItems())
                {
                    if (trayItem.Id.Equals(item.ParentId))
                    {
                        parentItem = trayItem;
                        break;
                    }
                }
                if (parentItem == null)
                {
                    RzLogger.WriteLine("Profile Set from systray: cannot find parent item from systray");
                    return;
                }
                Device device = null;
                device = _sysTrayItems[parentItem.Id];
                if (device == null)
                {
                    RzLogger.WriteLine("Profile Set from systray: device is null");
                    return;
                }
                Profile profile = null;

                // Scans the keys with Equals instead of indexing, and stops at the first equal
                // device.
                foreach (var dev in _profiles.Keys)
                {
                    if (dev.Equals(device))
                    {
                        // Takes the first profile whose name equals the clicked text.
                        profile = _profiles[dev].FirstOrDefault(x => x.Name.Equals(item.Text));
                        break;
                    }
                }
                if (profile == null)
                {
                    RzLogger.WriteLine("Profile Set from systray: Profile is null");
                    return;
                }
                ProfileControllerClient _profileController = new ProfileControllerClient();
                bool flag = await _profileController.SetAsync(profile);
                RzLogger.WriteLine("Profile Set from systray: " + flag);
                if (flag)
                {
                    // The UI is told about the switch only when SetAsync reports success.
                    DeviceEventsClient.getInstance().NotifyUIOnProfileSwitch(profile.Device, profile.ProfileId);
                }
            }
            catch (Exception exc)
            {
                RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in SubItem_Clicked" + Environment.NewLine + exc.ToString());
            }
        }

        private void Parent_Clicked(object sender, EventArgs e)
        {
            try
            {
                var item = sender as SystemTrayItem;
                if (item == null)
                {
                    RzLogger.WriteLine("Load device from systray: parent item is null");
                    return;
                }
                // The device is read on the calling thread. Only the ShowPlugin call is queued to
                // the UI thread, and it runs later, outside this try.
                var device = _sysTrayItems[item.Id];
                Application.Current.Dispatcher.BeginInvoke(new Action(delegate {

                    ShowPlugin?.Invoke(device);
                }));
            }
            catch(Exception exc)
            {
                RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in Parent_Clicked" + Environment.NewLine + exc.ToString());
            }
        }

        /// <summary>
        /// Does nothing when no entry has a device with the same Handle.
        /// </summary>
        public void UnRegisterDevice(Device device)
        {
            try
            {
                lock (_syncObject)
                {
                    var item = GetParentSysTrayItem(device);
                    if (item == null)
                    {
                        return;
                    }
                    RemoveSysTrayItem(device, item);
                }
            }
            catch(Exception e)
            {
                RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in UnRegisterDevice" + Environment.NewLine + e.ToString());
            }
        }
        private void _brisaRiaClient_ExitApp(object sender, AppExitEventArgs e)
        {
            try
            {
                // Feedback devices are cleared before OnAppExit runs.
                _brisaRiaClient?.ClearFeedbackDevices();
                OnAppExit?.Invoke();
            }
            catch (Exception exc)
            {
                RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in _brisaRiaClient_ExitApp" + Environment.NewLine + exc.ToString());
            }
        }
        private void AddSysTrayItem(Device device, SystemTrayItem item)
        {
            try
            {
                RzLogger.WriteLine("AddSysTrayItem: hit");
                lock (_syncObject)
                {
                    // RegisterUI can leave m_root null, for example under the SYSTEM account, in
                    // which case AddItem below throws and is logged.
                    if (m_root == null)
                    {
                        RzLogger.WriteLine("AddSysTrayItem: root is null");
                        RegisterUI();
                    }
                    if (_sysTrayItems == null)
                    {
                        RzLogger.WriteLine("AddSysTrayItem: _sysTrayItems is null");
                    }
                    
                    _sysTrayItems.TryAdd(item.Id, device);
                    m_root.AddItem(item);

                }
            }
            catch (Exception e)
            {
                RzLogger.WriteLine(String.Format("BACKEND1211 - BrisaRiaClientUI: Exception in AddSysTrayItem {0} dsf {1}", _syncObject , m_root) + Environment.NewLine + e.ToString());
            }
        }

        private void RemoveSysTrayItem(Device device, SystemTrayItem item)
        {
            try
            {
                lock (_syncObject)
                {
                    // The device argument is overwritten with the Device stored at registration.
                    // Its profile list is then removed under that stored key rather than the
                    // caller's object.
                    _sysTrayItems.TryRemove(item.Id, out device);
                    m_root.RemoveItem(item.Id);
                    List<Profile> profiles;
                    _profiles.TryRemove(device, out profiles);
                }
            }
            catch(Exception e)
            {
                RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in RemoveSysTrayItem" + Environment.NewLine + e.ToString());
            }
        }

        /// <summary>
        /// Looks up a resource keyed "Product_ID_Edition_ID", for example "5_1" for Product_ID 5
        /// and Edition_ID 1. A missing key yields null, so ToString throws and device.Name is
        /// returned instead.
        /// </summary>
        private string GetDeviceClientName(Device device)
        {
            var deviceName = string.Empty;
            try
            {
                deviceName = Application.Current.TryFindResource(device.Product_ID + "_" + device.Edition_ID).ToString();
            }
            catch (Exception e)
            {
                deviceName = device.Name;
                RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in GetDeviceClientName" + Environment.NewLine + e.ToString());
            }
            return deviceName;
        }

        /// <summary>
        /// Runs RegisterDevice again for every known device to refresh its entry and profiles.
        /// Enumerating the ConcurrentDictionary keys tolerates RegisterDevice replacing values
        /// during the loop.
        /// </summary>
        internal void OnSyncComplete()
        {
            try
            {
                foreach (var device in _profiles.Keys)
                {
                    RegisterDevice(device);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - BrisaRiaClientUI: Exception in OnSyncComplete" + Environment.NewLine + ex.ToString());
            }
        }
    }
}
