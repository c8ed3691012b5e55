/*
 * Runs the actions offered for each entry of the profile list: inline rename, duplicate, delete
 * confirmation, export and import. Most handlers climb from the clicked element to the entry's
 * Grid and then find named siblings such as "profileFirstPanel", "profileName", "txtEditProfile",
 * "optionsBtn" and "deletePanel". Entries are either ProfileAndLinkedGames, saved through a
 * ProfileControllerClient, or ChromaEffectAndLinkedGames, saved through
 * objLightingControllerClient. After a rename or duplicate, the matching collection is rebuilt
 * sorted by name and reassigned to deviceProfiles.ItemsSource. The shared isEscapeKeyPressed flag
 * links the key and focus handlers: Escape sets it so a later LostFocus does not save, and
 * starting an edit clears it.
 */
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.LinkedGamesModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ixtelin.ValtaRio.UI
{
    /// <summary>
    /// Interaction logic for MainControl.xaml
    /// </summary>
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface
    {
        #region Edit Profile Events

        #region Rename Profile

        /// <summary>
        /// Starts a rename from the options popup. The sender sits in StackPanel, then Border, then
        /// Popup, then the entry Grid. From that Grid the handler hides the "profileName" TextBlock
        /// and shows the "txtEditProfile" TextBox filled with the current name.
        /// </summary>
        private void RenameTextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Cleared so that leaving the TextBox commits the new name unless Escape is pressed
            // during this edit.
            isEscapeKeyPressed = false;

            TextBlock txtBlock = ((Grid)((Popup)((Border)((StackPanel)((TextBlock)sender).Parent).Parent).Parent).Parent).Children.OfType<StackPanel>()
                .First(p => p.Name == "profileFirstPanel").Children.OfType<TextBlock>()
                .First(p => p.Name == "profileName");
            if (txtBlock != null)
                txtBlock.Visibility = System.Windows.Visibility.Collapsed;
            TextBox txtBox = ((Grid)((Popup)((Border)((StackPanel)((TextBlock)sender).Parent).Parent).Parent).Parent).Children.OfType<StackPanel>()
                .First(p => p.Name == "profileFirstPanel").Children.OfType<TextBox>()
                .First(p => p.Name == "txtEditProfile");
            if (txtBox != null)
                txtBox.Visibility = System.Windows.Visibility.Visible;
            txtBox.Text = txtBlock.Text;
            // Focus is queued at Input priority so it runs after the TextBox has actually become
            // visible; a collapsed element cannot take keyboard focus.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(delegate ()
            {
                txtBox.Focus();
                Keyboard.Focus(txtBox);
            }));
            // Selecting the whole name means the first keystroke replaces it.
            txtBox.SelectAll();
        }

        /// <summary>
        /// Escape cancels the edit and Return commits it. Here the TextBox's parent is
        /// "profileFirstPanel" itself, so the Grid is only two levels up.
        /// </summary>
        private void txtEditProfile_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                TextBlock txtBlock = ((Grid)((StackPanel)((TextBox)sender).Parent).Parent).Children.OfType<StackPanel>()
                    .First(p => p.Name == "profileFirstPanel").Children.OfType<TextBlock>()
                    .First(p => p.Name == "profileName");
                TextBox txtBox = ((Grid)((StackPanel)((TextBox)sender).Parent).Parent).Children.OfType<StackPanel>()
                    .First(p => p.Name == "profileFirstPanel").Children.OfType<TextBox>()
                    .First(p => p.Name == "txtEditProfile");
                if (txtBlock != null)
                    txtBlock.Visibility = System.Windows.Visibility.Visible;
                if (txtBox != null)
                    txtBox.Visibility = System.Windows.Visibility.Collapsed;
                // Marks the edit as cancelled so txtEditProfile_LostFocus skips EditProfile and
                // the typed text is discarded.
                isEscapeKeyPressed = true;
            }
            if (e.Key == Key.Return)
            {
                TextBlock txtBlock = ((Grid)((StackPanel)((TextBox)sender).Parent).Parent).Children.OfType<StackPanel>()
                    .First(p => p.Name == "profileFirstPanel").Children.OfType<TextBlock>()
                    .First(p => p.Name == "profileName");
                TextBox txtBox = ((Grid)((StackPanel)((TextBox)sender).Parent).Parent).Children.OfType<StackPanel>()
                    .First(p => p.Name == "profileFirstPanel").Children.OfType<TextBox>()
                    .First(p => p.Name == "txtEditProfile");
                // Saved before the controls swap back. If LostFocus then runs EditProfile again
                // with the same text, the duplicate-name check finds the name already in the
                // collection and returns, so no second rename is sent.
                EditProfile(txtBlock, txtBox.Text);
                if (txtBlock != null)
                    txtBlock.Visibility = System.Windows.Visibility.Visible;
                if (txtBox != null)
                    txtBox.Visibility = System.Windows.Visibility.Collapsed;
                Keyboard.ClearFocus();
                // Marks the Return key as handled so it stops routing any further.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Commits a rename. The branch is chosen by the type of deviceProfiles.SelectedItem, but
        /// the object renamed is txtBlock.DataContext. The name is trimmed and rejected if empty or
        /// already used in the same collection. Otherwise the model is updated and the backend is
        /// told, and unless an add is in progress the list is re-sorted.
        /// </summary>
        private void EditProfile(TextBlock txtBlock, string name)
        {
            name = name.Trim();
            if (deviceProfiles.SelectedItem is ProfileAndLinkedGames)
            {
                // Equals is case-sensitive, so "fps" can sit beside "FPS". The entry's own name
                // also counts: renaming "Game" to " Game " trims to "Game", matches itself and
                // returns without a call.
                if (profileAndLinkedGames.Where(p => p.ObjProfile.Name.Equals(name)).Count() > 0 || name == "")
                    return;
                ProfileControllerClient objClient = new ProfileControllerClient();
                ((ProfileAndLinkedGames)txtBlock.DataContext).ObjProfile.Name = name;
                objClient.Rename(((ProfileAndLinkedGames)txtBlock.DataContext).ObjProfile);

                // While isAddProfileInProgress is set, the list keeps its current order. Otherwise
                // a new sorted collection replaces the field and ItemsSource, so any code holding
                // the old collection reference no longer sees later changes.
                if (!isAddProfileInProgress)
                {
                    profileAndLinkedGames = new ObservableCollection<ProfileAndLinkedGames>(profileAndLinkedGames.OrderBy(x => x.ObjProfile.Name).ToList());
                    deviceProfiles.ItemsSource = profileAndLinkedGames;
                }
            }
            else if (deviceProfiles.SelectedItem is ChromaEffectAndLinkedGames)
            {
                if (chromaEffectAndLinkedGames.Where(p => p.ObjProfile.Name.Equals(name)).Count() > 0 || name == "")
                    return;
                ChromaEffectAndLinkedGames objChromaEffectAndLinkedGames = new ChromaEffectAndLinkedGames();
                ((ChromaEffectAndLinkedGames)txtBlock.DataContext).ObjProfile.Name = name;
                // Lighting effects are renamed on the backend by Guid plus the new name, rather
                // than by sending the whole object.
                objLightingControllerClient.RenameLightPacs(((ChromaEffectAndLinkedGames)txtBlock.DataContext).ObjProfile.Guid, name);
                if (!isAddProfileInProgress)
                {
                    chromaEffectAndLinkedGames = new ObservableCollection<ChromaEffectAndLinkedGames>(chromaEffectAndLinkedGames.OrderBy(x => x.ObjProfile.Name).ToList());
                    deviceProfiles.ItemsSource = chromaEffectAndLinkedGames;
                }
            }
        }

        /// <summary>
        /// Commits the edit when focus leaves the TextBox, except after Escape. Visibility is
        /// restored the same way as for Return.
        /// </summary>
        private void txtEditProfile_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEscapeKeyPressed)
            {
                TextBlock txtBlock = ((Grid)((StackPanel)((TextBox)sender).Parent).Parent).Children.OfType<StackPanel>()
                    .First(p => p.Name == "profileFirstPanel").Children.OfType<TextBlock>()
                    .First(p => p.Name == "profileName");
                TextBox txtBox = ((Grid)((StackPanel)((TextBox)sender).Parent).Parent).Children.OfType<StackPanel>()
                    .First(p => p.Name == "profileFirstPanel").Children.OfType<TextBox>()
                    .First(p => p.Name == "txtEditProfile");
                EditProfile(txtBlock, txtBox.Text);
                if (txtBlock != null)
                    txtBlock.Visibility = System.Windows.Visibility.Visible;
                if (txtBox != null)
                    txtBox.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A double-click on the name starts the same inline edit. The TextBlock's parent already
        /// holds the TextBox, so no climb to the Grid is needed.
        /// </summary>
        private void profileName_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount == 2)
            {
                // Reset for the same reason as in RenameTextBlock_MouseLeftButtonDown, so the edit
                // commits on LostFocus.
                isEscapeKeyPressed = false;
                ((TextBlock)sender).Visibility = System.Windows.Visibility.Collapsed;
                TextBox txtBox = ((StackPanel)((TextBlock)sender).Parent).Children.OfType<TextBox>()
                    .First(p => p.Name == "txtEditProfile");
                if (txtBox != null)
                    txtBox.Visibility = System.Windows.Visibility.Visible;
                txtBox.Text = ((TextBlock)sender).Text;
                // Deferred focus, as in RenameTextBlock_MouseLeftButtonDown, because the TextBox
                // was just made visible.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(delegate ()
                {
                    txtBox.Focus();
                    Keyboard.Focus(txtBox);
                }));
                txtBox.SelectAll();
            }
        }

        #endregion

        #region Duplicate Profile

        /// <summary>
        /// Duplicates the clicked entry. The branch is chosen by the sender's DataContext type, and
        /// the backend creates or stores the copy before the list is changed.
        /// </summary>
        private async void DuplicateTextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock txtBlock = (TextBlock)sender;
            if (txtBlock.DataContext is ProfileAndLinkedGames)
            {
                // Continues only when the current collection holds a profile with this name. For
                // example, an entry whose name is absent from profileAndLinkedGames is ignored.
                if (profileAndLinkedGames.Where(p => p.ObjProfile.Name.Equals(((ProfileAndLinkedGames)txtBlock.DataContext).ObjProfile.Name)).Count() == 0)
                    return;
                // The controller builds the duplicate, then Set stores it. The returned object
                // becomes the new list entry.
                Contract.Common.Profile duplicatedProfile = objProfileControllerClient.Duplicate(((ProfileAndLinkedGames)txtBlock.DataContext).ObjProfile);
                objProfileControllerClient.Set(duplicatedProfile);

                // Appended first and then sorted into place by the rebuild below.
                profileAndLinkedGames.Add(new ProfileAndLinkedGames());
                profileAndLinkedGames[profileAndLinkedGames.Count - 1].ObjProfile = duplicatedProfile;
                profileAndLinkedGames = new ObservableCollection<ProfileAndLinkedGames>(profileAndLinkedGames.OrderBy(x => x.ObjProfile.Name).ToList());
                deviceProfiles.ItemsSource = profileAndLinkedGames;
            }
            else if (txtBlock.DataContext is ChromaEffectAndLinkedGames)
            {
                ChromaEffectAndLinkedGames objChromaEffectAndLinkedGames = (ChromaEffectAndLinkedGames)txtBlock.DataContext;
                if (objChromaEffectAndLinkedGames.ObjProfile == null)
                    return;

                // The clone's Guid is reset to Guid.Empty and its name is passed through
                // GetNewCopiedName, so the copy does not carry the source's identity or name.
                Contract.LightingEffectsLib.LightingEffects duplicatedProfile = objChromaEffectAndLinkedGames.ObjProfile.Clone();
                duplicatedProfile.Guid = Guid.Empty;
                duplicatedProfile.Name = ChromaUtilityHelper.GetNewCopiedName(duplicatedProfile.Name);

                try
                {
                    await objLightingControllerClient.SetAsync(duplicatedProfile);
                    // After saving, the active light pac is read back and used as the list entry,
                    // so the entry holds what the controller returns rather than the local clone.
                    duplicatedProfile = await objLightingControllerClient.GetActiveLightPac();
                }
                catch (Exception E)
                {
                    // A failed save or read-back is logged with the device name and the inner
                    // exception when there is one. The method then returns before the list is
                    // touched.
                    Welbevia.Logging.RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + System.Environment.NewLine + "Stack Trace: " + System.Environment.NewLine + (E.InnerException ?? E).ToString());
                    return;
                }
                chromaEffectAndLinkedGames.Add(new ChromaEffectAndLinkedGames());
                chromaEffectAndLinkedGames[chromaEffectAndLinkedGames.Count - 1].ObjProfile = duplicatedProfile;
                // Same rebuild as after a rename, but without the isAddProfileInProgress check.
                chromaEffectAndLinkedGames = new ObservableCollection<ChromaEffectAndLinkedGames>(chromaEffectAndLinkedGames.OrderBy(x => x.ObjProfile.Name).ToList());
                deviceProfiles.ItemsSource = chromaEffectAndLinkedGames;
            }
        }

        #endregion

        #region Delete Profile

        /// <summary>
        /// Removes nothing itself. It swaps the entry's options button for its "deletePanel" so the
        /// user sees a confirmation step, using the same climb to the entry Grid as the rename
        /// handler.
        /// </summary>
        private void DelTextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button optionsBtn = ((Grid)((Popup)((Border)((StackPanel)((TextBlock)sender).Parent).Parent).Parent).Parent).Children.OfType<Button>()
                .First(p => p.Name == "optionsBtn");
            if (optionsBtn != null)
                optionsBtn.Visibility = System.Windows.Visibility.Collapsed;

            StackPanel deletePanel = ((Grid)((Popup)((Border)((StackPanel)((TextBlock)sender).Parent).Parent).Parent).Parent).Children.OfType<StackPanel>()
                .First(p => p.Name == "deletePanel");
            if (deletePanel != null)
                deletePanel.Visibility = System.Windows.Visibility.Visible;
        }

        #endregion

        #region Export Profile

        /// <summary>
        /// Opens the export window matching the entry type, closes the options popup and shows the
        /// window modelessly, owned by and centred over the main window. Any exception is logged
        /// instead of propagating.
        /// </summary>
        private void ExportTextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextBlock txtBlock = sender as TextBlock;
                if (txtBlock.DataContext is ChromaEffectAndLinkedGames)
                {
                    Ixtelin.Welbevia.LightpacExportWindow.MainWindow exportWindow = new Ixtelin.Welbevia.LightpacExportWindow.MainWindow();
                    // The lighting export window gets a LightingStudioProfile built only from the
                    // effect's name and its Guid as Id.
                    Ixtelin.Welbevia.LigthingStudioModel.LightingStudioProfile newProfile = new Ixtelin.Welbevia.LigthingStudioModel.LightingStudioProfile();
                    newProfile.ProfileName = ((ChromaEffectAndLinkedGames)txtBlock.DataContext).ObjProfile.Name;
                    newProfile.Id = ((ChromaEffectAndLinkedGames)txtBlock.DataContext).ObjProfile.Guid;
                    exportWindow.ActiveProfile = newProfile;

                    Popup exportPopUpControl = (Popup)((Border)((StackPanel)txtBlock.Parent).Parent).Parent;
                    if (exportPopUpControl != null)
                        exportPopUpControl.IsOpen = false;

                    exportWindow.Owner = Application.Current.MainWindow;
                    SetPositionOnScreenAndDisplayOverlay(exportWindow);
                    exportWindow.Show();
                }
                else if (txtBlock.DataContext is ProfileAndLinkedGames)
                {
                    Ixtelin.Welbevia.ExportWindow.MainWindow exportWindow = new Ixtelin.Welbevia.ExportWindow.MainWindow();
                    // The profile export window also needs the backend device for currentPlugin,
                    // in addition to the profile itself.
                    exportWindow.Device = GetBackendDeviceObjectFromPlugin(currentPlugin);

                    if (txtBlock.DataContext != null && txtBlock.DataContext is ProfileAndLinkedGames)
                        exportWindow.ActiveProfile = ((ProfileAndLinkedGames)txtBlock.DataContext).ObjProfile;
                    Popup exportPopUpControl = (Popup)((Border)((StackPanel)txtBlock.Parent).Parent).Parent;
                    if (exportPopUpControl != null)
                        exportPopUpControl.IsOpen = false;

                    exportWindow.Owner = Application.Current.MainWindow;
                    SetPositionOnScreenAndDisplayOverlay(exportWindow);
                    exportWindow.Show();
                }
                // Reached only when no exception occurred, so a failed export leaves the click
                // unhandled.
                e.Handled = true;
            }
            catch (Exception E)
            {
                Welbevia.Logging.RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + System.Environment.NewLine + "Stack Trace: " + System.Environment.NewLine + (E.InnerException ?? E).ToString());
            }
        }

        #endregion

        #region Import Profile

        /// <summary>
        /// Picks the lighting import window when currentPlugin's PluginCode equals the chroma
        /// module constant, ignoring case, and the general import window otherwise. Both windows
        /// are owned by the main window, centred with the overlay shown, and report back through
        /// ObjImportWindow_Closed.
        /// </summary>
        private void ImportProfileBtn_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (currentPlugin.PluginCode.ToLower() == Constants.IXTELIN_CHROMA_MODULE.ToLower())
                {
                    Ixtelin.Welbevia.LightpacImportWindow.MainWindow objImportWindow = new Ixtelin.Welbevia.LightpacImportWindow.MainWindow();
                    objImportWindow.Owner = Application.Current.MainWindow;
                    // The lambda captures the window, so IsProfilesImported is read when the
                    // window closes rather than when the handler is attached.
                    objImportWindow.Closed += (s, args) => ObjImportWindow_Closed(s, args, objImportWindow.IsProfilesImported);
                    SetPositionOnScreenAndDisplayOverlay(objImportWindow);
                    objImportWindow.Show();
                }
                else
                {
                    Ixtelin.Welbevia.ImportWindow.MainWindow objImportWindow = new Ixtelin.Welbevia.ImportWindow.MainWindow();
                    objImportWindow.Device = GetBackendDeviceObjectFromPlugin(currentPlugin);
                    objImportWindow.Owner = Application.Current.MainWindow;
                    SetPositionOnScreenAndDisplayOverlay(objImportWindow);
                    objImportWindow.Closed += (s, args) => ObjImportWindow_Closed(s, args, objImportWindow.IsProfilesImported);
                    objImportWindow.Show();
                }
            }
            catch (Exception E)
            {
                Welbevia.Logging.RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + System.Environment.NewLine + "Stack Trace: " + System.Environment.NewLine + (E.InnerException ?? E).ToString());
            }
        }

        /// <summary>
        /// Reloads the profile list only when the closed import window reports that profiles were
        /// imported. Because the method is async void, errors from ReloadProfiles are not returned
        /// to the caller.
        /// </summary>
        private async void ObjImportWindow_Closed(object sender, EventArgs e, bool isProfilesImported)
        {
            if (isProfilesImported)
            {
                await ReloadProfiles();
            }
        }

        #endregion

        /// <summary>
        /// Centres a window over the main window's client area and shows the overlay border.
        /// PointToScreen gives the client origin in device pixels, and TransformFromDevice converts
        /// it to the device-independent units used by Top and Left. The calculation uses the
        /// window's Width and Height, so these must be set before the call.
        /// </summary>
        private void SetPositionOnScreenAndDisplayOverlay(Window window)
        {
            System.Windows.Point pointRelativeToClient = Application.Current.MainWindow.PointToScreen(new System.Windows.Point(0, 0));
            System.Windows.Point transFormedPoint = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformFromDevice.Transform(pointRelativeToClient);
            // Example: main window 1000 by 600 with origin (100, 50) and dialog 400 by 300 gives
            // Top 300 − 150 + 50 = 200 and Left 500 − 200 + 100 = 400.
            window.Top = Application.Current.MainWindow.ActualHeight / 2 - window.Height / 2 + transFormedPoint.Y;
            window.Left = Application.Current.MainWindow.ActualWidth / 2 - window.Width / 2 + transFormedPoint.X;
            // The overlay is looked up by name on the main window and only made visible here.
            // Nothing in this method hides it again.
            Border borderControl = (Border)Application.Current.MainWindow.FindName("profilesOverlayBorder");
            if (borderControl != null)
                borderControl.Visibility = Visibility.Visible;
        }

        #endregion
    }
}
