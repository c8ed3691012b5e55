/*
 * A WPF user control for editing wave effect properties that keeps two playback combo boxes filled
 * with localized enum names and in step with each other. Loaded builds the end and start option
 * lists and subscribes to language changes, Unloaded removes that subscription, and a subscription
 * made in the constructor rebuilds the start list whenever the plugged-device collection changes.
 * Picking a start option adds or removes the localized key-press entry in the end list, and
 * picking the one-cycle end mode shows the cycle spinner. The refresh button replaces the selected
 * effect's properties with values read from a default XML file.
 */
using Contract.Common;
using Microsoft.Win32;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.DoubleValueControls;
using Ixtelin.Welbevia.EffectPropertiesBase;
using Ixtelin.Welbevia.GradientColorSelectorControl;
using Ixtelin.Welbevia.LightingEffectsModel;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Synpase3.WaveEffectProperties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;


namespace Ixtelin.Welbevia.WaveEffectPropertiesControl
{
    /// <summary>
    /// Interaction logic for WaveEffectPropertiesControl.xaml
    /// </summary>
    public partial class WaveEffectPropertiesControl : System.Windows.Controls.UserControl
    {

        #region Fields

        /// <summary>
        /// Localized names of every EffectPlaybackEnd value, bound to PlaybackEndCombo; it stays
        /// null until Loaded runs, which is why PlaybackStartCombo_SelectionChanged checks it
        /// before use.
        /// </summary>
        private ObservableCollection<string> playbackendoptions;
        /// <summary>
        /// Replaced by a new collection on every LoadPlaybackStartItems call, so PlaybackStartCombo
        /// must be pointed at it again after each rebuild.
        /// </summary>
        private ObservableCollection<string> playbackstartoptions;

        #endregion Fields

        #region Public Constructors

