/*
 * A WPF panel for the breathing effect's settings that keeps its two playback combo boxes filled
 * with localized option text. The start options are rebuilt when the control loads, when the
 * language changes and when the plugged-device collection changes. One start option is dropped
 * when no plugged device has buttons. Choosing a start option adds or removes the key-press end
 * option, and choosing the one-cycle end option shows the cycle spinner. The reset button replaces
 * the selected effect's properties with values read from a default XML file.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Synpase3.BreathingEffectProperties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Synpase3.BreathingEffectPropertiesControl
{
    /// <summary>
    /// Interaction logic for BreathingEffectPropertiesControl.xaml
    /// </summary>
    public partial class BreathingEffectPropertiesControl : UserControl
    {
        public BreathingEffectPropertiesControl()
        {
            this.InitializeComponent();
            
            // Each expander's Tag receives its localized resource text with the first character
            // upper-cased; the language handler repeats these three lines so the text follows a
            // language switch.
            ColorExpander.Tag = Application.Current.TryFindResource("BreathingColorTT").ToString().FirstCharToUpper();
            PropExpander.Tag = Application.Current.TryFindResource("BreathingPropTT").ToString().FirstCharToUpper();
            PlayBackExpander.Tag = Application.Current.TryFindResource("BreathingPBTT").ToString().FirstCharToUpper();
            this.Loaded += BreathingEffectPropertiesControl_Loaded;
            this.Unloaded += BreathingEffectPropertiesControl_Unloaded;
            // The control subscribes once at construction, and any change to the plugged-device
            // list rebuilds the start options, since a device with buttons affects which options
            // are offered.
            ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.CollectionChanged += PlugedDevices_CollectionChanged;
        }
        void UtilityFunctions_LanguageChanged()
        {
            ColorExpander.Tag = Application.Current.TryFindResource("BreathingColorTT").ToString().FirstCharToUpper();
            PropExpander.Tag = Application.Current.TryFindResource("BreathingPropTT").ToString().FirstCharToUpper();
            PlayBackExpander.Tag = Application.Current.TryFindResource("BreathingPBTT").ToString().FirstCharToUpper();
            // Every end value is listed and localized, in the order Enum.GetValues returns them,
            // which is ascending underlying value.
            List<EffectPlaybackEnd> playbackendes = Enum.GetValues(typeof(EffectPlaybackEnd)).Cast<EffectPlaybackEnd>().ToList();
            playbackendoptions = new ObservableCollection<string>();
            foreach (EffectPlaybackEnd pb in playbackendes)
            {
                playbackendoptions.Add(pb.GetLocalizedValue());
            }
            LoadPlaybackStartItems();
            // Assigning a new ItemsSource clears the selection, so each combo's index is saved
            // first and written back afterwards, keeping the same position in the rebuilt list.
            int effectendindex = PlaybackEndCombo.SelectedIndex;
            PlaybackEndCombo.ItemsSource = playbackendoptions;
            PlaybackEndCombo.SelectedIndex = effectendindex;
            int effectstartindex = PlaybackStartCombo.SelectedIndex;
            PlaybackStartCombo.ItemsSource = playbackstartoptions;
            PlaybackStartCombo.SelectedIndex = effectstartindex;
        }

        void BreathingEffectPropertiesControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // The handler is removed on Unloaded and added on Loaded, so language updates reach
            // the control only while it is in the visual tree, and a repeated load does not stack
            // handlers.
            UtilityFunctions.LanguageChange -= UtilityFunctions_LanguageChanged;
        }

        void PlugedDevices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            LoadPlaybackStartItems();
            // LoadPlaybackStartItems builds a new collection, so the combo must be pointed at it
            // again or it keeps showing the old list.
            PlaybackStartCombo.ItemsSource = playbackstartoptions;
        }

        void BreathingEffectPropertiesControl_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChanged;
            List<EffectPlaybackEnd> playbackendes = Enum.GetValues(typeof(EffectPlaybackEnd)).Cast<EffectPlaybackEnd>().ToList();
            playbackendoptions = new ObservableCollection<string>();
            foreach (EffectPlaybackEnd pb in playbackendes)
            {
                playbackendoptions.Add(pb.GetLocalizedValue());
            }
            LoadPlaybackStartItems();
            PlaybackEndCombo.ItemsSource = playbackendoptions;
            PlaybackStartCombo.ItemsSource = playbackstartoptions;
        }

        void LoadPlaybackStartItems()
        {
            // The start list begins with every EffectPlaybackStart value, localized, and is
            // trimmed below depending on the plugged devices.
            List<EffectPlaybackStart> playbackstartes = Enum.GetValues(typeof(EffectPlaybackStart)).Cast<EffectPlaybackStart>().ToList();
            playbackstartoptions = new ObservableCollection<string>();
            foreach (EffectPlaybackStart pb in playbackstartes)
            {
                playbackstartoptions.Add(pb.GetLocalizedValue());
            }
            bool ButtonCorkDevicesExists = false;
            foreach(Contract.Common.Device dev in ApplicationSetting.GetApplicationSettingInstance().PlugedDevices)
            {
                // The scan stops at the first device whose helper instance reports buttons; with
                // no devices plugged in, the flag stays false.
                if(DeviceHelper.GetDeviceInstance(dev).HasButtons)
                {
                    ButtonCorkDevicesExists = true;
                    break;
                }
            }

            if(!ButtonCorkDevicesExists)
            {
                // When no device has buttons, the entry at position 1 of the list built above is
                // removed, leaving one fewer start option.
                playbackstartoptions.RemoveAt(1);
            }
        }

        /// <summary>
        /// Both option lists are replaced by new collections on every rebuild rather than cleared,
        /// which is why each rebuild is followed by a fresh ItemsSource assignment.
        /// </summary>
        private ObservableCollection<string> playbackendoptions;
        private ObservableCollection<string> playbackstartoptions;

        private void refreshBtn_Click(object sender, RoutedEventArgs e)
        {
            /* To reset the current effect values */
            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(BreathingEffectProperties.BreathingEffectProperties));
            // The defaults file is read from the UI settings folder, deserialized into a new
            // properties object, and set as the selected effect's properties; ResetCount on the
            // studio model is then incremented.
            System.IO.StreamReader filereader = new System.IO.StreamReader(UtilityFunctions.GetUISettingsPath() + @"\Chroma_Breathing_Default.xml");
            BreathingEffectProperties.BreathingEffectProperties breathprops = new BreathingEffectProperties.BreathingEffectProperties();
            breathprops = (BreathingEffectProperties.BreathingEffectProperties)xmlSerializer.Deserialize(filereader);
            (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = breathprops;
            (this.DataContext as ChromaStudioVM).StudioModel.ResetCount += 1;
        }

        private void PlaybackStartCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (((sender) as ComboBox).SelectedItem != null)
                {
                    // playbackendoptions is first built in the Loaded handler, so a selection
                    // change raised before that is ignored.
                    if (playbackendoptions != null)
                    {
                        string SelectedStartPlaybackItem = (string)((sender) as ComboBox).SelectedItem;
                        string onKeyPress_Localized_Start = EffectPlaybackStart.OnKeyPress.GetLocalizedValue();
                        string onKeyPress_Localized_End = EffectPlaybackEnd.OnKeyPress.GetLocalizedValue();
                        // Any start other than OnKeyPress drops the OnKeyRelease end option and,
                        // if that option was selected, moves the end selection to Infinite, so a
                        // release-based end is only offered together with a key-press start.
                        if (SelectedStartPlaybackItem != onKeyPress_Localized_Start)
                        {
                            if (playbackendoptions.Any(p => p == onKeyPress_Localized_End))
                            {
                                var item = playbackendoptions.Where(p => p == onKeyPress_Localized_End).FirstOrDefault();
                                // Whether the removed entry was the current end selection is
                                // checked before Remove, because removing the selected item from
                                // the bound collection clears the combo's selection.
                                bool wasSelected = (string)PlaybackEndCombo.SelectedItem == item;
                                playbackendoptions.Remove(item);
                                if (wasSelected)
                                    PlaybackEndCombo.SelectedItem = EffectPlaybackEnd.Never.GetLocalizedValue();
                            }
                        }
                        else
                        {
                            if (!playbackendoptions.Any(p => p == onKeyPress_Localized_End))
                            {
                                // Add appends, so a restored key-press end option appears last in
                                // the list rather than at its enum position.
                                playbackendoptions.Add(onKeyPress_Localized_End);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        private void PlaybackEndCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (((sender) as ComboBox).SelectedItem != null)
                {
                    string SelectedItem = (string)((sender) as ComboBox).SelectedItem;
                    string cycles = EffectPlaybackEnd.OneCycle.GetLocalizedValue();
                    if (SelectedItem == cycles)
                    {
                        // Entering one-cycle mode caps the stored cycle count: a value of 250 is
                        // reset to 1, while 100 or less is kept.
                        if(((BreathingEffectProperties.BreathingEffectProperties)(this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).Cycle > 100)
                        {
                            ((BreathingEffectProperties.BreathingEffectProperties)(this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).Cycle = 1;
                        }
                        // The cycle spinner is visible only while the one-cycle end option is
                        // selected; any other end option collapses it.
                        cycleSpinner.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        cycleSpinner.Visibility = Visibility.Collapsed;
                    }   
                }
            }
            catch (Exception Te)
            {
                // A failure is logged together with the name of the current device.
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + Te.ToString());
            }
        }

        private void RandomCheckBox_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // Marking the event handled stops the tooltip, so it opens only when the text block's
            // content is cut off.
            e.Handled = !this.IsTextTrimmed((sender as TextBlock));
        }
        private bool IsTextTrimmed(TextBlock textBlock)
        {
            // Measuring with unbounded space gives the text's natural width: for example, an
            // ActualWidth of 80 against a DesiredSize width of 120 means the text is trimmed.
            textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return textBlock.ActualWidth < textBlock.DesiredSize.Width;
        }

        private void RandomCheckBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
