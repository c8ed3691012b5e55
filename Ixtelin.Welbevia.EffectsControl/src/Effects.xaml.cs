/*
 * A WPF user control that loads its XAML and then merges a string resource dictionary chosen by
 * the application's current culture into its own resources. Errors while loading that dictionary
 * are logged with the current device name instead of being thrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Ixtelin.Welbevia.EffectsControl
{
    /// <summary>
    /// This class encapsulates the effects control
    /// </summary>
    public partial class Effects : UserControl
    {
        public Effects()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, so the culture dictionary is added to resources the
            // XAML has already set up.
            SetLanguageDictionary();
        }
        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Sets the language dictionary of the user control
        /// </summary>
        private void SetLanguageDictionary()
        {
            try
            {
                var language = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                // With a null or empty culture, no dictionary is merged.
                if (!String.IsNullOrEmpty(language))
                {
                    // For example, culture "en-US" gives StringResources.en-US.xaml in the
                    // CommonResources assembly.
                    string file = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + language + ".xaml";
                    ResourceDictionary dictionary = new ResourceDictionary();
                    dictionary.Source = new Uri(file, UriKind.Absolute);
                    this.Resources.MergedDictionaries.Add(dictionary);
                }
            }
            catch (Exception ex)
            {
                // Logging here lets construction finish even when the dictionary cannot be loaded.
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }
    }
}