        public WaveEffectPropertiesControl()
        {

            InitializeComponent();
            // Each tag comes from an application resource with its first letter uppercased; the
            // resource keys must exist, since a null lookup result would fail on ToString.
            ColorExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("WavePropTT").ToString());
            PropExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("WaveColorTT").ToString());
            PlayBackExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("WavePBTT").ToString());


            this.Loaded += WaveEffectPropertiesControl_Loaded;
            this.Unloaded += WaveEffectPropertiesControl_Unloaded;
            // Rebuilds the start options whenever devices are added or removed, because whether
            // the key-press option is offered depends on the plugged devices.
            ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.CollectionChanged += PlugedDevices_CollectionChanged;

        }

        #endregion Public Constructors

        #region Private Methods
        /// <summary>
        /// Rebuilds the tags and both option lists in the new language, so the combo boxes show
        /// freshly translated strings.
        /// </summary>
        private void UtilityFunctions_LanguageChanged()
        {
            ColorExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("WavePropTT").ToString());
            PropExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("WaveColorTT").ToString());
            PlayBackExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("WavePBTT").ToString());


            List<EffectPlaybackEnd> ListPlaybackEnd = Enum.GetValues(typeof(EffectPlaybackEnd)).Cast<EffectPlaybackEnd>().ToList();
            playbackendoptions = new ObservableCollection<string>();
            foreach (EffectPlaybackEnd item in ListPlaybackEnd)
            {
                playbackendoptions.Add(Ixtelin.Welbevia.Common.UtilityFunctions.GetLocalizedValue(item));
            }

            
            LoadPlaybackStartItems();


            // The index is saved before ItemsSource is swapped because a new source resets the
            // selection, and the old selected string no longer exists in the new language; item
            // order follows the enum order, so the index still points to the same option.
            int pb_SelctedIndex_End = PlaybackEndCombo.SelectedIndex;

            PlaybackEndCombo.ItemsSource = playbackendoptions;
            PlaybackEndCombo.SelectedIndex = pb_SelctedIndex_End;


            int pb_SelctedIndex_Start = PlaybackStartCombo.SelectedIndex;

            PlaybackStartCombo.ItemsSource = playbackstartoptions;
            PlaybackStartCombo.SelectedIndex = pb_SelctedIndex_Start;
        }

        /// <summary>
        /// Pairs with the subscription made in Loaded, so a control that has left the visual tree
        /// no longer reacts to language changes.
        /// </summary>
        private void WaveEffectPropertiesControl_Unloaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange -= UtilityFunctions_LanguageChanged;
        }

        private void PlugedDevices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // A new collection instance is created here, so the combo's ItemsSource has to be
            // reassigned to see it.
            LoadPlaybackStartItems();
            PlaybackStartCombo.ItemsSource = playbackstartoptions;
        }

        private void WaveEffectPropertiesControl_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChanged;

            // Enum.GetValues returns values in underlying-value order, so the list positions match
            // the enum order.
            List<EffectPlaybackEnd> ListPlaybackEnd = Enum.GetValues(typeof(EffectPlaybackEnd)).Cast<EffectPlaybackEnd>().ToList();
            playbackendoptions = new ObservableCollection<string>();
            foreach (EffectPlaybackEnd item in ListPlaybackEnd)
            {
                playbackendoptions.Add(Ixtelin.Welbevia.Common.UtilityFunctions.GetLocalizedValue(item));
            }
            
            LoadPlaybackStartItems();
            PlaybackEndCombo.ItemsSource = playbackendoptions;
            PlaybackStartCombo.ItemsSource = playbackstartoptions;
        }


        private void LoadPlaybackStartItems()
        {
            // Start options are built from the enum and then trimmed depending on the connected
            // hardware.
            List<EffectPlaybackStart> ListPlaybackStart = Enum.GetValues(typeof(EffectPlaybackStart)).Cast<EffectPlaybackStart>().ToList();

            playbackstartoptions = new ObservableCollection<string>();
            foreach (EffectPlaybackStart item in ListPlaybackStart)
            {
                playbackstartoptions.Add(Ixtelin.Welbevia.Common.UtilityFunctions.GetLocalizedValue(item));
            }

            // Hide the onKeyPress option when no plugged device has buttons
            bool found = false;
            // The loop stops at the first device that reports buttons; for example, with two
            // devices where neither has buttons, found stays false and the entry at position 1 is
            // removed.
            foreach (Device plugedDevice in ApplicationSetting.GetApplicationSettingInstance().PlugedDevices)
            {
                if (DeviceHelper.GetDeviceInstance(plugedDevice).HasButtons)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                // Relies on that option sitting at position 1 in enum order, so
                // EffectPlaybackStart must have at least two values.
                playbackstartoptions.RemoveAt(1);
            }
        }

        private void refreshBtn_Click(object sender, RoutedEventArgs e)
        {

            // Reads Chroma_Wave_Default.xml from the UI settings folder, maps it into a new
            // WaveEffectProperties through MappingOnRefresh, and installs that as the selected
            // effect's properties; DataContext must be a ChromaStudioVM, or the casts below throw.
            // Incrementing ResetCount signals that a reset happened.
            XmlSerializer _deserializer = new XmlSerializer(typeof(WaveEffectPoperties_Serializable));
            StreamReader textReader = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\" + "Chroma_Wave_Default" + ".xml");
            WaveEffectPoperties_Serializable _obj = new WaveEffectPoperties_Serializable();
            _obj = (WaveEffectPoperties_Serializable)_deserializer.Deserialize(textReader);
            WaveEffectProperties _objProp = new WaveEffectProperties();
            _objProp.MappingOnRefresh(_obj);
            ((Ixtelin.Welbevia.ChromaStudioViewModel.ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = _objProp;
            ((Ixtelin.Welbevia.ChromaStudioViewModel.ChromaStudioVM)this.DataContext).StudioModel.ResetCount++;
        }

        /// <summary>
        /// Keeps the end list consistent with the start mode: the key-press end option is only
        /// offered while key-press is the start mode. When it is added back, it goes to the end of
        /// the list rather than to its enum position. Any exception is swallowed.
        /// </summary>
        private void PlaybackStartCombo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                ComboBox comb = sender as ComboBox;
                if (comb.SelectedItem != null && playbackendoptions != null)
                {
                    string OnKeyPresss = (string)comb.SelectedItem;

                    string onKeyPress_Localized_Start = Ixtelin.Welbevia.Common.UtilityFunctions.GetLocalizedValue(EffectPlaybackStart.OnKeyPress);
                    string onKeyPress_Localized_End = Ixtelin.Welbevia.Common.UtilityFunctions.GetLocalizedValue(EffectPlaybackEnd.OnKeyPress);
                    if (OnKeyPresss != onKeyPress_Localized_Start)
                    {
                        if (playbackendoptions.Any(p => p == onKeyPress_Localized_End))
                        {
                            string str = playbackendoptions.Where(p => p == onKeyPress_Localized_End).FirstOrDefault();
                            // Checked before Remove, because removing the selected item clears the
                            // combo's selection; the selection then falls back to the localized
                            // Never option.
                            bool wasSelected = (string)PlaybackEndCombo.SelectedItem == str;
                            playbackendoptions.Remove(str);
                            if (wasSelected)
                                PlaybackEndCombo.SelectedItem = Ixtelin.Welbevia.Common.UtilityFunctions.GetLocalizedValue(EffectPlaybackEnd.Never);
                        }
                    }
                    else
                    {
                        if (!playbackendoptions.Any(p => p == onKeyPress_Localized_End))
                        {
                            playbackendoptions.Add(onKeyPress_Localized_End);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Shows the cycle spinner only for the one-cycle end mode. When that mode is chosen, a
        /// Cycle above 100 is reset to 1; for example, 250 becomes 1, while 100 is left unchanged.
        /// Exceptions are logged together with the current device name.
        /// </summary>
        private void PlaybackEndCombo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                ComboBox comb = sender as ComboBox;
                if (comb.SelectedItem != null)
                {
                    string endMode = (string)comb.SelectedItem;
                    string localizedOneCycle = Ixtelin.Welbevia.Common.UtilityFunctions.GetLocalizedValue(EffectPlaybackEnd.OneCycle);
                    if (endMode == localizedOneCycle)
                    {
                        if (((WaveEffectProperties)(((Ixtelin.Welbevia.ChromaStudioViewModel.ChromaStudioVM)this.DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).Cycle > 100)
                        {
                            ((WaveEffectProperties)(((Ixtelin.Welbevia.ChromaStudioViewModel.ChromaStudioVM)this.DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).Cycle = 1;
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
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine +
                   "Exception: " + Environment.NewLine + ex.ToString());
            }
        }
        #endregion Private Methods
    }
}
