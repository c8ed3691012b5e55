/*
 * Main window that, on construction, merges a culture-specific string dictionary into its
 * resources, binds the mats list to the model's collection and selects the first entry. Hovering a
 * list item finds the entry with the same MatName in that collection, shows its title and image,
 * reveals the details panel and selects the item. Exceptions from hover handling and dictionary
 * loading are logged, not rethrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.BrameZa
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Private Members
        /// <summary>
        /// Its GetDummyBinding serves both as the list's DataContext and as the collection searched
        /// on hover.
        /// </summary>
        ZalriNo objZalriNoModel;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            SetLanguageDictionary();

            objZalriNoModel = new ZalriNo();
            IxtelinMatsList.DataContext = objZalriNoModel.GetDummyBinding;
            IxtelinMatsList.SelectedIndex = 0;
        }
        #endregion

        #region Private Methods
        private void IxtelinMatsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Mouse hover on the cell in the showcase
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxItem_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                ListBoxItem item = (ListBoxItem)sender;

                // The cast throws if the item's DataContext is not a ZalriNo; the catch below logs
                // it.
                string selectedMatName = ((ZalriNo)item.DataContext).MatName;

                // Matching is by name, so when names repeat the first matching entry supplies
                // title and image.
                foreach( ZalriNo obj in objZalriNoModel.GetDummyBinding)
                {
                    if(obj.MatName == selectedMatName)
                    {
                        IxtelinMatTitle.Text = obj.MatName;
                        // The image string may be a relative or absolute URI.
                        IxtelinMatImage.Source = new BitmapImage(new Uri(obj.MatImage.ToString() ?? "", UriKind.RelativeOrAbsolute));
                        DetailsList.Visibility = Visibility.Visible;
                        // Hovering also selects the item, so the selection follows the mouse.
                        IxtelinMatsList.SelectedItem = item.DataContext;
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Mouse Calibration: " + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Click event handler for close btn
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Set localization dictionary to the application resource
        /// </summary>
        private void SetLanguageDictionary()
        {
            try
            {
                string languageKey = Common.ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;

                // With a null or empty culture nothing is merged and the default resources stay in
                // effect.
                if (!string.IsNullOrEmpty(languageKey))
                {
                    // For example, a key of "de-DE" yields a URI ending in
                    // StringResources.de-DE.xaml in the CommonResources assembly.
                    string dictionaryUri = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + languageKey + ".xaml";

                    ResourceDictionary objResourceDictionary = new ResourceDictionary();
                    objResourceDictionary.Source = new Uri(dictionaryUri, UriKind.Absolute);

                    this.Resources.MergedDictionaries.Add(objResourceDictionary);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }
        #endregion
    }
}
