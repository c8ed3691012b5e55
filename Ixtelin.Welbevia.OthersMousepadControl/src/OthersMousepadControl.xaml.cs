/*
 * Drives a window where the user keeps a list of mousepad entries and calibrates each one. The
 * constructor seeds the list with one entry numbered 1 and binds the list box to the shared
 * `model` collection, so Add, Copy and Delete edit that collection and the list box follows.
 * Selection changes, calibration clicks, the looping guide video and a left-button release on the
 * grid all rewrite the same header text, note, calibrate button and player visibility. Add is
 * turned off while any entry is uncalibrated, and Delete acts only when more than one entry
 * remains.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ixtelin.Welbevia.OthersMousepadControl
{
    /// <summary>
    /// Interaction logic for OthersMousepadControl.xaml
    /// </summary>
    
    public partial class OthersMousepadControl : Window
    {
        public OthersMousepadControl()
        {
            InitializeComponent();
            // Merges the culture's string dictionary into this window's resources before the list
            // is built.
            SetLanguageDictionary();
            model = new ObservableCollection<MousepadModel>();
            var padModel = new MousepadModel();
            padModel.PadNumber = 1;
            padModel.MousepadName = "Mousepad " + padModel.PadNumber;

            model.Add(padModel);
            MousepadsListBox.ItemsSource = model;
            MousepadsListBox.SelectedIndex = 0;
            // Button states are set once the window has loaded rather than here.
            this.Loaded += OthersMousepadControl_Loaded;
        }

        private void OthersMousepadControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (MousepadsListBox.Items.Count > 1)
            {
                DelBtn.IsEnabled = true;
            }
            else
                DelBtn.IsEnabled = false;

            // Any uncalibrated entry turns Add off, so a new pad cannot be added until the current
            // ones are calibrated.
            if (MousepadsListBox.Items.Cast<MousepadModel>().Where(x => !x.IsCalibrated).Count() != 0)
            {
                Addbtn.IsEnabled = false;
            }
        }

        private void Addbtn_Click(object sender, RoutedEventArgs e)
        {
           
            var tempMousepadModel = new MousepadModel();
            // Finds the smallest pad number not already in use, starting from 1; with numbers {1,
            // 2, 4} the loop tries 1 and 2, finds both taken, and settles on 3.
            uint Indx = 0;
            IEnumerable<uint> counter;
            do
            {
                Indx = Indx + 1;
                counter = model.ToList().Where(n => n.PadNumber == Indx).Select(n => n.PadNumber);
            } while (counter.Count() != 0);
            tempMousepadModel.PadNumber = Indx;
            tempMousepadModel.MousepadName = "Mousepad " + Indx;

            model.Add(tempMousepadModel);
            // The new entry was appended, so the last item is the one just added.
            MousepadsListBox.SelectedItem = MousepadsListBox.Items[MousepadsListBox.Items.Count - 1];
            headerMessage.Text = "Click the CALIBRATE button to begin";
            Note.Visibility = Visibility.Collapsed;
            CalibrationButton.Visibility = Visibility.Visible;
            CalibrationButton.Content = "Calibrate";
            mePlayer.Visibility = Visibility.Collapsed;
            // The new entry starts uncalibrated, so Add stays off until `Grid_MouseLeftButtonUp`
            // marks it calibrated.
            Addbtn.IsEnabled = false;

            if (MousepadsListBox.Items.Count > 1)
            {
                DelBtn.IsEnabled = true;
            }
        }

        private void CopyBtn_Click(object sender, RoutedEventArgs e)
        {
            if (MousepadsListBox.Items.Count != 0 && MousepadsListBox.SelectedItem != null)
            {
                // The copy takes the selected entry's calibration state and pad number unchanged;
                // only its name differs.
                var tempModel = new MousepadModel();
                tempModel.IsCalibrated = ((MousepadModel)MousepadsListBox.SelectedItem).IsCalibrated;
                tempModel.MousepadName = ((MousepadModel)MousepadsListBox.SelectedItem).MousepadName;
                tempModel.PadNumber = ((MousepadModel)MousepadsListBox.SelectedItem).PadNumber;
                int index = 0;
                IEnumerable<String> counter;
                String Name;
                // Appends " [n]" with the smallest n giving an unused name. If "Mousepad 2 [1]"
                // already exists, copying "Mousepad 2" yields "Mousepad 2 [2]". Copying a copy
                // nests the suffix, as in "Mousepad 2 [1] [1]".
                do
                {
                    index = index + 1;
                    Name = tempModel.MousepadName + " [" + index + "]";
                    //Shows if theres more then the copy
                    counter = model.ToList().
                        Where(n => n.MousepadName.Equals(Name)).
                        Select(n => n.MousepadName);
                } while (counter.Count() != 0);

                tempModel.MousepadName = Name;
                model.Add(tempModel);


                if (MousepadsListBox.Items.Count > 1)
                {
                    DelBtn.IsEnabled = true;
                }
            }

        }

        ObservableCollection<MousepadModel> model;
        /// <summary>
        /// Starts inline renaming by swapping the item template's content presenter for its text
        /// box, both found by name in the template of the clicked item.
        /// </summary>
        protected void ListBoxItemDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var template = ((ListBoxItem)sender).Template;
            TextBox txtBox = (TextBox)template.FindName("txtBox", (ListBoxItem)sender);
            ContentPresenter contentPresenter = (ContentPresenter)template.FindName("contentPresenter", (ListBoxItem)sender);
            var arrow = (System.Windows.Shapes.Path)template.FindName("Arrow", (ListBoxItem)sender);
            txtBox.Visibility = Visibility.Visible;
            contentPresenter.Visibility = Visibility.Collapsed;
            // Focus is queued at Input priority so it runs after the dispatcher has handled the
            // text box becoming visible, not while it is still collapsed.
            this.Dispatcher.BeginInvoke(
            System.Windows.Threading.DispatcherPriority.Input,
            new Action(delegate ()
            {
                txtBox.Focus();  // Set Logical Focus
                Keyboard.Focus(txtBox); // Set Keyboard Focus
            }));
        }

        private void DelBtn_Click(object sender, RoutedEventArgs e)
        {
            if (MousepadsListBox.Items.Count > 1 && MousepadsListBox.SelectedItem != null)
            {
                // Because `model` is the `ItemsSource`, `Items.Count` below already reflects the
                // removal.
                model.Remove((MousepadModel)MousepadsListBox.SelectedItem);
                if (MousepadsListBox.Items.Count <= 1)
                    DelBtn.IsEnabled = false;


                if (MousepadsListBox.Items.Count != 0)
                {
                    // Selection always falls back to the first entry after a delete.
                    MousepadsListBox.SelectedItem = MousepadsListBox.Items[0];
                }

                // Re-evaluated here because removing the last uncalibrated entry should turn Add
                // back on.
                if (MousepadsListBox.Items.Cast<MousepadModel>().Where(x => !x.IsCalibrated).Count() != 0)
                {
                    Addbtn.IsEnabled = false;
                }
                else
                    Addbtn.IsEnabled = true;

            }
        }

        private void txtBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            Grid grid = (Grid)txtBox.Parent;
            // Assumes the template's Grid holds the content presenter as its third child;
            // reordering the template's children breaks this cast.
            ContentPresenter contentPresenter = (ContentPresenter)grid.Children[2];
            // Return ends editing by showing the presenter again; other keys leave the text box
            // open.
            if (e.Key == Key.Return)
            {
                contentPresenter.Visibility = Visibility.Visible;
                txtBox.Visibility = Visibility.Collapsed;
            }

        }

        private void txtBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            Grid grid = (Grid)txtBox.Parent;
            ContentPresenter contentPresenter = (ContentPresenter)grid.Children[2];
            // Only restores the view if editing is still active, so after Return has already
            // closed the box this does nothing.
            if (contentPresenter.Visibility == Visibility.Collapsed)
            {
                contentPresenter.Visibility = Visibility.Visible;
                txtBox.Visibility = Visibility.Collapsed;
            }
        }


        private void CalibrationButton_Click(object sender, RoutedEventArgs e)
        {
            CalibrationButton.Visibility = Visibility.Collapsed;
            Note.Visibility = Visibility.Collapsed;
            mePlayer.Visibility = Visibility.Visible;
            headerMessage.Text = "Hold the left mouse button and move the mouse in a zigzag pattern. Release the button once you've covered the entire mouse mat.";
            // Resetting the counter gives each calibration attempt a fresh four plays of the guide
            // video.
            playedCount = 0;
            mePlayer.Play();
        }

        int playedCount;
        private void MePlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            playedCount++;
            // After the fourth playback the panel goes back to the calibrate prompt; earlier
            // endings rewind to zero and replay.
            if (playedCount == 4)
            {
                mePlayer.Visibility = Visibility.Collapsed;
                headerMessage.Visibility = Visibility.Visible;
                Note.Visibility = Visibility.Collapsed;
                headerMessage.Text = "Click the CALIBRATE button to begin";
                CalibrationButton.Visibility = Visibility.Visible;
                CalibrationButton.Content = "Calibrate";
            }
            else
            {
                mePlayer.Position = TimeSpan.FromSeconds(0);
                mePlayer.Play();
            }

        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release counts as a finished calibration only while the guide video is showing,
            // that is between a Calibrate click and the fourth playback ending.
            if(mePlayer.Visibility == Visibility.Visible)
            {
                ((MousepadModel)MousepadsListBox.SelectedItem).IsCalibrated = true;
                CopyBtn.IsEnabled = true;
                headerMessage.Text = "Calibration Completed!";
                Note.Text = "Note: The sensor may not be calibrated properly. If you're experiencing any tracking issues, please recalibrate the sensor.";
                Note.Visibility = Visibility.Visible;
                CalibrationButton.Content = "Recalibrate";
                CalibrationButton.Visibility = Visibility.Visible;
                mePlayer.Stop();
                mePlayer.Visibility = Visibility.Collapsed;

                // Recomputed because this entry may have been the last uncalibrated one, in which
                // case Add is enabled.
                if (MousepadsListBox.Items.Cast<MousepadModel>().Where(x => !x.IsCalibrated).Count() != 0)
                {
                    Addbtn.IsEnabled = false;
                }
                else
                    Addbtn.IsEnabled = true;
            }
        }

        private void MousepadsListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (MousepadsListBox.SelectedItem != null)
            {
                // Rebuilds the panel for the newly selected entry, and Copy is allowed only for
                // calibrated entries.
                if (((MousepadModel)MousepadsListBox.SelectedItem).IsCalibrated)
                {
                    headerMessage.Text = "Calibration Completed!";
                    Note.Visibility = Visibility.Collapsed;
                    CalibrationButton.Content = "Recalibrate";
                    CalibrationButton.Visibility = Visibility.Visible;
                    mePlayer.Visibility = Visibility.Collapsed;
                    CopyBtn.IsEnabled = true;
                }
                else
                {
                    headerMessage.Text = "Click the CALIBRATE button to begin";
                    Note.Visibility = Visibility.Collapsed;
                    CalibrationButton.Content = "Calibrate";
                    CalibrationButton.Visibility = Visibility.Visible;
                    mePlayer.Visibility = Visibility.Collapsed;
                    CopyBtn.IsEnabled = false;
                }
            }
        }

        private void savebtn_Click(object sender, RoutedEventArgs e)
        {
           
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SetLanguageDictionary()
        {
            try
            {
                // The culture string picks the file, for example "de-DE" loads
                // StringResources.de-DE.xaml from the CommonResources assembly; an empty culture
                // skips merging.
                var culture = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                if (!string.IsNullOrEmpty(culture))
                {
                    var dict = new ResourceDictionary();
                    var languageURL = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + culture + ".xaml";
                    dict.Source = new Uri(languageURL, UriKind.Absolute);
                    this.Resources.MergedDictionaries.Add(dict);
                }
            }
            catch (Exception ex)
            {
                // A failed load is only logged with the current device name, and the window
                // continues without the merged strings.
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }
    }
}
