/*
 * Imports profiles and macros into a target device, from a local archive or from the cloud through
 * S3ImportExportClient. On the local path, a worker thread unzips the chosen .welbevia file into a
 * fresh temporary folder. It reads DeviceInfo.xml, the Macros and Profiles folders and each
 * profile's Features folder, attaches referenced macros to each profile and flags profiles whose
 * mappings the target cannot take. On the cloud path, entering cloud mode loads other devices
 * once; picking one loads and flags its profiles. Device must be assigned before loading.
 * Background tasks share tempPath, _deviceInstance and the bound collections, touching controls
 * only through Dispatcher.Invoke.
 */
#region

#endregion

namespace Ixtelin.Welbevia.ImportWindow
{
    #region

    using Contract.Common;
    using Contract.DefaultMappingsLib;
    using Contract.ImportExport;
    using Contract.KeymappingsLib;
    using Contract.MacroLib;
    using Contract.MappingsLib;
    using Microsoft.Win32;
    using Model;
    using Ixtelin.Welbevia.Common;
    using Ixtelin.Welbevia.Logging;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Keymapping = Contract.KeymappingsLib.Keymapping;
    using Mapping = Contract.MappingsLib.Mapping;
    using InputType = Contract.MappingsLib.InputType;

    #endregion

    /// <summary>
    ///     Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Fields

        /// <summary>
        /// Fetches the target device's default mappings; every verification method treats a mapping
        /// whose key is absent from them as unsupported.
        /// </summary>
        private readonly DefaultMappingClient _defaultMappingClient;
        /// <summary>
        /// Performs the actual import from file or cloud and supplies the cloud device, profile,
        /// mapping and keymapping lists.
        /// </summary>
        private readonly S3ImportExportClient _importExportClient;
        private readonly ProfileControllerClient _profileClient;
        private readonly MacroClient _macroClient;
        private readonly MappingClient _mappingClient;
        /// <summary>
        /// Capabilities of the device whose mapping files are being read: the archive's device on
        /// the local path, the chosen cloud device on the cloud path. HasKeymappings decides
        /// whether a Keymappings or a Mappings file is read, and each path sets it before reading
        /// it.
        /// </summary>
        private DeviceInstance _deviceInstance;
        /// <summary>
        /// Full path of the archive picked in the file dialog; it is handed to S3ImportFromFile
        /// when importing.
        /// </summary>
        private string filePath;
        /// <summary>
        /// GUID-named extraction folder under the system temp directory; empty until the first
        /// load, and deleted on the next browse or when the window closes through
        /// CancelButton_Click.
        /// </summary>
        private string tempPath;
        /// <summary>
        /// Set as soon as the cloud device load starts, so later switches to cloud mode do not
        /// start a second load; reset to false only when that load fails, allowing a retry.
        /// </summary>
        private bool compatibleDevicesLoaded;

        #endregion

        #region Constructors and Destructors

