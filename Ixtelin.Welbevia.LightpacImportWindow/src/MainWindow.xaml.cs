/*
 * Lets the user pick one .ChromaEffects file, lists the lighting effects it holds as selectable
 * profiles, and imports the chosen ones through a LightingEffectsClient. Browsing reads the file
 * on a background task and sends each new profile and the final control states back to the UI
 * thread through the Dispatcher. The window is its own DataContext, so the XAML binds to
 * LightingStudioProfiles directly. The checkbox and unselect-all handlers turn the Import button
 * on or off as the selection changes. Importing sets IsProfilesImported and then reuses the cancel
 * path to close the window and hide the owner's overlay.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.LigthingStudioModel;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.LightpacImportWindow
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// One client instance is created in the constructor and used both to read the chosen file
        /// and to import the selected effects.
        /// </summary>
        private readonly LightingEffectsClient _lightingeffectsClient;

        /// <summary>
        /// Stays false until the Import button runs, so code that opened the window can read it
        /// after the window closes.
        /// </summary>
        public bool IsProfilesImported { get; set; }
        public MainWindow()
        {
            InitializeComponent();
            IsProfilesImported = false;
            _lightingeffectsClient = new LightingEffectsClient();
            LightingStudioProfiles = new ObservableCollection<LightingStudioProfile>();
            // The collection is created before the window becomes its own DataContext, so bindings
            // never see a null list.
            this.DataContext = this;
            this.Closing += MainWindow_Closing;
        }

        private void MainWindow_Closing(object sender, EventArgs e)
        {
            // With no owner, closing changes no other window's focus.
            if (this.Owner != null)
            {
                this.Owner.Activate();
                this.Owner.Focus();
            }
        }


        /// <summary>
        /// Cancel Button Click
        /// Close the window
        /// </summary>
        /// <param name="sender">An object of the button raising the event</param>
        /// <param name="e">EventArgs containing event information</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();

            // After this window closes, the owner is searched for an element named
            // profilesOverlayBorder and it is collapsed; if no owner or no such element exists,
            // nothing else changes.
            var win = this.Owner != null ? Window.GetWindow(this.Owner) : null;
            if (win != null)
            {
                var m_profilesOverlayBorder = (Border)win.FindName("profilesOverlayBorder");
                if (m_profilesOverlayBorder != null)
                {
                    m_profilesOverlayBorder.Visibility = Visibility.Collapsed;
                }
            }

        }

        /// <summary>
        /// Click event of Browse Button
        /// </summary>
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog()
            {
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                Filter = "ChromaEffects Files|*.ChromaEffects",
                Multiselect = false,
                CheckFileExists = true
            };

            // ShowDialog returns a nullable bool and only true means a file was chosen, so
            // cancelling the dialog keeps the current list.
            if (openFileDialog.ShowDialog() == true)
            {
                // Browse is disabled until the background work finishes, so a second read cannot
                // start while one is running.
                LightingStudioProfiles.Clear();
                fileToImportName.Text = openFileDialog.SafeFileName;
                importBusyAnimation.Visibility = Visibility.Visible;
                importLightpacGrid.Visibility = Visibility.Collapsed;
                browseBtn.IsEnabled = false;
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // The full path from FileName is read, while the text box above shows only
                        // the file name from SafeFileName.
                        var lightingEffectList = _lightingeffectsClient.GetAllLightingPac(openFileDialog.FileName);
                        if (lightingEffectList != null)
                        {
                            foreach (var item in lightingEffectList)
                            {
                                var lightingProfile = new LightingStudioProfile();
                                lightingProfile.ProfileName = item.Name;
                                lightingProfile.Id = item.Guid;
                                lightingProfile.IsSelected = true;
                                // Each profile is added on the UI thread because the bound
                                // collection drives the list on screen; every profile starts
                                // selected.
                                this.Dispatcher.Invoke(() =>
                                {
                                    LightingStudioProfiles.Add(lightingProfile);
                                });
                            }
                            this.Dispatcher.Invoke(() =>
                            {
                                importBusyAnimation.Visibility = Visibility.Collapsed;
                                importLightpacGrid.Visibility = Visibility.Visible;
                                btnImport.IsEnabled = true;
                                browseBtn.IsEnabled = true;
                            });
                        }
                        else
                        {
                            // A null result from the client hides the list and disables Import
                            // without showing a message.
                            this.Dispatcher.Invoke(() =>
                            {
                                importBusyAnimation.Visibility = Visibility.Collapsed;
                                importLightpacGrid.Visibility = Visibility.Collapsed;
                                btnImport.IsEnabled = false;
                                browseBtn.IsEnabled = true;
                            });
                        }

                    }
                    catch (Exception ex)
                    {
                        // The controls are reset and the message is shown on the UI thread;
                        // logging then runs on the background thread with the current device name
                        // and the full exception text.
                        this.Dispatcher.Invoke(() =>
                        {
                            importBusyAnimation.Visibility = Visibility.Collapsed;
                            importLightpacGrid.Visibility = Visibility.Collapsed;
                            btnImport.IsEnabled = false;
                            browseBtn.IsEnabled = true;
                            MessageBox.Show(this, ex.Message);
                        });
                        RzLogger.WriteLogs(@"Device Name: " + Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.ToString());
                    }
                });
            }
        }


        public ObservableCollection<LightingStudioProfile> LightingStudioProfiles { get; set; }

        /// <summary>
        /// Checkbox click event
        /// </summary>
        private void LightpacCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // Checking a box always enables Import, while unchecking disables it only when no
            // profile is left selected. For example, with two profiles selected, unchecking one
            // leaves one selected and Import stays enabled.
            if ((sender as CheckBox).IsChecked.Value)
            {
                btnImport.IsEnabled = true;
            }
            else
            {
                if (LightingStudioProfiles.Where(x => x.IsSelected).Count() == 0)
                {
                    btnImport.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Unselect all lightpac profiles to import
        /// </summary>
        private void UnSelectAllLightPacs_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Every profile is set to unselected, and Import is disabled because nothing is left
            // to import.
            LightingStudioProfiles.ToList().ForEach(x => { x.IsSelected = false; });
            btnImport.IsEnabled = false;
        }

        /// <summary>
        /// Import button click event
        /// </summary>
        private void ImportBtn_Click(object sender, RoutedEventArgs e)
        {
            // The Ids of the selected profiles are passed to the client in list order. Closing
            // then goes through the cancel handler with null arguments, which it never reads.
            List<Guid> selectedGuids = new List<Guid>();
            selectedGuids.AddRange(LightingStudioProfiles.Where(x => x.IsSelected).Select(x => x.Id));
            _lightingeffectsClient.ImportMultipleLightPac(selectedGuids);
            IsProfilesImported = true;
            CancelButton_Click(null, null);
        }

        /// <summary>
        /// Scrollviewer overriden to fix scroll issue
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewerControl = sender as ScrollViewer;
            // The offset moves by the raw wheel delta. For example, one notch with Delta 120
            // scrolls up 120 units. Marking the event handled stops the default scroll from also
            // running.
            scrollViewerControl.ScrollToVerticalOffset(scrollViewerControl.VerticalOffset - e.Delta);
            e.Handled = true;
        }
    }
}
