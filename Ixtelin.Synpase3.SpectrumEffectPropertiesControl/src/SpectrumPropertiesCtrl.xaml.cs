/*
 * A WPF user control for spectrum effect properties that shows a capitalized, localized resource
 * string in an expander's Tag. The Tag is refreshed on language changes only while the control is
 * loaded. A refresh button replaces the selected effect's properties with a default spectrum
 * settings XML file.
 */
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.LightingEffectsModel;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Synpase3.SpectrumEffectProperties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Ixtelin.Synpase3.SpectrumEffectPropertiesControl
{
    using SpectrumEffectProperties = Ixtelin.Synpase3.SpectrumEffectProperties.SpectrumEffectProperties;

    /// <summary>
    /// Interaction logic for SpectrumPropertiesCtrl.xaml
    /// </summary>
    public partial class SpectrumPropertiesCtrl : UserControl
    {
        public SpectrumPropertiesCtrl()
        {          
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(this.SpectrumPropertiesCtrl_Loaded);
            this.Unloaded += new RoutedEventHandler(this.SpectrumPropertiesCtrl_Unloaded);
            // Setting the Tag here gives it text before Loaded subscribes to language changes.
            PropExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("SpectrumPropTT").ToString());
        }

        private void SpectrumPropertiesCtrl_Unloaded(object sender, RoutedEventArgs e)
        {
            // LanguageChange is a static event on UtilityFunctions, so removing the handler on
            // Unloaded stops it from holding and calling this control.
            UtilityFunctions.LanguageChange -= UtilityFunctions_LanguageChanged;
        }

        private void SpectrumPropertiesCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChanged;    
        } 

        void UtilityFunctions_LanguageChanged()
        {
            // Repeats the constructor's lookup so the tag follows the newly chosen language.
            PropExpander.Tag = UtilityFunctions.FirstCharToUpper(Application.Current.TryFindResource("SpectrumPropTT").ToString());
        }
        private void refreshBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                XmlSerializer xmlSerializerProf = new XmlSerializer(typeof(SpectrumEffectProperties));
                // A failure to open or parse the file happens before any assignment, so it is
                // logged below and the current properties stay as they were.
                using (System.IO.StreamReader file = new System.IO.StreamReader(UtilityFunctions.GetUISettingsPath() + @"\Chroma_Spectrum_Default.xml"))
                {
                    SpectrumEffectProperties mPropSettings = new SpectrumEffectProperties();
                    mPropSettings = (SpectrumEffectProperties)xmlSerializerProf.Deserialize(file);
                    ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = mPropSettings;
                    ((ChromaStudioVM)DataContext).StudioModel.ResetCount++;
                }
            }
            catch (Exception Ex)
            {
                RzLogger.WriteLine("refreshBtn_Click :" + Ex.ToString());
            }            
        }
    }
}
