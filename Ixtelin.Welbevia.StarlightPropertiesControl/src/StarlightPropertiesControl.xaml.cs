/*
 * A WPF user control that labels two expanders with localized strings, capitalized on their first
 * letter, and refreshes those labels whenever the static language-change event fires while the
 * control is loaded. A refresh button reads default effect settings from an XML file, maps them
 * onto a new properties object for the selected effect, and increments a reset counter. A checkbox
 * switches a gradient control off when checked and back on when unchecked.
 */
using System.Windows.Controls;
using Ixtelin.Welbevia.ChromaStudioViewModel;
using System.Windows;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.StarlightPropertiesControl
{
    /// <summary>
    /// Interaction logic for StarlightPropertiesControl.xaml
    /// </summary>
    public partial class StarlightPropertiesControl : UserControl
    {
        public StarlightPropertiesControl()
        {
            InitializeComponent();
            // Adding the handler on Loaded and removing it on Unloaded keeps the static event from
            // holding a reference to a control that has left the visual tree.
            Loaded += StarlightPropertiesControl_Loaded;
            Unloaded += StarlightPropertiesControl_Unloaded;
            ColorExpander.Tag = Application.Current.TryFindResource("StarlightColorTT").ToString().FirstCharToUpper();
            PropExpander.Tag = Application.Current.TryFindResource("StarlightPropTT").ToString().FirstCharToUpper();
        }

        private void StarlightPropertiesControl_Unloaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange -= UtilityFunctions_LanguageChanged;
        }

        private void StarlightPropertiesControl_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChanged;
        }

        /// <summary>
        /// Repeats the constructor's lookups so both tags pick up the newly active language
        /// resources.
        /// </summary>
        void UtilityFunctions_LanguageChanged()
        {
            ColorExpander.Tag = Application.Current.TryFindResource("StarlightColorTT").ToString().FirstCharToUpper();
            PropExpander.Tag = Application.Current.TryFindResource("StarlightPropTT").ToString().FirstCharToUpper();
        }

        private void refreshBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Xml.Serialization.XmlSerializer localSerializer = new System.Xml.Serialization.XmlSerializer(typeof(Synpase3.StarlightEffectProperties.StarlightEffectProperties_Serializable));
            System.IO.StreamReader sr = new System.IO.StreamReader(UtilityFunctions.GetUISettingsPath() + @"\Chroma_Starlight_Default.xml");
            Synpase3.StarlightEffectProperties.StarlightEffectProperties_Serializable localSettings = new Synpase3.StarlightEffectProperties.StarlightEffectProperties_Serializable();
            // The deserialized object replaces the empty instance created above.
            localSettings = (Synpase3.StarlightEffectProperties.StarlightEffectProperties_Serializable)localSerializer.Deserialize(sr);

            Synpase3.StarlightEffectProperties.StarlightEffectProperties localprop = new Synpase3.StarlightEffectProperties.StarlightEffectProperties();
            // The mapped object replaces the selected effect's Properties, and ResetCount is
            // incremented only after that replacement.
            localprop.MappingOnRefresh(localSettings);
            ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = localprop;
            ((ChromaStudioVM)this.DataContext).StudioModel.ResetCount++;
        }

        private void DisplayCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            gradctrl.IsEnabled = false;
        }

        private void DisplayCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            gradctrl.IsEnabled = true;
        }
    }
}