        public MainWindow()
        {
            // Builds the XAML tree first so that the named controls exist before any handler can
            // use them.
            InitializeComponent();
            IsProfilesImported = false;
            this.compatibleDevicesLoaded = false;
            this.filePath = string.Empty;
            this.tempPath = string.Empty;
            this._mappingClient = new MappingClient();
            this._macroClient = new MacroClient();
            this._defaultMappingClient = new DefaultMappingClient();
            this._importExportClient = new S3ImportExportClient();
            this._profileClient = new ProfileControllerClient();

            this.ImportItems = new S3ImportExportItems();
            this.Profiles = new ObservableCollection<CustomProfile>();
            this.CloudDevices = new ObservableCollection<Device>();
            this.CompatibleCloudProfiles = new ObservableCollection<CustomProfile>();
            // The window is its own binding source, so the XAML binds directly to Profiles,
            // CloudDevices and CompatibleCloudProfiles.
            this.DataContext = this;
            // Hooked so focus returns to the owner however the window is closed.
            Closing += MainWindow_Closing;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     True when there are profiles imported.
        /// </summary>
        public bool IsProfilesImported { get; set; }

        /// <summary>
        /// Target device the import writes to; not set here, so the creator must assign it before
        /// browsing or entering cloud mode, because its Type, Handle, Product_ID and Edition_ID are
        /// read by the load and verification code.
        /// </summary>
        public Device Device { get; set; }

        /// <summary>
        ///     Profiles found in the WELBEVIA data file to import.
        /// </summary>
        public ObservableCollection<CustomProfile> Profiles { get; set; }

        /// <summary>
        /// Created once in the constructor and filled only when a local import runs.
        /// </summary>
        private S3ImportExportItems ImportItems { get; set; }

        /// <summary>
        /// Stays null until cloud mode is first entered, where ImportProfileModeChanged creates it;
        /// cmbDevices_SelectionChanged relies on that order.
        /// </summary>
        private S3CloudImportItems CloudImportItems { get; set; }

        /// <summary>
        /// Cloud devices offered in the combo box, excluding the target's own product and edition
        /// pair.
        /// </summary>
        public ObservableCollection<Device> CloudDevices { get; set; }

        /// <summary>
        /// Profiles of the chosen cloud device, each wrapped with a selection flag and an
        /// invalid-mappings flag.
        /// </summary>
        public ObservableCollection<CustomProfile> CompatibleCloudProfiles { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reactivates and focuses the owner so it comes to the front again when this dialog goes
        /// away.
        /// </summary>
        private void MainWindow_Closing(object sender, EventArgs e)
        {
            if (Owner != null)
            {
                Owner.Activate();
                Owner.Focus();
            }
        }

            /// <summary>
            ///     Event handler when the cancel button is clicked
            ///     Clears all list and closes the window
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The extraction folder is removed before closing; the existence check matters because
            // DeleteDirectory lists subfolders outside its own try block and would throw on a
            // missing path.
            if (Directory.Exists(this.tempPath))
            {
                DeleteDirectory(this.tempPath);
            }

            // Dispatched because ImportBtn_Click calls this method from a worker thread, and Close
            // and FindName must run on the UI thread.
            this.Dispatcher.Invoke(
                () =>
                {
                    this.Close();
                    var window = Window.GetWindow(this.Owner);
                    if (window != null)
                    {
                        // Looks up a border named profilesOverlayBorder in the owner and collapses
                        // it, so the owner's overlay disappears along with this window.
                        var importProfileBorder = (Border)window.FindName("profilesOverlayBorder");
                        if (importProfileBorder != null)
                        {
                            importProfileBorder.Visibility = Visibility.Collapsed;
                        }
                    }
                });
        }

        /// <summary>
        ///     Event handler when the browse button is clicked
        ///     Opens the file dialog to select SYNAPSE 3 data file to import
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            // Single-file dialog limited to the .welbevia extension; CheckFileExists keeps the
            // user from confirming a name that is not on disk.
            var dialog = new OpenFileDialog();
            dialog.Filter = "WELBEVIA files|*.welbevia";
            dialog.Multiselect = false;
            dialog.CheckFileExists = true;
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                // The previous extraction folder is discarded before the new load creates its own,
                // so only one extracted archive exists per window at a time.
                if (Directory.Exists(this.tempPath))
                {
                    DeleteDirectory(this.tempPath);
                }

                this.filePath = dialog.FileName;
                this.fileToImportName.Text = dialog.SafeFileName;
                this.localImportingInfoMsg.Visibility = Visibility.Hidden;

                this.localBusyAnimation.Visibility = Visibility.Visible;
                this.localProfilesGrid.Visibility = Visibility.Collapsed;
                // Browsing is disabled until the worker reports back, which prevents two loads
                // from racing over tempPath and Profiles.
                this.browseBtn.IsEnabled = false;
                Task.Factory.StartNew(
                    () =>
                    {
                        try
                        {
                            // Runs the whole unzip, parse and verify sequence off the UI thread;
                            // LoadProfilesAndMacros catches and logs its own exceptions and
                            // returns false, so the outer catch only sees dispatcher failures.
                            if (this.LoadProfilesAndMacros(this.filePath))
                            {
                                this.Dispatcher.Invoke(
                                    () =>
                                    {
                                        this.localBusyAnimation.Visibility = Visibility.Collapsed;
                                        this.localProfilesGrid.Visibility = Visibility.Visible;

                                        // The import button is enabled only if local mode is still
                                        // showing, because the user may have switched to cloud
                                        // mode while the archive was loading.
                                        if (this.localGrid.Visibility == Visibility.Visible)
                                        {
                                            this.btnImport.IsEnabled = true;
                                        }

                                        this.browseBtn.IsEnabled = true;
                                    });
                            }
                            else
                            {
                                this.Dispatcher.Invoke(
                                    () =>
                                    {
                                        // On failure the profile grid stays hidden and import is
                                        // disabled, but browsing is re-enabled so another file can
                                        // be chosen.
                                        this.localBusyAnimation.Visibility = Visibility.Collapsed;
                                        this.localProfilesGrid.Visibility = Visibility.Collapsed;

                                        if (this.localGrid.Visibility == Visibility.Visible)
                                        {
                                            this.btnImport.IsEnabled = false;
                                        }

                                        this.browseBtn.IsEnabled = true;
                                    });
                            }
                        }
                        catch (Exception exc)
                        {
                            RzLogger.WriteLogs(
                                "Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine
                                + "Stack Trace: " + Environment.NewLine + exc.ToString());
                        }
                    });
            }
        }

        /// <summary>
        /// Equal types are compatible, and types 1 and 11 are also accepted as a pair in either
        /// order. For example, (1, 11) and (11, 1) return true, (1, 1) returns true and (1, 2)
        /// returns false.
        /// </summary>
        private bool IsCompatibleDeviceType(uint devType1, uint devType2)
        {
            if (devType1 == devType2)
            {
                return true;
            }
            else
            {
                switch (devType1)
                {
                    case 1:
                        return devType2 == 11u;

                    case 11:
                        return devType2 == 1u;
                }
            }

            return false;
        }

        /// <summary>
        ///     Read the profile info and macros in the S3 data file.
        /// </summary>
        /// <param name="path"></param>
        private bool LoadProfilesAndMacros(string path)
        {
            //Check if file doesn't exist
            if (!File.Exists(path))
            {
                return false;
            }

            // A new GUID-named folder is used on each load, so ZipFile.ExtractToDirectory never
            // meets files left from an earlier extraction.
            this.tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

            //Extract s3 contents in temp folder
            try
            {
                //Create temporary directory
                if (!this.CreateDirectory(this.tempPath))
                {
                    return false;
                }

                // Expected archive layout: DeviceInfo.xml at the root, one XML per item in
                // Profiles and Macros, and a Features/<profile id> folder per profile holding its
                // mapping file.
                ZipFile.ExtractToDirectory(path, this.tempPath);

                // Describes the device that exported the archive, not the target; it is only
                // compared against the target and used to pick the display name and the mapping
                // format.
                Device device = this.LoadDeviceInfo(tempPath);

                // A mismatch ends the load with false before anything is shown; the extracted
                // folder is left in place until the next browse or cancel removes it.
                if (this.IsCompatibleDeviceType(device.Type, this.Device.Type)==false)
                {
                    return false;
                }

                // Must be set here, before GetProfileMacrosFromFile and the verification call
                // below, because both read HasKeymappings from it.
                _deviceInstance = DeviceHelper.GetDeviceInstance(device);

                // Resource key built from product and edition ids; for example, Product_ID 42 and
                // Edition_ID 3 give "42_3".
                string key = string.Format("{0}_{1}", device.Product_ID, device.Edition_ID);
                string productName = string.Empty;

                // Non-English cultures look up the name in OthersDictionary, English in
                // EnglishDictionary. FirstOrDefault over the pairs yields a default pair with a
                // null Value when no key matches, which is how a miss is detected.
                if (ApplicationSetting._instance.CurrentCulture != "en-US")
                {
                    if (
                        ApplicationSetting._instance.OthersDictionary.FirstOrDefault(x => (x.Key == key)).Value
                        != null)
                    {
                        productName =
                            ApplicationSetting._instance.OthersDictionary.FirstOrDefault(x => (x.Key == key))
                                .Value.ToUpper();
                    }
                    else
                    {
                        // On a miss, the device's resources are added to the dictionaries and the
                        // lookup is retried once before falling back to the device's own name.
                        UtilityFunctions.AddDeviceResources(device);
                        if (
                            ApplicationSetting._instance.OthersDictionary.FirstOrDefault(
                                x => (x.Key == key)).Value != null)
                        {
                            productName =
                                ApplicationSetting._instance.OthersDictionary.FirstOrDefault(
                                    x => (x.Key == key)).Value.ToUpper();
                        }
                        else
                        {
                            // Final fallback, upper-cased like the dictionary names so the label
                            // looks the same either way.
                            productName = device.Name.ToUpper();
                        }
                    }
                }
                else
                {
                    if (
                        ApplicationSetting._instance.EnglishDictionary.FirstOrDefault(x => (x.Key == key)).Value
                        != null)
                    {
                        productName =
                            ApplicationSetting._instance.EnglishDictionary.FirstOrDefault(x => (x.Key == key))
                                .Value.ToUpper();
                    }
                    else
                    {
                        UtilityFunctions.AddDeviceResources(device);
                        if (
                            ApplicationSetting._instance.EnglishDictionary.FirstOrDefault(
                                x => (x.Key == key)).Value != null)
                        {
                            productName =
                                ApplicationSetting._instance.EnglishDictionary.FirstOrDefault(
                                    x => (x.Key == key)).Value.ToUpper();
                        }
                        else
                        {
                            productName = device.Name.ToUpper();
                        }
                    }
                }

                // The label is set through the dispatcher because this method runs on the worker
                // thread started by BrowseButton_Click.
                this.Dispatcher.Invoke(() => { this.deviceNameInImportedFile.Text = productName; });

                // Macros are loaded before profiles are wrapped, because GetProfileMacrosFromFile
                // matches each macro mapping against this list by Guid.
                List<Macro> macros = this.LoadMacros(this.tempPath);
                List<Contract.Common.Profile> profileInfos = this.LoadProfiles(this.tempPath);

                this.Dispatcher.Invoke(
                    () =>
                    {
                        // Clearing on the UI thread empties the bound list before the new
                        // archive's profiles arrive one by one.
                        this.Profiles.Clear();
                    });
                foreach (var x in profileInfos)
                {
                    // Every profile starts selected, so by default the whole archive is offered
                    // for import.
                    CustomProfile cProfile = new CustomProfile()
                    {
                        Profile = x,
                        IsSelected = true
                    };

                    this.GetProfileMacrosFromFile(cProfile, this.tempPath, macros);

                    this.Dispatcher.Invoke(
                        () =>
                        {
                            this.Profiles.Add(cProfile);
                        });
                }

                // The checks run only after Profiles is filled, because they walk that collection.
                // Wait blocks the worker thread rather than the UI thread.
                if (!_deviceInstance.HasKeymappings)
                {
                    VerifyMappings().Wait();
                }
                else
                {
                    VerifyKeymappings().Wait();
                }
                // Called after verification so the warning reflects the flags just set.
                this.ShowHideLocalImportingInfoMsg();
            }
            catch (Exception exc)
            {
                RzLogger.WriteLogs(
                    "Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine
                    + "Stack Trace: " + Environment.NewLine + exc.ToString());
                // Any failure, such as a missing DeviceInfo.xml, a missing Profiles or Macros
                // folder or malformed XML, is logged and turns into a plain false for the caller.
                return false;
            }

            return true;
        }

        //Verify the selected profiles if it has specific mappings/keymappings that the device does not support
        private void ShowHideLocalImportingInfoMsg()
        {
            // Counts profiles that are both selected and flagged; for example, three profiles with
            // one flagged but deselected give zero and hide the message.
            if (this.Profiles.Where(x => (x.IsSelected)).Where(x => (x.HasInvalidMappings)).ToList().Count == 0)
            {
                this.Dispatcher.Invoke(
                    () =>
                    {
                        this.localImportingInfoMsg.Visibility = Visibility.Hidden;
                    });
            }
            else
            {
                this.Dispatcher.Invoke(
                    () =>
                    {
                        this.localImportingInfoMsg.Visibility = Visibility.Visible;
                    });
            }
        }

        /// <summary>
        /// Checks each archive profile's Mappings file against the target and flags a profile at
        /// its first unsupported mapping. The rules are checked in order: any Launch mapping, a
        /// Macro mapping when the macro module is absent, a Profile mapping pointing at a profile
        /// the target does not have, and any mapping whose key is not among the target's default
        /// mappings.
        /// </summary>
        private async Task VerifyMappings()
        {
            List<Contract.Common.Profile> profiles = null;
            // Default mappings come from the target Device's handle, not from the device that
            // exported the archive.
            DefaultMappings defaultMappings = await _defaultMappingClient.GetByDeviceHandle(Device.Handle);

            // The registry is read once per run instead of once per mapping.
            bool macroModuleExists = MacroModuleExists();
            foreach (var profile in this.Profiles)
            {
                string profileId = profile.Profile.ProfileId.ToString();
                // Any braces are trimmed so the id matches the bare folder name under Features.
                profileId = profileId.Trim(new char[] { '{', '}' });

                // A profile without a mapping file yields null and is left unflagged.
                Mappings profileMappings = LoadMappings(System.IO.Path.Combine(this.tempPath, "Features", profileId));
                if (profileMappings != null)
                {
                    foreach (Mapping mapping in profileMappings.MappingList)
                    {
                        if ((mapping.MappingGroup == MappingGroup.Launch))
                        {
                            profile.HasInvalidMappings = true;
                            break;
                        }

                        if ((mapping.MappingGroup == MappingGroup.Macro) && !macroModuleExists)
                        {
                            profile.HasInvalidMappings = true;
                            break;
                        }

                        if ((mapping.MappingGroup == MappingGroup.Profile))
                        {
                            // The target's profile list is fetched lazily, at most once per run,
                            // and only when some mapping actually switches profiles.
                            if (profiles == null)
                            {
                                profiles = _profileClient.GetProfilesByDeviceHandle(
                                    Device.Handle);
                            }

                            // A profile-switch mapping is unsupported when its target ProfileId is
                            // absent from the target device's profiles.
                            if (
                                profiles.Where(x => x.ProfileId == mapping.ProfileGroup.ProfileId)
                                    .Count() == 0)
                            {
                                profile.HasInvalidMappings = true;
                                break;
                            }
                        }

                        // IsSameKey decides whether the mapping's input exists among the target's
                        // default mappings; when no default matches, the input is treated as
                        // unsupported.
                        if (
                            defaultMappings.MappingList.FirstOrDefault(x => (x.IsSameKey(mapping)))
                            == null)
                        {
                            switch (mapping.InputType)
                            {
                                case InputType.DKMInput:
                                    mapping.DKMInput.ToString();
                                    break;

                                case InputType.MouseInput:
                                    mapping.MouseInput.ToString();
                                    break;

                                case InputType.KeyInput:
                                    mapping.KeyInput.ToString();
                                    break;

                                case InputType.ControllerInput:
                                    mapping.ControllerInput.ToString();
                                    break;
                            }

                            profile.HasInvalidMappings = true;
                            // Leaves this profile's mapping loop once it is flagged; the outer
                            // loop moves on to the next profile.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as VerifyMappings, applied to the Keymappings format, where each keymap holds
        /// its own list of mappings.
        /// </summary>
        private async Task VerifyKeymappings()
        {
            List<Contract.Common.Profile> profiles = null;
            DefaultMappings defaultMappings = await _defaultMappingClient.GetByDeviceHandle(Device.Handle);

            bool macroModuleExists = MacroModuleExists();
            foreach (var profile in this.Profiles)
            {
                string profileId = profile.Profile.ProfileId.ToString();
                profileId = profileId.Trim(new char[] { '{', '}' });

                Keymappings deviceKeymappings = LoadKeymappings(System.IO.Path.Combine(this.tempPath, "Features", profileId));
                if (deviceKeymappings != null)
                {
                    foreach (Keymapping keymapping in deviceKeymappings.KeymapList)
                    {
                        // Here break leaves only the inner loop, so later keymaps of a flagged
                        // profile are still scanned; the flag is only ever set to true, so the
                        // result does not change.
                        foreach (Mapping mapping in keymapping.MappingList)
                        {
                            if ((mapping.MappingGroup == MappingGroup.Launch))
                            {
                                profile.HasInvalidMappings = true;
                                break;
                            }

                            if ((mapping.MappingGroup == MappingGroup.Macro) && !macroModuleExists)
                            {
                                profile.HasInvalidMappings = true;
                                break;
                            }

                            if ((mapping.MappingGroup == MappingGroup.Profile))
                            {
                                if (profiles == null)
                                {
                                    profiles = _profileClient.GetProfilesByDeviceHandle(
                                        Device.Handle);
                                }

                                if (
                                    profiles.Where(x => x.ProfileId == mapping.ProfileGroup.ProfileId)
                                        .Count() == 0)
                                {
                                    profile.HasInvalidMappings = true;
                                    break;
                                }
                            }

                            if (
                                defaultMappings.MappingList.FirstOrDefault(x => (x.IsSameKey(mapping)))
                                == null)
                            {
                                switch (mapping.InputType)
                                {
                                    case InputType.DKMInput:
                                        mapping.DKMInput.ToString();
                                        break;

                                    case InputType.MouseInput:
                                        mapping.MouseInput.ToString();
                                        break;

                                    case InputType.KeyInput:
                                        mapping.KeyInput.ToString();
                                        break;

                                    case InputType.ControllerInput:
                                        mapping.ControllerInput.ToString();
                                        break;
                                }

                                profile.HasInvalidMappings = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Get all macros in the profile
        /// </summary>
        /// <param name="customProfile"></param>
        /// <param name="tempPath"></param>
        /// <param name="macros"></param>
        public void GetProfileMacrosFromFile(CustomProfile customProfile,
            string tempPath,
            List<Macro> macros)
        {
            // Picks the mapping file format by the archive device's capabilities; the caller must
            // have set _deviceInstance first.
            if (!_deviceInstance.HasKeymappings)
            {
                string profileId = customProfile.Profile.ProfileId.ToString();
                profileId = profileId.Trim(new char[] { '{', '}' });
                // A profile without a mapping file in its Features folder gets no macros.
                Mappings mappings =
                    this.LoadMappings(System.IO.Path.Combine(tempPath, "Features", profileId));
                if (mappings != null)
                {

                    // Only Macro-group mappings whose MacroGroup.Id matches a Guid in the loaded
                    // macro list are used; macros referenced but absent from the Macros folder are
                    // skipped.
                    foreach (Mapping mapping in mappings.MappingList)
                    {
                        //Process only Macros
                        if ((mapping.MappingGroup == MappingGroup.Macro)
                            && (macros.FirstOrDefault(x => (x.Guid == mapping.MacroGroup.Id)) != null))
                        {
                            //Find Macro in the deserialized list and add
                            CustomMacro cMacro = new CustomMacro()
                            {
                                Macro =
                                    macros.FirstOrDefault(
                                        x => (x.Guid == mapping.MacroGroup.Id))
                            };
                            // Each Guid is added once per profile. For example, mappings pointing
                            // at macro A, macro A and macro B give the list [A, B].
                            if (customProfile.CustomMacrosList.Where(x => (x.Macro.Guid == cMacro.Macro.Guid))
                                    .Count() == 0)
                            {
                                customProfile.CustomMacrosList.Add(cMacro);
                            }
                        }
                    }
                }
            }
            else
            {
                string profileId = customProfile.Profile.ProfileId.ToString();
                profileId = profileId.Trim(new char[] { '{', '}' });
                // Keymapping variant: macros are gathered from every keymap's mapping list under
                // the same matching and de-duplication rules.
                Keymappings deviceKeymappings = this.LoadKeymappings(System.IO.Path.Combine(tempPath, "Features", profileId));
                if (deviceKeymappings != null)
                {
                    foreach (Keymapping keymapping in deviceKeymappings.KeymapList)
                    {
                        foreach (Mapping mapping in keymapping.MappingList)
                        {
                            //Process only Macros
                            if ((mapping.MappingGroup == MappingGroup.Macro)
                                && (macros.FirstOrDefault(x => (x.Guid == mapping.MacroGroup.Id)) != null))
                            {
                                //Find Macro in the deserialized list and add
                                CustomMacro cMacro = new CustomMacro()
                                {
                                    Macro =
                                        macros.FirstOrDefault(
                                            x => (x.Guid == mapping.MacroGroup.Id))
                                };
                                if (
                                    customProfile.CustomMacrosList.Where(x => (x.Macro.Guid == cMacro.Macro.Guid))
                                        .Count() == 0)
                                {
                                    customProfile.CustomMacrosList.Add(cMacro);
                                }
                            }
                        }
                    }


                }
            }
        }

        /// <summary>
        ///     Event handler when the profile checkbox is clicked
        ///     Select all macros in the profile
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProfileCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // The sender is the profile checkbox; its DataContext is the CustomProfile of that
            // row.
            CheckBox cbox = sender as CheckBox;

            // Checking any single profile is enough to allow an import.
            if (cbox.IsChecked.Value)
            {
                //If one profile is selected import button should be enabled
                this.btnImport.IsEnabled = true;

                if (this.localGrid.Visibility == Visibility.Visible)
                {
                    //Select all the macros in the profile
                    (cbox.DataContext as CustomProfile).CustomMacrosList.ToList().ForEach(x => { x.IsSelected = true; });
                    // A macro is imported once for all profiles, so checking this profile also
                    // reselects the same Guid in every other selected profile and keeps the macro
                    // checkboxes consistent across rows.
                    var selectedProfiles = this.Profiles.Where(x => x.IsSelected);
                    foreach (var macro in (cbox.DataContext as CustomProfile).CustomMacrosList)
                    {
                        foreach (var profile in selectedProfiles)
                        {
                            if (profile.CustomMacrosList.Where(x => x.Macro.Guid == macro.Macro.Guid).FirstOrDefault() != null)
                            {
                                profile.CustomMacrosList.Where(x => x.Macro.Guid == macro.Macro.Guid).FirstOrDefault().IsSelected = true;
                            }
                        }
                    }

                    // Shows the warning when the newly checked profile has unsupported mappings;
                    // when it is clean, the current warning state is left as it is.
                    if ((cbox.DataContext as CustomProfile).HasInvalidMappings)
                    {
                        this.Dispatcher.Invoke(
                            () =>
                            {
                                this.localImportingInfoMsg.Visibility = Visibility.Visible;
                            });
                    }
                }
                else if (this.cloudGrid.Visibility == Visibility.Visible)
                {
                    // Cloud profiles carry no macros, so only the warning needs updating.
                    if ((cbox.DataContext as CustomProfile).HasInvalidMappings)
                    {
                        this.Dispatcher.Invoke(
                            () =>
                            {
                                this.cloudImportingInfoMsg.Visibility = Visibility.Visible;
                            });
                    }
                }
            }
            else
            {
                //If one profile is still selected import button should be enabled
                //If no profiles are selected import button should be disabled

                if (this.localGrid.Visibility == Visibility.Visible)
                {
                    // After unchecking, the warning is recomputed over the remaining selection,
                    // and import is disabled once nothing is selected.
                    this.ShowHideLocalImportingInfoMsg();

                    if ((this.Profiles.Where(x => x.IsSelected ? true : false).Count() == 0))
                    {
                        this.btnImport.IsEnabled = false;
                    }
                }
                else if (this.cloudGrid.Visibility == Visibility.Visible)
                {
                    // Cloud counterpart of the local recomputation, using CompatibleCloudProfiles.
                    this.ShowHideCloudImportingInfoMsg();

                    if ((this.CompatibleCloudProfiles.Where(x => x.IsSelected ? true : false).Count() == 0))
                    {
                        this.btnImport.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        ///     Event handler when the macro checkbox is clicked
        ///     Loop through the profiles and check that same macro to be imported
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MacroCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // The macro checkbox's Tag holds the macro's Guid; the cast requires that binding.
            CheckBox checkBox = sender as CheckBox;
            var selectedProfiles = this.Profiles.Where(x => x.IsSelected);
            // The new state is copied to the same Guid in every selected profile, so a macro ends
            // up either checked or unchecked everywhere.
            if (checkBox.IsChecked.Value)
            {
                foreach (var profile in selectedProfiles)
                {
                    if (profile.CustomMacrosList.Where(x => x.Macro.Guid == (Guid)checkBox.Tag).FirstOrDefault() != null)
                    {
                        profile.CustomMacrosList.Where(x => x.Macro.Guid == (Guid)checkBox.Tag).FirstOrDefault().IsSelected = true;
                    }
                }
            }
            else
            {
                foreach (var profile in selectedProfiles)
                {
                    if (profile.CustomMacrosList.Where(x => x.Macro.Guid == (Guid)checkBox.Tag).FirstOrDefault() != null)
                    {
                        profile.CustomMacrosList.Where(x => x.Macro.Guid == (Guid)checkBox.Tag).FirstOrDefault().IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        ///     Event handler when Select All Profiles text is clicked
        ///     Select all profiles and its macros in the profile list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectAllProfiles_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // In local mode every profile and every macro becomes selected; in cloud mode only
            // profiles, since those have no macros.
            if (this.localGrid.Visibility == Visibility.Visible)
            {
                this.Profiles.ToList().ForEach(x => { x.IsSelected = true; });
                foreach (CustomProfile profile in this.Profiles)
                {
                    profile.CustomMacrosList.ToList().ForEach(x => { x.IsSelected = true; });
                }

                this.ShowHideLocalImportingInfoMsg();
            }
            else if (this.cloudGrid.Visibility == Visibility.Visible)
            {
                this.CompatibleCloudProfiles.ToList().ForEach(x => { x.IsSelected = true; });

                this.ShowHideCloudImportingInfoMsg();
            }


            //Enable the import button
            this.btnImport.IsEnabled = true;
        }

        /// <summary>
        ///     Event handler when the import button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportBtn_Click(object sender, RoutedEventArgs e)
        {
            // The busy indicator stays visible until the window closes or a failure hides it.
            this.importingBusyAnimation.Visibility = Visibility.Visible;
            // The grids' visibility is read here: the worker may not touch UI elements.
            bool localImport = this.localGrid.Visibility == Visibility.Visible;
            bool cloudImport = this.cloudGrid.Visibility == Visibility.Visible;
            Task.Factory.StartNew(
                () =>
                {
                    try
                    {
                        if (localImport)
                        {
                            // Collects the target device, archive path, selected profile ids and
                            // the selected macro Guids of selected profiles into ImportItems.
                            this.ImportItems.Device = this.Device;
                            this.ImportItems.FilePath = this.filePath;
                            var profilesToImport = this.Profiles.Where(x => (x.IsSelected ? true : false));
                            this.ImportItems.ProfileIds.AddRange(
                                profilesToImport.Select(x => x.Profile.ProfileId));

                            foreach (CustomProfile profile in profilesToImport)
                            {
                                if (profile.CustomMacrosList.Where(x => (x.IsSelected ? true : false)).Count()
                                    != 0)
                                {
                                    this.ImportItems.MacroIds.AddRange(
                                        profile.CustomMacrosList.Where(x => (x.IsSelected ? true : false))
                                            .Select(x => x.Macro.Guid));
                                }
                            }

                            // A macro picked under several profiles appears once per profile in
                            // MacroIds; Distinct reduces, for example, [A, B, A] to [A, B].
                            var distinctMacroIds = this.ImportItems.MacroIds.Distinct();
                            this.ImportItems.MacroIds = distinctMacroIds.ToList();

                            this._importExportClient.S3ImportFromFile(this.ImportItems);
                        }
                        else if (cloudImport)
                        {
                            // Cloud import sends only profile ids; CloudImportItems already holds
                            // the target and the chosen cloud device.
                            var profilesToImport = this.CompatibleCloudProfiles.Where(x => (x.IsSelected ? true : false));
                            this.CloudImportItems.ProfileIds.AddRange(
                                profilesToImport.Select(x => x.Profile.ProfileId));

                            // Without a chosen cloud device no cloud import is requested, yet the
                            // code below still registers the device and closes the window.
                            if (CloudImportItems.Device != null && CloudImportItems.CloudDevice != null)
                            {
                                this._importExportClient.S3ImportFromCloud(this.CloudImportItems);
                            }
                        }

                        // The device is registered again after importing, before the window
                        // closes.
                        BrisaRiaClientUI.Instance().RegisterDevice(Device);

                        this.IsProfilesImported = true;
                        // Reuses the cancel path to delete the extraction folder, close the window
                        // and collapse the owner's overlay; IsProfilesImported is set first, so
                        // the owner can read it after closing.
                        this.CancelButton_Click(null, null);
                    }
                    catch (Exception exc)
                    {
                        RzLogger.WriteLogs(
                            "Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine
                            + "Stack Trace: " + Environment.NewLine + exc.ToString());
                        // On failure, the busy indicator is hidden and the exception message is
                        // shown over this window, which stays open.
                        this.Dispatcher.Invoke(
                            () =>
                            {
                                this.importingBusyAnimation.Visibility = Visibility.Collapsed;
                                MessageBox.Show(this, exc.Message);
                            });
                    }
                });
        }

        /// <summary>
        /// The macro module counts as installed whenever this registry key exists under HKLM's
        /// 32-bit view; its values are not read.
        /// </summary>
        public bool MacroModuleExists()
        {
            //Check Macro Module
            RegistryKey key = Registry.LocalMachine
                .OpenSubKey(@"SOFTWARE\WOW6432Node\Ixtelin\Welbevia\IxtelinMacro\");
            // OpenSubKey returns null for a missing key, so null means the module is not
            // installed.
            if (key != null)
            {
                //Macro Module exists
                return true;
            }

            return false;
        }

        #region FileOperations
        private Mappings LoadMappings(string path)
        {
            // The file name is Mappings._id with any braces trimmed plus ".xml", looked up in the
            // given Features folder; a missing file returns null instead of throwing.
            System.Xml.Serialization.XmlSerializer serializer =
                new System.Xml.Serialization.XmlSerializer(typeof(Mappings));
            Mappings mappings = null;
            //Load mappings
            string mappingsFile = Mappings._id.ToString();
            mappingsFile = mappingsFile.Trim(new char[] { '{', '}' });
            mappingsFile = mappingsFile + ".xml";
            if (System.IO.File.Exists(System.IO.Path.Combine(path, mappingsFile)))
            {
                using (
                    System.Xml.XmlReader reader =
                    System.Xml.XmlReader.Create(System.IO.Path.Combine(path, mappingsFile)))
                {
                    mappings = (Mappings)serializer.Deserialize(reader);
                }
            }

            return mappings;
        }

        /// <summary>
        /// Same lookup as LoadMappings, using Keymappings._id for the file name; a missing file
        /// returns null.
        /// </summary>
        private Keymappings LoadKeymappings(string path)
        {
            System.Xml.Serialization.XmlSerializer serializer =
                new System.Xml.Serialization.XmlSerializer(typeof(Keymappings));
            Keymappings keymappings = null;
            //Load mappings
            string keyMappingsFile = Keymappings._id.ToString();
            keyMappingsFile = keyMappingsFile.Trim(new char[] { '{', '}' });
            keyMappingsFile = keyMappingsFile + ".xml";
            if (System.IO.File.Exists(System.IO.Path.Combine(path, keyMappingsFile)))
            {
                using (
                    System.Xml.XmlReader reader =
                    System.Xml.XmlReader.Create(System.IO.Path.Combine(path, keyMappingsFile)))
                {
                    keymappings = (Keymappings)serializer.Deserialize(reader);
                }
            }

            return keymappings;
        }

        /// <summary>
        ///     Read the device.
        /// </summary>
        /// <param name="path"></param>
        private Device LoadDeviceInfo(string path)
        {
            // DeviceInfo.xml must be at the extraction root; if it is missing, XmlReader.Create
            // throws and LoadProfilesAndMacros logs the error and returns false.
            System.Xml.Serialization.XmlSerializer serializer =
                new System.Xml.Serialization.XmlSerializer(typeof(Device));

            Device device;
            using (
                System.Xml.XmlReader reader =
                System.Xml.XmlReader.Create(System.IO.Path.Combine(path, "DeviceInfo.xml")))
            {
                device = (Device)serializer.Deserialize(reader);
            }

            return device;
        }

        /// <summary>
        ///     Reads all profiles in the s3 data file
        /// </summary>
        /// <param name="path"></param>
        private List<Profile> LoadProfiles(string path)
        {
            List<Profile> resultProfiles = new List<Profile>();
            // Every file in the Profiles folder is deserialized as a Profile; one malformed file
            // throws and aborts the whole load, and a missing folder makes GetFiles throw.
            foreach (string fl in Directory.GetFiles(Path.Combine(path, "Profiles")))
            {
                Profile profile = this.LoadProfile(fl);
                if (profile != null)
                {
                    resultProfiles.Add(profile);
                }
            }

            return resultProfiles;
        }

        /// <summary>
        ///     Loads the profile
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private Profile LoadProfile(string path)
        {
            // Reads a single profile XML; errors propagate to LoadProfilesAndMacros.
            System.Xml.Serialization.XmlSerializer serializer =
                new System.Xml.Serialization.XmlSerializer(typeof(Profile));
            Profile result;
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(path))
            {
                result = (Profile)serializer.Deserialize(reader);
            }

            return result;
        }

        /// <summary>
        ///     Loads all macros in the s3 data file
        /// </summary>
        /// <param name="path"></param>
        private List<Macro> LoadMacros(string path)
        {
            // Same pattern as LoadProfiles over the Macros folder; every file must be a serialized
            // Macro.
            List<Macro> lstMacros = new List<Macro>();
            foreach (string fl in Directory.GetFiles(Path.Combine(path, "Macros")))
            {
                Macro macro = this.LoadMacro(fl);
                if (macro != null)
                {
                    lstMacros.Add(macro);
                }
            }

            return lstMacros;
        }

        /// <summary>
        ///     Loads the macro
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private Macro LoadMacro(string path)
        {
            System.Xml.Serialization.XmlSerializer serializer =
                new System.Xml.Serialization.XmlSerializer(typeof(Contract.MacroLib.Macro));
            Macro macro;
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(path))
            {
                macro = (Macro)serializer.Deserialize(reader);
            }

            return macro;
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Returns true when the path already exists. Otherwise it creates the path and returns
        /// false only when the parent directory is missing afterwards.
        /// </summary>
        private bool CreateDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Callers must check that the path exists, because GetDirectories runs outside the try
        /// block and throws on a missing path.
        /// </summary>
        public void DeleteDirectory(string path)
        {
            // Subfolders are removed depth-first before the folder itself.
            foreach (string subDirectory in Directory.GetDirectories(path))
            {
                this.DeleteDirectory(subDirectory);
            }

            // Deletion failures, such as a file still held open, are logged and swallowed so that
            // closing or browsing continues.
            try
            {
                Directory.Delete(path, true);
            }
            catch (Exception exc)
            {
                RzLogger.WriteLogs(
                    "Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine
                    + "Stack Trace: " + Environment.NewLine + exc.ToString());
            }
        }

        #endregion

        /// <summary>
        /// Handler for the local and cloud mode radio buttons: it swaps the grids and recomputes
        /// whether import is allowed.
        /// </summary>
        private void ImportProfileModeChanged(object sender, RoutedEventArgs e)
        {
            // The handler can fire while InitializeComponent is still building the tree, before
            // the named grids are assigned, so it does nothing until both exist.
            if (this.localGrid != null && this.cloudGrid != null)
            {
                if (localRBtn.IsChecked.Value)
                {
                    this.localGrid.Visibility = Visibility.Visible;
                    this.cloudGrid.Visibility = Visibility.Collapsed;

                    // Import is allowed in local mode only when an archive's profiles are showing
                    // and at least one of them is selected.
                    if (this.localProfilesGrid.Visibility == Visibility.Visible)
                    {
                        //If one profile is still selected import button should be enabled
                        //If no profiles are selected import button should be disabled
                        if ((this.Profiles.Where(x => x.IsSelected ? true : false).Count() != 0))
                        {
                            this.btnImport.IsEnabled = true;
                        }
                        else
                        {
                            this.btnImport.IsEnabled = false;
                        }
                    }
                    else
                    {
                        this.btnImport.IsEnabled = false;
                    }
                }
                else
                {
                    this.localGrid.Visibility = Visibility.Collapsed;
                    this.cloudGrid.Visibility = Visibility.Visible;

                    // Import stays disabled on entering cloud mode until a device's profiles have
                    // loaded.
                    this.btnImport.IsEnabled = false;

                    if (!this.compatibleDevicesLoaded)
                    {
                        this.cloudProfilesScrollViewer.Visibility = Visibility.Collapsed;
                        this.cloudBusyAnimation.Visibility = Visibility.Visible;
                        // CloudImportItems is created here, on the first cloud load, and carries
                        // the target device to GetS3Devices.
                        this.CloudImportItems = new S3CloudImportItems();
                        this.CloudImportItems.Device = this.Device;
                        Task.Factory.StartNew(
                            () =>
                            {
                                try
                                {
                                    var devices = this._importExportClient.GetS3Devices(this.CloudImportItems.Device);
                                    if (devices != null)
                                    {
                                        foreach (var device in devices)
                                        {
                                            // Devices sharing the target's product and edition
                                            // pair are excluded. For example, with the target at
                                            // product 5 edition 0, a cloud device (5, 0) is
                                            // dropped and (5, 1) is listed.
                                            if (device.Product_ID != this.Device.Product_ID
                                                || device.Edition_ID != this.Device.Edition_ID)
                                            {
                                                this.Dispatcher.Invoke(
                                                    () =>
                                                    {
                                                        this.CloudDevices.Add(device);
                                                    });
                                            }
                                        }
                                    }

                                    // When devices were found, the busy indicator stays up;
                                    // cmbDevices_SelectionChanged hides it after a device's
                                    // profiles load.
                                    if (this.CloudDevices.Count == 0)
                                    {
                                        this.Dispatcher.Invoke(
                                            () =>
                                            {
                                                this.cloudBusyAnimation.Visibility = Visibility.Collapsed;
                                                this.cloudProfilesScrollViewer.Visibility = Visibility.Collapsed;

                                                if (this.cloudGrid.Visibility == Visibility.Visible)
                                                {
                                                    this.btnImport.IsEnabled = false;
                                                }
                                            });
                                    }
                                }
                                catch (Exception exc)
                                {
                                    RzLogger.WriteLogs(
                                        "Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine
                                        + "Stack Trace: " + Environment.NewLine + exc.ToString());
                                    this.Dispatcher.Invoke(
                                        () =>
                                        {
                                            // Failure empties the device list and clears the
                                            // loaded flag, so the next switch to cloud mode tries
                                            // again.
                                            this.CloudDevices.Clear();
                                            this.compatibleDevicesLoaded = false;
                                            this.cloudBusyAnimation.Visibility = Visibility.Collapsed;
                                            this.cloudProfilesScrollViewer.Visibility = Visibility.Collapsed;
                                        });
                                }
                            });
                        // Set right after the task starts, not when it finishes, so quick toggling
                        // between modes does not start a second load.
                        this.compatibleDevicesLoaded = true;
                    }
                    else
                    {
                        // On later entries, import is re-enabled only when the profile list is
                        // showing and has a selection.
                        if (this.cloudProfilesScrollViewer.Visibility == Visibility.Collapsed)
                        {
                            this.btnImport.IsEnabled = false;
                        }
                        else
                        {
                            if ((this.CompatibleCloudProfiles.Where(x => (x.IsSelected ? true : false)).Count() != 0))
                            {
                                this.btnImport.IsEnabled = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requires CloudImportItems to exist, which holds only after cloud mode has been entered
        /// once.
        /// </summary>
        private void cmbDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            // A selection that is not a Device, or a cleared selection, sets CloudDevice to null
            // and skips the reload.
            CloudImportItems.CloudDevice = comboBox.SelectedItem as Device;

            if (CloudImportItems.CloudDevice != null)
            {
                // The cloud device's capabilities now decide which verification format applies,
                // and _deviceInstance no longer describes the archive's device.
                _deviceInstance = DeviceHelper.GetDeviceInstance(CloudImportItems.CloudDevice);

                this.btnImport.IsEnabled = false;
                this.cloudImportingInfoMsg.Visibility = Visibility.Hidden;

                this.cloudProfilesScrollViewer.Visibility = Visibility.Collapsed;
                this.cloudBusyAnimation.Visibility = Visibility.Visible;

                Task.Factory.StartNew(
                    () =>
                    {
                        try
                        {
                            // Cloud profiles are looked up by the chosen device's product id only.
                            var profiles = this._importExportClient.GetS3Profiles(CloudImportItems.CloudDevice.Product_ID);
                            this.Dispatcher.Invoke(
                                () =>
                                {
                                    this.CompatibleCloudProfiles.Clear();
                                });
                            foreach (var profile in profiles)
                            {
                                // As with local profiles, each cloud profile starts selected.
                                CustomProfile cProfile = new CustomProfile() { Profile = profile, IsSelected = true };
                                this.Dispatcher.Invoke(
                                    () =>
                                    {
                                        this.CompatibleCloudProfiles.Add(cProfile);
                                    });
                            }
                            // Wait blocks only this worker; the bound list is already filled, so
                            // the verification can walk it.
                            if (!_deviceInstance.HasKeymappings)
                            {
                                VerifyMappingsForCloudProfiles().Wait();
                            }
                            else
                            {
                                VerifyKeymappingsForCloudProfiles().Wait();
                            }
                            this.Dispatcher.Invoke(
                                () =>
                                {
                                    this.cloudBusyAnimation.Visibility = Visibility.Collapsed;
                                    this.cloudProfilesScrollViewer.Visibility = Visibility.Visible;
                                    if (this.cloudGrid.Visibility == Visibility.Visible)
                                    {
                                        // Import is enabled only if cloud mode is still showing
                                        // once loading finishes.
                                        this.btnImport.IsEnabled = true;
                                    }
                                });
                            // Runs after verification so the warning uses the fresh flags; it
                            // dispatches to the UI thread itself.
                            ShowHideCloudImportingInfoMsg();
                        }
                        catch (Exception exc)
                        {
                            RzLogger.WriteLogs(
                                "Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine
                                + "Stack Trace: " + Environment.NewLine + exc.ToString());
                            this.Dispatcher.Invoke(
                                () =>
                                {
                                    this.cloudBusyAnimation.Visibility = Visibility.Collapsed;
                                    this.cloudProfilesScrollViewer.Visibility = Visibility.Collapsed;

                                    if (this.cloudGrid.Visibility == Visibility.Visible)
                                    {
                                        this.btnImport.IsEnabled = false;
                                    }
                                });
                        }
                    });
            }
        }

        /// <summary>
        /// Cloud profiles get only the default-key check, with no Launch, macro-module or
        /// profile-switch rules. Nothing is flagged when either the cloud mappings or the defaults
        /// come back null.
        /// </summary>
        private async Task VerifyMappingsForCloudProfiles()
        {
            var mappingsList = _importExportClient.GetS3Mappings(CloudImportItems.CloudDevice.Product_ID);
            if (mappingsList != null)
            {
                DefaultMappings defaultMappings = await _defaultMappingClient.GetByDeviceHandle(Device.Handle);

                if (defaultMappings != null)
                {
                    foreach (var profile in this.CompatibleCloudProfiles)
                    {
                        // Each profile's mappings are found by matching ProfileId in the list
                        // fetched once for the device's product id.
                        Mappings mappings = mappingsList.FirstOrDefault(
                            x =>
                                x.Profile.ProfileId.Equals(
                                    profile.Profile.ProfileId));
                        if (mappings != null)
                        {
                            foreach (Mapping mapping in mappings.MappingList)
                            {
                                // The first mapping whose key is absent from the target's defaults
                                // flags the profile and ends that profile's scan.
                                if (
                                    defaultMappings.MappingList.FirstOrDefault(
                                        x => (x.IsSameKey(mapping))) == null)
                                {
                                    switch (mapping.InputType)
                                    {
                                        case InputType.DKMInput:
                                            mapping.DKMInput.ToString();
                                            break;

                                        case InputType.MouseInput:
                                            mapping.MouseInput.ToString();
                                            break;

                                        case InputType.KeyInput:
                                            mapping.KeyInput.ToString();
                                            break;

                                        case InputType.ControllerInput:
                                            mapping.ControllerInput.ToString();
                                            break;
                                    }

                                    profile.HasInvalidMappings = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keymapping variant of the cloud check, with the same default-key rule applied to every
        /// keymap's mappings.
        /// </summary>
        private async Task VerifyKeymappingsForCloudProfiles()
        {
            var keymappingsList = _importExportClient.GetS3Keymappings(CloudImportItems.CloudDevice.Product_ID);
            if (keymappingsList != null)
            {
                DefaultMappings defaultMappings = await _defaultMappingClient.GetByDeviceHandle(Device.Handle);

                if (defaultMappings != null)
                {
                    foreach (var profile in this.CompatibleCloudProfiles)
                    {
                        Keymappings deviceKeymappings = keymappingsList.FirstOrDefault(
                            x =>
                                x.Profile.ProfileId.Equals(profile.Profile.ProfileId));
                        if (deviceKeymappings != null)
                        {
                            foreach (Keymapping keymapping in deviceKeymappings.KeymapList)
                            {
                                // Break leaves only this keymap's loop, so later keymaps of a
                                // flagged profile are still scanned without changing the outcome.
                                foreach (Mapping mapping in keymapping.MappingList)
                                {
                                    if (defaultMappings.MappingList.FirstOrDefault(x => (x.IsSameKey(mapping)))
                                        == null)
                                    {
                                        switch (mapping.InputType)
                                        {
                                            case InputType.DKMInput:
                                                mapping.DKMInput.ToString();
                                                break;

                                            case InputType.MouseInput:
                                                mapping.MouseInput.ToString();
                                                break;

                                            case InputType.KeyInput:
                                                mapping.KeyInput.ToString();
                                                break;

                                            case InputType.ControllerInput:
                                                mapping.ControllerInput.ToString();
                                                break;
                                        }

                                        profile.HasInvalidMappings = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //Verify the cloud profiles if it has specific mappings/keymappings that the device does not support
        private void ShowHideCloudImportingInfoMsg()
        {
            // The message is shown when at least one selected cloud profile is flagged; deselected
            // flagged profiles do not count.
            if (this.CompatibleCloudProfiles.Where(x => (x.IsSelected)).Where(x => (x.HasInvalidMappings)).ToList().Count == 0)
            {
                this.Dispatcher.Invoke(
                    () =>
                    {
                        this.cloudImportingInfoMsg.Visibility = Visibility.Hidden;
                    });
            }
            else
            {
                this.Dispatcher.Invoke(
                    () =>
                    {
                        this.cloudImportingInfoMsg.Visibility = Visibility.Visible;
                    });
            }
        }

        /// <summary>
        /// Scrolls by the raw wheel delta in pixels; for example, a delta of 120 at offset 300
        /// moves to 180. Marking the event handled stops child controls from consuming the wheel
        /// first.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ((sender as ScrollViewer)).ScrollToVerticalOffset(((sender as ScrollViewer)).VerticalOffset - e.Delta);
            e.Handled = true;
        }
        #endregion
    }
}
