/*
 * A WPF user control for static-effect properties that keeps a color expander's tag text in the
 * current language and lets a refresh button reload the default static-effect settings. The tag is
 * set at construction and again on each language-change event. The control subscribes to that
 * event on Loaded and unsubscribes on Unloaded. The refresh handler deserializes a default XML
 * file from the UI settings folder and assigns it to the selected effect of the selected profile
 * in the data context's studio model. It then increments the model's reset counter.
 */
using System.Windows;
using System.Windows.Controls;

using System.Xml.Serialization;
using System.IO;
using System.Windows.Threading;
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.LigthingStudioModel;
using Ixtelin.Welbevia.LightingEffectsModel;
using Ixtelin.Welbevia.EffectPropertiesBase;

using Ixtelin.Synpase3.StaticEffectProperties;

namespace Ixtelin.Synpase3.StaticEffectPropertiesControl
{
    /// <summary>
    /// Interaction logic for StaticEffectPropertiesControl.xaml
    /// </summary>
    public partial class StaticEffectPropertiesControl : UserControl
    {
        public StaticEffectPropertiesControl()
        {
            InitializeComponent();

            this.Loaded += StaticEffectPropertiesControl_Loaded;
            // Removing the handler on Unloaded stops the static event from keeping this control
            // alive and updating it after it leaves the tree.
            this.Unloaded += StaticEffectPropertiesControl_Unloaded;

            this.ColorExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("StaticColorTT").ToString());
       }

        void StaticEffectPropertiesControl_Unloaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange -= UtilityFunctions_LanguageChanged;
        }

        void StaticEffectPropertiesControl_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange += this.UtilityFunctions_LanguageChanged;
        }

        void UtilityFunctions_LanguageChanged()
        {
            this.ColorExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("StaticColorTT").ToString());
        }

        private void refreshBtn_Click(object sender, RoutedEventArgs e)
        {
            XmlSerializer xmlSer = new XmlSerializer(typeof(Ixtelin.Synpase3.StaticEffectProperties.StaticEffectProperties));
            // The file name is joined to the settings folder path with a backslash, so the folder
            // path is expected without a trailing separator.
            StreamReader xmlStreamReader = new StreamReader(Ixtelin.Welbevia.Common.UtilityFunctions.GetUISettingsPath() + "\\Chroma_Static_Default.xml");
            Ixtelin.Synpase3.StaticEffectProperties.StaticEffectProperties m_staticEffectProps = new Ixtelin.Synpase3.StaticEffectProperties.StaticEffectProperties();
            m_staticEffectProps = (Ixtelin.Synpase3.StaticEffectProperties.StaticEffectProperties)xmlSer.Deserialize(xmlStreamReader);

            ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = m_staticEffectProps;
            ((ChromaStudioVM)this.DataContext).StudioModel.ResetCount += 1;
        }
    }
}
