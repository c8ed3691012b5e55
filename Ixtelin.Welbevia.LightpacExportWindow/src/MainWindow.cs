/*
 * Shows the light packs returned by LightingEffectsClient as a name-sorted list of
 * LightingStudioProfile entries and writes the ticked ones to a .ChromaEffects file. Loading runs
 * on a background task when the window loads, and every change to visible controls is sent back
 * through the Dispatcher. ActiveProfile, if set before loading finishes, becomes the pre-ticked
 * entry. The Export button's enabled state follows checkbox clicks, and both Cancel and a finished
 * export close the window and hide an overlay on the owner.
 */
using Contract.Common;
using Ixtelin.Welbevia.LigthingStudioModel;
using Ixtelin.Welbevia.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.LightpacExportWindow
{

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Supplies the pack list on load and performs the file export.
        /// </summary>
        private readonly LightingEffectsClient _lightingeffectsClient;

        /// <summary>
        /// Only its Id is used, to pre-tick and scroll to the matching pack after loading.
        /// </summary>
        public LightingStudioProfile ActiveProfile { get; set; }
        /// <summary>
        /// Filled once on load; each item's IsSelected decides what Export writes.
        /// </summary>
        public ObservableCollection<LightingStudioProfile> LightingStudioProfiles { get; set; }

        public MainWindow()
        {
            InitializeComponent();

            _lightingeffectsClient = new LightingEffectsClient();

            LightingStudioProfiles = new ObservableCollection<LightingStudioProfile>();

            // Lets the XAML bind straight to ActiveProfile and LightingStudioProfiles on this
            // window.
            this.DataContext = this;
            this.Loaded += MainWindow_Loaded;
            this.Closing += MainWindow_Closing;

        }

        private void MainWindow_Closing(object sender, EventArgs e)
        {
            if (this.Owner != null)
            {
                this.Owner.Activate();
                this.Owner.Focus();
            }
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            exportLightpacGrid.Visibility = Visibility.Collapsed;
            exportBusyAnimation.Visibility = Visibility.Visible;
            btnExport.IsEnabled = false;
            // The list only appears once loading finishes, and Export stays disabled until then.
            // If loading throws, the error is logged and shown, the busy indicator is hidden and
            // Export stays disabled until a pack is ticked.
            Task.Factory.StartNew(async () =>
            {
                try
                {
                    // The lambda's task is neither awaited nor stored, so every failure must be
                    // handled by the catch below.
                    var _lightpacs = await _lightingeffectsClient.LoadLightPacs();
                    foreach (var item in _lightpacs.OrderBy(x => x.Name).ToList())
                    {
                        LightingStudioProfile profile = new LightingStudioProfile();
                        profile.ProfileName = item.Name;
                        profile.Id = item.Guid;
                        // Each profile is added on the UI thread because the collection is bound
                        // to the list box.
                        this.Dispatcher.Invoke(() => LightingStudioProfiles.Add(profile));
                    }

                    if (this.ActiveProfile != null)
                    {
                        // FirstOrDefault picks the first profile with that Id; no match leaves
                        // every entry unticked.
                        var selectedProfile = LightingStudioProfiles.Where(x => x.Id == ActiveProfile.Id).FirstOrDefault();
                        if (selectedProfile != null)
                        {
                            selectedProfile.IsSelected = true;
                            this.Dispatcher.Invoke(() => lightpacsListBox.ScrollIntoView(selectedProfile));
                        }
                    }



                    this.Dispatcher.Invoke(() =>
                    {
                        exportBusyAnimation.Visibility = Visibility.Collapsed;
                        exportLightpacGrid.Visibility = Visibility.Visible;
                        btnExport.IsEnabled = true;
                    });
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs(
                        string.Format("Device Name: {0}{1}Stack Trace: {1}{2}", ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name, Environment.NewLine, (ex.InnerException ?? ex).ToString()));
                    this.Dispatcher.Invoke(() =>
                    {
                        exportBusyAnimation.Visibility = Visibility.Collapsed;
                        exportLightpacGrid.Visibility = Visibility.Visible;
                        MessageBox.Show(this, (ex.InnerException ?? ex).Message);
                    });
                }

            });
        }

        private void LightpacCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // Ticking always enables Export, while unticking disables it only when no profile is
            // still selected.
            if ((sender as CheckBox).IsChecked.Value)
            {
                btnExport.IsEnabled = true;
            }
            else
            {
                // With three packs ticked and one unticked, the count is 2 and Export stays
                // enabled.
                int selectedCount = LightingStudioProfiles.Where(x => x.IsSelected).Count();

                if (selectedCount == 0)
                {
                    btnExport.IsEnabled = false;
                }
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // Owner is still read after Close so the window behind can be restored.
            var mainWindow = this.Owner != null ? Window.GetWindow(this.Owner) : null;
            if(mainWindow != null)
            {
                var profilesOverlayBorder = (Border)mainWindow.FindName("profilesOverlayBorder");
                if (profilesOverlayBorder != null)
					profilesOverlayBorder.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Nothing is written if the dialog is cancelled or returns a blank name.
        /// </summary>
        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            saveFileDialog.Filter = "ChromaEffects Files|*.ChromaEffects";
            if (saveFileDialog.ShowDialog() == true)
            {
                if (!string.IsNullOrWhiteSpace(saveFileDialog.FileName))
                {
                    List<Guid> selectedProfiles = new List<Guid>();
                    // Only the Ids of selected profiles are passed, in list order, which is sorted
                    // by name.
                    selectedProfiles.AddRange(LightingStudioProfiles.Where(x => x.IsSelected).Select(x => x.Id));
                    _lightingeffectsClient.ExportMultipleLightPac(selectedProfiles, saveFileDialog.FileName);
                    // Reuses the Cancel path to close and hide the owner's overlay; the handler
                    // ignores its null arguments.
                    this.CancelButton_Click(null, null);
                }

            }
        }
        /// <summary>
        /// Subtracting Delta scrolls up for a positive wheel turn: offset 300 with Delta 120
        /// becomes 180; Handled stops the event from scrolling anything else.
        /// </summary>
        private void lightpacsScollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            (sender as ScrollViewer).ScrollToVerticalOffset((sender as ScrollViewer).VerticalOffset - e.Delta);
            e.Handled = true;
        }
    }
}
