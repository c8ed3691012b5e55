/*
 * A WPF properties panel for an audio meter effect. The constructor labels two expanders with
 * resource strings, and the control re-applies those labels on each language change while it is
 * loaded, subscribing on Loaded and unsubscribing on Unloaded. A refresh button reads default
 * settings from an XML file into a new properties object, which replaces the selected effect's
 * properties in the view model. A checkbox switches the gradient control on and off.
 */
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.EffectPropertiesBase;
using Ixtelin.Synpase3.AudioMeterEffectProperties;
using System.Windows;
using System.Xml.Serialization;

namespace Ixtelin.Welbevia.AudioMeterPropertiesControl
{
    /// <summary>
    /// Interaction logic for AudioMeterPropertiesControl.xaml
    /// </summary>
    public partial class AudioMeterPropertiesControl
    {
        public AudioMeterPropertiesControl()
        {
            this.InitializeComponent();
            // LanguageChange is static, so the handler is removed on Unloaded to keep the event
            // from holding this control after it leaves the tree.
            this.Loaded += AudioMeterPropertiesControl_Loaded;
            this.Unloaded += AudioMeterPropertiesControl_Unloaded;
            ColorExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("StarlightColorTT").ToString());
            PropExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("StarlightPropTT").ToString());
        }

        private void AudioMeterPropertiesControl_Unloaded(object sender, RoutedEventArgs e)
        {
           
            UtilityFunctions.LanguageChange -= UtilityFunctions_LanguageChanged;
        }

        private void AudioMeterPropertiesControl_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChanged;
        }

        private void UtilityFunctions_LanguageChanged()
        {

            // These are the same lookups as in the constructor, run again so the tags take the
            // newly active language's strings.
            ColorExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("StarlightColorTT").ToString());
            PropExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("StarlightPropTT").ToString());
        }

        private void refreshBtn_Click(object sender, RoutedEventArgs e)
        {
            XmlSerializer xs = new XmlSerializer(typeof(AudioMeterEffectProperties_Serializable));
            AudioMeterEffectProperties_Serializable savedProperties = new AudioMeterEffectProperties_Serializable(); 
            // The defaults file is read from the UI settings folder on every click, so edits to it
            // show on the next refresh.
            using (System.IO.StreamReader stream = new System.IO.StreamReader(UtilityFunctions.GetUISettingsPath() + @"\Chroma_AudioMeter_Default.xml"))
            {
                savedProperties = (AudioMeterEffectProperties_Serializable)xs.Deserialize(stream);
            }
            AudioMeterEffectProperties props = new AudioMeterEffectProperties();
            // The deserialized values are mapped into a fresh object, and ResetCount is raised
            // only after it replaces the selected effect's properties.
            props.MappingOnRefresh(savedProperties);
            ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = props;
            ((ChromaStudioVM)this.DataContext).StudioModel.ResetCount++;
        }

        private void DisplayCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Checking disables the gradient control and unchecking re-enables it, so these two
            // handlers must stay paired.
            gradctrl.IsEnabled=false;
        }

        private void DisplayCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            gradctrl.IsEnabled = true;
        }
    }
}
