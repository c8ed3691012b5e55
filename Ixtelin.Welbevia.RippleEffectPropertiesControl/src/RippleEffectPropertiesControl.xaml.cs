/*
 * Panel for editing a ripple effect's properties. It puts localized tooltip text on its three
 * expanders and fills the playback start and end combo boxes with localized names of the playback
 * enum values. Each time the language changes it rebuilds those names. It narrows the end options
 * to fit the chosen start and shows the cycle spinner only for a one-cycle end. The refresh button
 * reloads default properties from an XML file. Both combo handlers work on the shared end-options
 * collection, which the start handler rewrites in place.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Synpase3.RippleEffectProperties;
using Ixtelin.Welbevia.Common;
using System.Xml.Serialization;
using System.IO;
using Ixtelin.Welbevia.DoubleValueControls;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.RippleEffectPropertiesControl
{
    /// <summary>
    /// Interaction logic for RippleEffectPropertiesControl.xaml
    /// </summary>
    public partial class RippleEffectPropertiesControl : UserControl
    {
        /// <summary>
        /// End options shown by PlaybackEndCombo; replaced on load and language change, cleared and
        /// refilled by the start selection handler.
        /// </summary>
        ObservableCollection<String> playbackendoptions;
        ObservableCollection<String> playbackstartoptions;

        public RippleEffectPropertiesControl()
        {
            InitializeComponent();

            // Expander Tag values hold tooltip text with the first character upper-cased; the
            // language handler repeats these three lines so the text follows the current language.
            ColorExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("RippleColorTT").ToString());
            PropExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("RipplePropTT").ToString());
            PlayBackExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("BreathingPBTT").ToString());

            // The language subscription is made on Loaded and dropped on Unloaded, so it is active
            // only while the control is loaded.
            this.Loaded += RippleEffectPropertiesControl_Loaded;
            this.Unloaded += RippleEffectPropertiesControl_Unloaded;
        }

        private void UtilityFunctions_LanguageChanged()
        {
            ColorExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("RippleColorTT").ToString());
            PropExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("RipplePropTT").ToString());
            PlayBackExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("BreathingPBTT").ToString());

            // Both lists hold every enum value in declaration order, localized in the new
            // language.
            var startIds = System.Enum.GetValues(typeof(EffectPlaybackStart)).Cast<EffectPlaybackStart>().ToList();
            var endIds = System.Enum.GetValues(typeof(EffectPlaybackEnd)).Cast<EffectPlaybackEnd>().ToList();

            playbackendoptions = new ObservableCollection<string>();
            playbackstartoptions = new ObservableCollection<string>();

            foreach (var playbackItem in endIds)
            {
                playbackendoptions.Add(UtilityFunctions.GetLocalizedValue(playbackItem));
            }
            foreach (var playbackItem in startIds)
            {
                playbackstartoptions.Add(UtilityFunctions.GetLocalizedValue(playbackItem));
            }

            // Assigning a new ItemsSource drops the selection, because the old strings are not in
            // the new list. Saving the index and restoring it keeps the same position selected.
            // The end list here holds every end value, so the position refers to the full list.
            int selectedEndIndex = PlaybackEndCombo.SelectedIndex;
            PlaybackEndCombo.ItemsSource = playbackendoptions;
            PlaybackEndCombo.SelectedIndex = selectedEndIndex;

            int selectedStartIndex = PlaybackStartCombo.SelectedIndex;
            PlaybackStartCombo.ItemsSource = playbackstartoptions;
            PlaybackStartCombo.SelectedIndex = selectedStartIndex;
        }

      

        private void RippleEffectPropertiesControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Pairs with the subscription in the Loaded handler, so an unloaded control no longer
            // receives language changes.
            UtilityFunctions.LanguageChange -= UtilityFunctions_LanguageChanged;
        }

        private void RippleEffectPropertiesControl_Loaded(object sender, RoutedEventArgs e)
        {
            // WPF can raise Loaded more than once. Each subscription here is matched by the
            // removal in the Unloaded handler.
            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChanged;
            var startIds = System.Enum.GetValues(typeof(EffectPlaybackStart)).Cast<EffectPlaybackStart>().ToList();
            var endIds = System.Enum.GetValues(typeof(EffectPlaybackEnd)).Cast<EffectPlaybackEnd>().ToList();
            playbackendoptions = new ObservableCollection<string>();
            playbackstartoptions = new ObservableCollection<string>();

            foreach (var playbackItem in endIds)
            {
                playbackendoptions.Add(UtilityFunctions.GetLocalizedValue(playbackItem));
            }
            foreach (var playbackItem in startIds)
            {
                playbackstartoptions.Add(UtilityFunctions.GetLocalizedValue(playbackItem));
            }
            // Unlike the language handler, no prior index is restored here.
            PlaybackEndCombo.ItemsSource = playbackendoptions;
            PlaybackStartCombo.ItemsSource = playbackstartoptions; 
        }

        /// <summary>
        /// Replaces the selected effect's properties with defaults read from
        /// Chroma_Ripple_Default.xml in the UI settings folder, then increments ResetCount on the
        /// studio model.
        /// </summary>
        private void refreshBtn_Click(object sender, RoutedEventArgs e)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(RippleEffectProperties_Serializable));

            StreamReader reader = new StreamReader(UtilityFunctions.GetUISettingsPath() +"\\" +"Chroma_Ripple_Default.xml");
            RippleEffectProperties_Serializable properties = new RippleEffectProperties_Serializable();
            properties = (RippleEffectProperties_Serializable)deserializer.Deserialize(reader);

            RippleEffectProperties lightingEffectsProp = new RippleEffectProperties();
            // Maps the deserialized XML form onto the runtime properties object that is assigned
            // to the selected effect.
            lightingEffectsProp.MappingOnRefresh(properties);
            (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = lightingEffectsProp;
            (DataContext as ChromaStudioVM).StudioModel.ResetCount++;
        }

        /// <summary>
        /// Restricts end choices by start choice. OnKeyPress allows only OneCycle; any other start
        /// allows OneCycle or Never and selects Never. The null check on the end list skips changes
        /// raised before the Loaded handler has built it.
        /// </summary>
        private void PlaybackStartCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox.SelectedItem != null && playbackendoptions != null)
            {
                // Compares localized strings, so both sides must come from GetLocalizedValue in
                // the same language.
                if ((string)comboBox.SelectedItem != UtilityFunctions.GetLocalizedValue(EffectPlaybackStart.OnKeyPress))
                {
                    // Clearing removes the end combo's selected item, so its selection is briefly
                    // null until an item is selected below.
                    playbackendoptions.Clear();
                    playbackendoptions.Add(UtilityFunctions.GetLocalizedValue(EffectPlaybackEnd.OneCycle));
                    playbackendoptions.Add(UtilityFunctions.GetLocalizedValue(EffectPlaybackEnd.Never));
                    PlaybackEndCombo.SelectedItem = UtilityFunctions.GetLocalizedValue(EffectPlaybackEnd.Never);
                }
                else
                {
                    playbackendoptions.Clear();
                    playbackendoptions.Add(UtilityFunctions.GetLocalizedValue(EffectPlaybackEnd.OneCycle));
                    PlaybackEndCombo.SelectedItem = UtilityFunctions.GetLocalizedValue(EffectPlaybackEnd.OneCycle);
                }
            }
        }

        /// <summary>
        /// Shows the cycle spinner only when the end is OneCycle, and hides it for any other end
        /// value.
        /// </summary>
        private void PlaybackEndCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBox comboBox = sender as ComboBox;
                // Skips the null selection that happens while the end list is being cleared and
                // refilled.
                if (comboBox.SelectedItem != null)
                {
                    string selectedItem = (string)comboBox.SelectedItem;
                    string endValue = UtilityFunctions.GetLocalizedValue(EffectPlaybackEnd.OneCycle);
                    if (selectedItem == endValue)
                    {
                        // When the end is OneCycle, a Cycle count above 100 is reset to 1; 250
                        // becomes 1, while 100 stays.
                        if (((RippleEffectProperties)(DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).Cycle > 100u)
                        {
                            ((RippleEffectProperties)(DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).Cycle = 1u;
                        }
                        cycleSpinner.Visibility = Visibility.Visible;
                    }
                    else
                    { 
                        cycleSpinner.Visibility = Visibility.Collapsed;
                    }
                
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the current device name instead of propagating out of the
                // event handler.
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + System.Environment.NewLine + "Exception: " + System.Environment.NewLine + ex.ToString());
            }
        }

       
    }
}
