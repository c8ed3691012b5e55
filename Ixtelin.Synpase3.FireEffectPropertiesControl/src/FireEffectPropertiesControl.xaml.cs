/*
 * Hosts the fire effect's property editor, showing a localized, capitalized title on the color
 * expander. The control subscribes to the static language-change event while loaded so the title
 * follows language switches. The refresh button deserializes the default fire settings from XML,
 * puts them on the selected effect of the current lighting profile, and increments the studio
 * model's reset count.
 */
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Welbevia.Common;
using Ixtelin.Synpase3.FireEffectProperties;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Ixtelin.Synpase3.FireEffectPropertiesControl
{
    /// <summary>
    /// Interaction logic for FireEffectPropertiesControl.xaml
    /// </summary>
    public partial class FireEffectPropertiesControl : UserControl
    {
        public FireEffectPropertiesControl()
        {
            InitializeComponent();
            // Unloaded removes this handler, so the static event does not keep an unloaded control
            // referenced.
            this.Loaded += FireEffectPropertiesControl_Loaded;
            this.Unloaded += FireEffectPropertiesControl_Unloaded;
            // TryFindResource returns null for a missing key, so the resource FireColorTT must
            // exist or ToString throws.
            ColorExpander.Tag = Application.Current.TryFindResource("FireColorTT").ToString().FirstCharToUpper();
        }

        private void FireEffectPropertiesControl_Unloaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange -= UtilityFunctions_LanguageChanged;
        }

        private void FireEffectPropertiesControl_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChanged;
        }

        private void UtilityFunctions_LanguageChanged()
        {
            ColorExpander.Tag = Application.Current.TryFindResource("FireColorTT").ToString().FirstCharToUpper();
        }

        private void refreshBtn_Click(object sender, RoutedEventArgs e)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(FireEffectProperties.FireEffectProperties));
            StreamReader reader = new StreamReader(UtilityFunctions.GetUISettingsPath() + @"\Chroma_Fire_Default.xml");
            FireEffectProperties.FireEffectProperties i;
            // The DataContext must be a ChromaStudioVM, or the casts below throw.
            i = (FireEffectProperties.FireEffectProperties)serializer.Deserialize(reader);
            ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = i;
            ((ChromaStudioVM)this.DataContext).StudioModel.ResetCount++;
        }
    }
}
