/*
 * Lets the user pick which of a device's profiles, and which macros bound to them, go into an
 * export file. On load, a background task fetches macro names and ids, then the device's profiles
 * sorted by name, preselects ActiveProfile and loads its macros. Other profiles load their macros
 * only the first time their checkbox is ticked. GetProfileMacros reads plain mappings or
 * keymappings, depending on the device instance, and keeps only macro bindings whose id appears in
 * Macros. Export gathers the selected profile ids and de-duplicated macro ids into ExportItems and
 * passes them to the export client.
 */
using Contract.Common;
using Contract.ImportExport;
using Contract.MacroLib;
using Contract.KeymappingsLib;
using Contract.MappingsLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtelin.Welbevia.ExportWindow
{
    public partial class MainWindow : Window
    {
        private readonly ProfileControllerClient _profileClient;
        private readonly MacroClient _macroClient;
        private readonly MappingClient _mappingClient;
        private readonly KeymappingClient _keymappingClient;

        private readonly S3ImportExportClient _importExportClient;

        /// <summary>
        /// Resolved from Device when the window loads; its HasKeymappings flag decides whether
        /// GetProfileMacros reads mappings or keymappings, so it must be set before any macro
        /// lookup runs.
        /// </summary>
        private DeviceInstance _deviceInstance;

        #region Properties
        /// <summary>
        /// Must be assigned before the window is shown, because MainWindow_Loaded reads it; with no
        /// device, no profiles are fetched.
        /// </summary>
        public Device Device { get; set; } = null;
        /// <summary>
        /// The profile to tick and expand automatically once loading finishes; it is matched by
        /// ProfileId, not by reference.
        /// </summary>
        public Profile ActiveProfile { get; set; }
        /// <summary>
        /// This list contains all the profiles of the device, together with their selection state and the macros bound to them.
        /// </summary>
        public ObservableCollection<CustomProfile> Profiles { get; set; } = new ObservableCollection<CustomProfile>();
        /// <summary>
        /// This list contains the names and ids of all the macros
        /// </summary>
        private List<Macro> Macros { get; set; } = new List<Macro>();
        #endregion
        /// <summary>
        /// Accumulates the device, target path, profile ids and macro ids for one export;
        /// ExportButton_Click fills it just before handing it to the export client.
        /// </summary>
        public S3ImportExportItems ExportItems { get; set; } = new S3ImportExportItems();
        #region Constructors
        public MainWindow()
        {
            InitializeComponent();

            _mappingClient = new MappingClient();
            _keymappingClient = new KeymappingClient();
            _profileClient = new ProfileControllerClient();
            _macroClient = new MacroClient();
            _importExportClient = new S3ImportExportClient();

            // Bindings in the XAML resolve against this window, so Profiles and the other public
            // properties are reachable from the markup.
            DataContext = this;

            Loaded += MainWindow_Loaded;
            Closing += MainWindow_Closing;
        }

        private void MainWindow_Closing(object sender, EventArgs e)
        {
            // Returns focus to the window that opened this one, so the user is not left on an
            // unfocused application after closing.
            if (Owner != null)
            {
                Owner.Activate();
                Owner.Focus();
            }
        }
        #endregion

        #region Load Class Methods
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _deviceInstance = DeviceHelper.GetDeviceInstance(Device);

            // The profile grid stays hidden and Export stays disabled until the background load
            // finishes and reveals them through the dispatcher.
            exporProfilesGrid.Visibility = Visibility.Hidden;
            exportBusyAnimation.Visibility = Visibility.Visible;

            btnExport.IsEnabled = false;

            // get all the profile and macro names
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Loaded before any profile is read, because GetProfileMacros filters mappings
                    // against this list.
                    Macros = _macroClient?.GetAllNameAndIdOnly();

                    if (Device != null)
                    {
                        // Profiles are sorted by name before being added, so the list box shows
                        // them alphabetically.
                        foreach (var p in _profileClient?.GetProfilesByDeviceHandle(Device.Handle).OrderBy(x => x.Name).ToList())
                        {
                            var cProfile = new CustomProfile
                            {
                                Profile = p
                            };

                            // Profiles is bound to the UI, so each add is marshalled onto the
                            // dispatcher thread rather than done from this task.
                            Dispatcher.Invoke(() =>
                            {
                                Profiles.Add(cProfile);
                            });
                        }

                        // the code below will reselect the profile after initializing it
                        if (ActiveProfile != null)
                        {
                            var selectedProfile = Profiles.Where(x => x.Profile.ProfileId == ActiveProfile.ProfileId).FirstOrDefault();

                            if (selectedProfile != null)
                            {
                                selectedProfile.IsSelected = true;
                                // Runs synchronously on this background task, so the preselected
                                // profile's macros are in place before the busy animation is
                                // removed below.
                                GetProfileMacros(selectedProfile);

                                // the list box can only be accessed from the UI thread
                                Dispatcher.Invoke(() =>
                                {
                                    profilesListBox.ScrollIntoView(selectedProfile);
                                });
                            }
                        }

                        Dispatcher.Invoke(() =>
                        {
                            exportBusyAnimation.Visibility = Visibility.Hidden;
                            exporProfilesGrid.Visibility = Visibility.Visible;

                            btnExport.IsEnabled = true;
                        });
                    }
                }
                catch (Exception ce)
                {
                    // Any failure while loading is only logged, with the current device name and
                    // the innermost exception when there is one.
                    RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + (ce.InnerException ?? ce).ToString());
                }
            });
        }

        /// <summary>
        /// Called from background tasks, so every change to the bound macro collection goes through
        /// Dispatcher.Invoke. A mapping counts only when it is a macro binding whose macro id
        /// exists in Macros. Each macro is added once per profile, even when several keys bind it.
        /// IsMacrosLoaded is set at the end whether or not the client call succeeded.
        /// </summary>
        public void GetProfileMacros(CustomProfile customProfile)
        {
            // get the list of mappings
            if (!_deviceInstance.HasKeymappings)
            {
                var mpg = new Mappings
                {
                    Profile = customProfile.Profile
                };

                // The client fills mpg by reference; a false return skips the macro scan entirely.
                if (_mappingClient.Get(ref mpg))
                {
                    foreach (var mapping in mpg.MappingList)
                    {
                        // we only need the valid macro bind mappings
                        if (mapping.MappingGroup == MappingGroup.Macro && Macros.FirstOrDefault(x => x.Guid == mapping.MacroGroup.Id) != null)
                        {
                            var cMacro = new CustomMacro()
                            {
                                Macro = Macros.FirstOrDefault(x => x.Guid == mapping.MacroGroup.Id)
                            };

                            // so there aren't any duplicate macros
                            if (customProfile.CustomMacrosList.Where(x => x.Macro.Guid == cMacro.Macro.Guid).Count() == 0)
                            {
                                Dispatcher.Invoke(() =>
                                {
                                    customProfile.CustomMacrosList.Add(cMacro);
                                });
                            }
                        }
                    }

                    Dispatcher.Invoke(() =>
                    {
                        // The list is replaced by a new collection sorted by macro name, so B, A
                        // becomes A, B; the profile now holds a different collection instance.
                        customProfile.CustomMacrosList = new ObservableCollection<CustomMacro>(customProfile.CustomMacrosList.OrderBy(x => x.Macro.Name));
                    });
                }
            }
            // get the list of keymappings
            else
            {
                var keymappings = new Keymappings
                {
                    Profile = customProfile.Profile
                };

                // Keymapped devices keep several keymaps per profile; every mapping list inside
                // each keymap is scanned with the same filter and duplicate check as above.
                if (_keymappingClient.Get(ref keymappings))
                {
                    foreach (var keymapping in keymappings.KeymapList)
                    {
                        foreach (var mapping in keymapping.MappingList)
                        {
                            // we only need the valid macro bind mappings
                            if (mapping.MappingGroup == MappingGroup.Macro && Macros.FirstOrDefault(x => x.Guid == mapping.MacroGroup.Id) != null)
                            {
                                var cMacro = new CustomMacro()
                                {
                                    Macro = Macros.FirstOrDefault(x => x.Guid == mapping.MacroGroup.Id)
                                };

                                // so there aren't any duplicate macros
                                if (customProfile.CustomMacrosList.Where(x => x.Macro.Guid == cMacro.Macro.Guid).Count() == 0)
                                {
                                    Dispatcher.Invoke(() =>
                                    {
                                        customProfile.CustomMacrosList.Add(cMacro);
                                    });
                                }
                            }
                        }
                    }

                    Dispatcher.Invoke(() =>
                    {
                        customProfile.CustomMacrosList = new ObservableCollection<CustomMacro>(customProfile.CustomMacrosList.OrderBy(x => x.Macro.Name));
                    });
                }
            }

            // Marks the profile so a later tick of its checkbox reuses the list instead of
            // fetching it again.
            customProfile.IsMacrosLoaded = true;
        }
        #endregion

        #region Click Listeners
        /// <summary>
        /// Ticking a profile enables Export. On the first tick it loads the profile's macros on a
        /// background task, with IsFindingMacros set while that runs. When the macros are already
        /// loaded, all of them are selected. In both cases, each macro of this profile that also
        /// appears in another selected profile is marked selected there too. Unticking only
        /// disables Export once no profile remains selected.
        /// </summary>
        private void ProfileCheckbox_Click(object sender, RoutedEventArgs e)
        {
            var currentSelection = sender as CheckBox;
            if (currentSelection.IsChecked.Value)
            {
                btnExport.IsEnabled = true;

                // generate all the macro list only when clicked
                if (!(currentSelection.DataContext as CustomProfile).IsMacrosLoaded)
                {
                    var cProfile = currentSelection.DataContext as CustomProfile;
                    cProfile.IsFindingMacros = true;

                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            GetProfileMacros(cProfile);

                            // then check to see if there are any macros that are up for export from this newly selected profile
                            var selectedProfiles = Profiles.Where(x => x.IsSelected);

                            foreach (var macro in cProfile.CustomMacrosList)
                            {
                                // and if there are any of the duplicates, then check if they were previously selected for export
                                foreach (var profile in selectedProfiles)
                                {
                                    if (profile.CustomMacrosList.Where(x => x.Macro.Guid == macro.Macro.Guid).FirstOrDefault() != null)
                                    {
                                        // Keeps a shared macro's selection consistent: if profiles
                                        // P1 and P2 both bind macro A, ticking P2 marks A selected
                                        // in P1 as well.
                                        profile.CustomMacrosList.Where(x => x.Macro.Guid == macro.Macro.Guid).FirstOrDefault().IsSelected = true;
                                    }
                                }
                            }

                            cProfile.IsFindingMacros = false;
                        }
                        catch (Exception ce)
                        {
                            RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + (ce.InnerException ?? ce).ToString());
                        }
                    });
                }
                else
                {
                    (currentSelection.DataContext as CustomProfile).CustomMacrosList.ToList().ForEach(x => x.IsSelected = true);

                    // then check to see if there are any macros that are up for export from this newly selected profile
                    var selectedProfiles = Profiles.Where(x => x.IsSelected);

                    foreach (var macro in (currentSelection.DataContext as CustomProfile).CustomMacrosList)
                    {
                        // and if there are any of the duplicates, then check if they were previously selected for export
                        foreach (var profile in selectedProfiles)
                        {
                            if (profile.CustomMacrosList.Where(x => x.Macro.Guid == macro.Macro.Guid).FirstOrDefault() != null)
                            {
                                profile.CustomMacrosList.Where(x => x.Macro.Guid == macro.Macro.Guid).FirstOrDefault().IsSelected = true;
                            }
                        }
                    }
                }
            }
            // disable the export button if there are no profiles selected for export
            else if (Profiles.Where(x => x.IsSelected).Count() == 0)
            {
                btnExport.IsEnabled = false;
            }
        }

        /// <summary>
        /// Acts as a shared toggle: the checkbox Tag carries the macro's Guid, and the new checked
        /// state is copied onto that macro in every selected profile that binds it. Unselected
        /// profiles are left untouched.
        /// </summary>
        private void MacroCheckbox_Click(object sender, RoutedEventArgs e)
        {
            var currentSelection = sender as CheckBox;

            var selectedProfiles = Profiles.Where(x => x.IsSelected);

            // turn all the checkboxes for this macro to true, on all selected profiles, since this is a "global" checkbox
            if (currentSelection.IsChecked.Value)
            {
                foreach (var profile in selectedProfiles)
                {
                    if (profile.CustomMacrosList.Where(x => x.Macro.Guid == (Guid)currentSelection.Tag).FirstOrDefault() != null)
                    {
                        profile.CustomMacrosList.Where(x => x.Macro.Guid == (Guid)currentSelection.Tag).FirstOrDefault().IsSelected = true;
                    }
                }
            }
            // or disable all of them
            else
            {
                foreach (var profile in selectedProfiles)
                {
                    if (profile.CustomMacrosList.Where(x => x.Macro.Guid == (Guid)currentSelection.Tag).FirstOrDefault() != null)
                    {
                        profile.CustomMacrosList.Where(x => x.Macro.Guid == (Guid)currentSelection.Tag).FirstOrDefault().IsSelected = false;
                    }
                }
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The window is closed first; its Closing handler reactivates the owner before the
            // overlay is hidden below.
            Close();

            var currentAppWindow = Owner != null ? Window.GetWindow(Owner) : null;

            // hide the profiles overlay border after closing the window
            if (currentAppWindow != null)
            {
                // The overlay is looked up by name in the owner window; if that element is absent,
                // nothing is hidden.
                var overlayBorder = (Border)currentAppWindow.FindName("profilesOverlayBorder");

                if (overlayBorder != null)
                {
                    overlayBorder.Visibility = Visibility.Hidden;
                }
            }
        }
        #endregion

        #region Export
        /// <summary>
        /// Only runs past the dialog when the user confirms a file name; cancelling leaves
        /// ExportItems untouched and the window open.
        /// </summary>
        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            var sfd = new Microsoft.Win32.SaveFileDialog()
            {
                Filter = "WELBEVIA files|*.welbevia"
            };

            if (sfd.ShowDialog() == true)
            {
                ExportItems.Device = Device;
                ExportItems.FilePath = sfd.FileName;

                // get all the profile guids
                var selectedProfiles = Profiles.Where(x => x.IsSelected);
                // Only profiles whose checkbox is ticked contribute ids; macro selections left on
                // unticked profiles are ignored.
                ExportItems.ProfileIds.AddRange(selectedProfiles.Select(x => x.Profile.ProfileId).ToList());

                // get all the macro guids
                foreach (var profile in selectedProfiles)
                {
                    if (profile.CustomMacrosList.Where(x => x.IsSelected).Count() != 0)
                    {
                        // The same macro can be selected in several profiles. For example, P1
                        // selecting {A, B} and P2 selecting {B} produces A, B, B here.
                        ExportItems.MacroIds.AddRange(profile.CustomMacrosList.Where(x => x.IsSelected).Select(x => x.Macro.Guid).ToList());
                    }
                }

                // remove all duplicate macro ids
                var newItems = ExportItems.MacroIds.Distinct();
                // Distinct collapses the example above to A, B, so each macro is written once.
                ExportItems.MacroIds = newItems.ToList();

                _importExportClient.S3ExportToFile(ExportItems);
                // Reuses the cancel handler, with null arguments, to close the window and hide the
                // owner's overlay after exporting.
                CancelButton_Click(null, null);
            }
        }
        #endregion

        #region UI Related Code
        /// <summary>
        /// Scrolls by the wheel delta in pixels, against the delta's sign. Rolling up one notch
        /// with a delta of 120 moves an offset of 300 to 180.
        /// </summary>
        private void profilesScollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            (sender as ScrollViewer).ScrollToVerticalOffset((sender as ScrollViewer).VerticalOffset - e.Delta);
            // Marking the event handled stops it from also reaching the list box and other inner
            // controls, so one wheel turn scrolls only once.
            e.Handled = true;
        }
        #endregion
    }
}
