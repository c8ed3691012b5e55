/*
 * Builds a WPF user control that merges a culture-specific string dictionary into its own
 * resources when it is constructed. Its button handler reaches into the hosting window by element
 * name. It sets the tab menu's current plugin, then switches the plugin content area to tab index
 * 1.
 */
#pragma warning disable 1591

namespace Ixtelin.Welbevia.ChromaStudioInstallWidget
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using Ixtelin.Welbevia.Common;
    using Ixtelin.Welbevia.Model;
    using DynamicTabMenuControl;
    using Ixtelin.Welbevia.Logging;


    /// <summary>
    /// Interaction logic for ChromaStudioInstallWidget.xaml
    /// </summary>
    public partial class ChromaStudioInstallWidget : UserControl
    {
        public ChromaStudioInstallWidget()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the XAML-defined Resources already exist when the
            // culture dictionary is merged in.
            SetLanguageDictionary();
        }

        private void help_btn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SetLanguageDictionary()
        {
            try
            {
                string culture = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                // A null or empty culture merges nothing, leaving the control with the strings it
                // already resolves.
                if (!string.IsNullOrEmpty(culture))
                {
                    // The culture is spliced into the file name, e.g. "en-US" yields
                    // StringResources.en-US.xaml.
                    string resourceDictPath = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + culture + ".xaml";
                    ResourceDictionary dict = new ResourceDictionary();
                    dict.Source = new Uri(resourceDictPath, UriKind.Absolute);
                    this.Resources.MergedDictionaries.Add(dict);
                }
            }
            catch (Exception ex)
            {
                // Any load failure is logged and swallowed, so construction still succeeds without
                // the localized strings.
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        private void btnChroma_Click(object sender, RoutedEventArgs e)
        {
            Window parent = Window.GetWindow(this);
            // Both lookups need the hosting window to define these names; a missing element makes
            // the cast or member access throw.
            var tabMenu = (DynamicTabMenuControl.TabMenu)parent.FindName("MainTabMenu");
            ((ViewModel.TabMenuVM)tabMenu.DataContext).CurentPlugin = new PluginModel
            {
                Name = Application.Current.TryFindResource("topBarSynapse").ToString().ToUpper(),
                PluginCode = (from p in UtilityFunctions.pluginListDictionary
                              where p.Value == 0
                              select p.Key).FirstOrDefault(),
                Type = (from p in UtilityFunctions.pluginListDictionary
                       where p.Value == 0
                       select p.Key).FirstOrDefault()
            };

            // PluginCode and Type above both take the first key mapped to 0, or the type default
            // if none exists; this content must implement the navigation interface.
            var pluginContent = (ContentControl)parent.FindName("pluginContent");
            ((CommonNavigationalPropertiesInterface)pluginContent.Content).SelectedTab = 1;
        }

    }
}
