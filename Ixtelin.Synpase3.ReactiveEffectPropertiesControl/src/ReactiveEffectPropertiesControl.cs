/*
 * A WPF control with two expanders whose Tag text comes from localized application resources, and
 * a button that restores the selected effect's reactive properties from an XML defaults file. The
 * tags are set once at construction and set again on each language change while the control is
 * loaded. The handler is attached on Loaded and detached on Unloaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Serialization;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Synpase3.ReactiveEffectProperties;
using System.IO;

namespace Ixtelin.Synpase3.ReactiveEffectPropertiesControl
{
    using ReactiveEffectProperties = Ixtelin.Synpase3.ReactiveEffectProperties.ReactiveEffectProperties;

    /// <summary>
    /// Interaction logic for ReactiveEffectPropertiesControl.xaml
    /// </summary>
    public partial class ReactiveEffectPropertiesControl : UserControl
    {
        public ReactiveEffectPropertiesControl()
        {
            InitializeComponent();
            this.Loaded += ReactiveEffectPropertiesControl_Loaded;
            this.Unloaded += ReactiveEffectPropertiesControl_Unloaded;
            // Both resource keys must exist, because TryFindResource returns null for a missing
            // key and ToString would then throw.
            ColorExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("ReactiveColorTT").ToString());
            PropExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("ReactivePropTT").ToString());
        }

        void ReactiveEffectPropertiesControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Detaching here stops the static event from calling this control, or keeping it
            // alive, after it leaves the visual tree.
            UtilityFunctions.LanguageChange -= UtilityFunctions_LanguageChanged;
        }

        void ReactiveEffectPropertiesControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChanged;
        }

        void UtilityFunctions_LanguageChanged()
        {
            // This repeats the constructor's lookups so the tags follow the current language.
            ColorExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("ReactiveColorTT").ToString());
            PropExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("ReactivePropTT").ToString());
        }

        private void refreshBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            XmlSerializer ded = new XmlSerializer(typeof(ReactiveEffectProperties));
            // The defaults file sits in the UI settings folder, and the reader rejects DTDs and
            // resolves no external resources.
            using (StreamReader readeruc = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\Chroma_Reactive_Default.xml"))
            using (XmlReader xmlReader = XmlReader.Create(readeruc, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                ReactiveEffectProperties contentuc = new ReactiveEffectProperties();
                // The DataContext must be a ChromaStudioVM, or the cast below throws. The defaults
                // replace the selected effect's properties, and ResetCount is then incremented.
                contentuc = (ReactiveEffectProperties)ded.Deserialize(xmlReader);

                ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = contentuc;
                ((ChromaStudioVM)this.DataContext).StudioModel.ResetCount++;
            }

        }



    }
}
