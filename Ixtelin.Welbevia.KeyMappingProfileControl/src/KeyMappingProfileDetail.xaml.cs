/*
 * Code-behind for a WPF control that shows key mapping profiles in a combo box, lets the user
 * rename the selected one in a text box in the same place, and offers profile actions in a popup.
 * The combo box and the text box swap visibility, so only one is shown at a time: edit shows the
 * text box, and Escape, Enter or losing focus bring the combo box back. Deleting takes two steps,
 * with a confirmation panel replacing the delete item until the delete button is pressed or the
 * actions button is checked again. Culture-specific strings are merged in at construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.KeyMappingProfileControl
{
    /// <summary>
    /// Interaction logic for KeyMappingProfileDetail.xaml
    /// </summary>
    public partial class KeyMappingProfileDetail : UserControl
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public KeyMappingProfileDetail()
        {
            InitializeComponent();
            Loaded += KeyMappingProfileDetail_Loaded;
            // Runs after InitializeComponent, so the merged strings are added to resources the
            // XAML has already set up.
            SetLanguageDictionary();
        }

        /// <summary>
        /// KeyMappingProfileDetail_Loaded - This is the load event
        /// </summary>
        private void KeyMappingProfileDetail_Loaded(object sender, RoutedEventArgs e)
        {
            // Each load starts in display mode, with the rename box hidden and keyboard focus on
            // the combo box.
            cmbKeyMappingProfile.Visibility = Visibility.Visible;
            txtEditKeyMappingProfile.Visibility = Visibility.Collapsed;

            cmbKeyMappingProfile.Focus();
        }

        /// <summary>
        /// This method is used for setting the language dictionary
        /// </summary>
        private void SetLanguageDictionary()
        {
            try
            {
                string sCurrentCulture = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;

                if (!string.IsNullOrEmpty(sCurrentCulture))
                {
                    // For a culture of "fr-FR" this builds a pack URI ending in
                    // StringResources.fr-FR.xaml. An empty culture skips the merge entirely.
                    string path = @"pack://application:,,,/Ixtelin.Welbevia.CommonControls;component/Strings/StringResources." + sCurrentCulture + @".xaml";

                    ResourceDictionary dictionary = new ResourceDictionary()
                    {
                        Source = new Uri(path, UriKind.Absolute)
                    };
                    // Any exception from reading the setting or loading the dictionary is caught
                    // below and ignored, so the control keeps its existing resources.
                    this.Resources.MergedDictionaries.Add(dictionary);
                }
            }
            catch (Exception)
            {

            }
        }

        #region "Events"

        /// <summary>
        /// rzAvatarPopItem_DeleteKeyMappingProfile_Click
        /// </summary>
        private void rzAvatarPopItem_DeleteKeyMappingProfile_Click(object sender, RoutedEventArgs e)
        {
            rzKeyMappingProfileActionsPop.IsOpen = false;
        }

        /// <summary>
        /// On edit click
        /// </summary>
        private void rzAvatarPopItem_EditKeyMappingProfile_Click(object sender, RoutedEventArgs e)
        {
            rzKeyMappingProfileActionsPop.IsOpen = false;

            cmbKeyMappingProfile.Visibility = Visibility.Collapsed;
            txtEditKeyMappingProfile.Visibility = Visibility.Visible;
            // Expects a selected profile, because its SelectedValue text is copied into the box
            // for renaming.
            txtEditKeyMappingProfile.Text = cmbKeyMappingProfile.SelectedValue.ToString();

            txtEditKeyMappingProfile.Focus();
            // Selecting the whole name lets the first keystroke replace it.
            txtEditKeyMappingProfile.SelectAll();
        }

        /// <summary>
        /// On key down
        /// </summary>
        private void txtEditKeyMappingProfile_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Binds at run time, so the DataContext must expose a settable IsEscapeKey
                // property or the call throws.
                dynamic aa = this.DataContext;
                aa.IsEscapeKey = true;

                cmbKeyMappingProfile.Visibility = Visibility.Visible;
                txtEditKeyMappingProfile.Visibility = Visibility.Collapsed;

                cmbKeyMappingProfile.Focus();
            }

            // Unlike Escape, Enter is marked handled, so the key stops routing past the text box.
            if (e.Key == Key.Return)
            {
                cmbKeyMappingProfile.Visibility = Visibility.Visible;
                txtEditKeyMappingProfile.Visibility = Visibility.Collapsed;

                cmbKeyMappingProfile.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// On Lost focus
        /// </summary>
        private void txtEditKeyMappingProfile_LostFocus(object sender, RoutedEventArgs e)
        {
            // Also runs when Escape or Enter move focus to the combo box, which repeats the same
            // swap.
            cmbKeyMappingProfile.Visibility = Visibility.Visible;
            txtEditKeyMappingProfile.Visibility = Visibility.Collapsed;

            cmbKeyMappingProfile.Focus();
        }

        /// <summary>
        /// On add profile click
        /// </summary>
        private void rzAvatarPopItem_AddProfile_Click(object sender, RoutedEventArgs e)
        {
            rzKeyMappingProfileActionsPop.IsOpen = false;
        }

        /// <summary>
        /// On duplicate click
        /// </summary>
        private void rzAvatarPopItem_Duplicate_Click(object sender, RoutedEventArgs e)
        {
            rzKeyMappingProfileActionsPop.IsOpen = false;
        }

        /// <summary>
        /// On delete profile click
        /// </summary>
        private void rzAvatarPopItem_DeleteProfile_Click(object sender, RoutedEventArgs e)
        {
            stcDeleteConfirmation.Visibility = Visibility.Visible;
            // Hides the delete item while the confirmation panel is shown, so the two are never
            // visible together.
            rzAvatarPopItem_DeleteProfile.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// On button delete profile
        /// </summary>
        private void btnDeleteProfile_Click(object sender, RoutedEventArgs e)
        {
            stcDeleteConfirmation.Visibility = Visibility.Collapsed;
            rzAvatarPopItem_DeleteProfile.Visibility = Visibility.Visible;

            rzKeyMappingProfileActionsPop.IsOpen = false;
        }

        /// <summary>
        /// On checked
        /// </summary>
        private void btnActions_Checked(object sender, RoutedEventArgs e)
        {
            // Resets the two-step delete each time the actions button is checked, so the popup
            // always reopens on the first step.
            stcDeleteConfirmation.Visibility = Visibility.Collapsed;
            rzAvatarPopItem_DeleteProfile.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// On Preview key
        /// </summary>
        private void cmbKeyMappingProfile_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Swallows every key before the combo box sees it, so the selection cannot be changed
            // from the keyboard.
            e.Handled = true;
        }

        /// <summary>
        /// On mouse wheel
        /// </summary>
        private void cmbKeyMappingProfile_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Stops the mouse wheel from scrolling through profiles in the same way.
            e.Handled = true;
        }
        #endregion
    }
}
