/*
 * Handles the main control's events: wiring at load, keeping the profile list and the selected
 * profile in step across the customize, lighting and performance tabs, and recording key presses
 * from a global keyboard hook while a keyboard button assignment is being edited. It also opens a
 * button's actions when the view model's ButtonActionName changes, and drives the help tooltip and
 * the save-remapped dialog. Handlers share the view model in objCharlotteVM and DataContext, the
 * last saved profile in objCurrentSelectedProfile, and the key-capture fields scanCode,
 * virtualKey, modifier, extendedKey, pressedKeyName and originalCombination. Key down must run
 * before key up, because key up shows the name that key down stored in originalCombination.
 */
using Gma.System.MouseKeyHook;
using Microsoft.Win32;
using Ixtelin.Welbevia.ButtonAssignment;
using Ixtelin.Welbevia.ButtonAssignmentFunctionHelper;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.CommonResources;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModel;
using Welbevia.Macros.Common;
using Welbevia.Macros.Common.Utilities;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Xaml;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using Keys = System.Windows.Forms.Keys;
using Contract.Common;

namespace Ixtelin.Charlotte.UI
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Markup;
    using System.Windows.Threading;
    using Contract.Common;
    using Contract.MappingsLib;
    using Ixtelin.Welbevia.Common;
    using Ixtelin.Welbevia.CommonResources;
    using Ixtelin.Welbevia.Configurator.Plugins;
    using Ixtelin.Welbevia.TurboMode;
    using Ixtelin.Welbevia.LightingEffects;
    using UtilityFunctions = Ixtelin.Welbevia.Common.UtilityFunctions;
    using Gma.System.MouseKeyHook;

    /// <summary>The main control xaml.cs is used to handle all the event functions</summary>
    /// <seealso cref="Ixtelin.Welbevia.Common.CommonNavigationalPropertiesInterface"/>
    /// <seealso cref="Ixtelin.Welbevia.Common.IMacro"/>
    public partial class MainControl : System.Windows.Controls.UserControl, CommonNavigationalPropertiesInterface, IMacro
    {
        #region Events

        /// <summary>Maincontrol loaded.Will be executed on load of the main control</summary>
        /// <param name="sender">Sender element</param>
        /// <param name="e">RoutedEventArgs</param>
        private void MainControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Timing entries at start and end bracket the load work; the customize view is
            // inserted at index 0 so it sits ahead of any children MainStack already has.
            RzLogger.UIPerformanceTimeLog("MainControl_Loaded Start");
            //Ixtelin Charlotte View Added to Control
            (this.FindName("MainStack") as StackPanel).Children.Insert(0, (UIElement)this.CharlotteCustomizeViewControl);

            // Both handlers call AssignmentBinding on the customize view, so changes to gaming
            // mode or function-key mode refresh the shown button assignments.
            this.GamingModeControl.UpdateDisableKeys += this.GamingModeControl_UpdateDisableKeys;
            this.FunctionKeyControl.FunctionKeyModeChanged += this.FunctionKeyControl_FunctionKeyModeChanged;

            // The customize profile dropdown raises ReloadProfiles to merge newly stored profiles
            // into the list; the lighting and performance dropdowns get the same handler only once
            // their tab is shown after a profile change.
            this.custProfile.ReloadProfiles += this.ReloadProfiles;

         
            // The Hypershift popup and its animation are made visible only when the first-load
            // setting is true; nothing in this handler clears that setting.
            if (ApplicationSetting.GetApplicationSettingInstance().IsHypershiftFirstLoad)
            {
                this.popUpIxtelinHypershift.Visibility = Visibility.Visible;
                this.animationIxtelinHypershift.Visibility = Visibility.Visible;
            }
            RzLogger.UIPerformanceTimeLog("MainControl_Loaded End");
        }
        /// <summary>
        /// Merges profiles stored for the current device into the view model list and re-sorts it,
        /// adding profiles but never removing any. In basic mode it does nothing.
        /// </summary>
        private void ReloadProfiles()
        {
            // Basic mode skips the whole refresh, so the profile list keeps whatever it already
            // holds.
            if(!ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
            {
                // Get latest profile list
                objProfileList = objProfileControllerClient.GetProfilesByDeviceHandle(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);
                // Except keeps fetched profiles not found among the DeviceProfile values already
                // listed, so only new ones get wrapped. Example: the list holds A and C, the store
                // returns A, B and C, and only B is added.
                foreach (Profile newProfile in objProfileList.Except(objCharlotteVM.GetProfileList.Select(x => x.DeviceProfile)).ToList())
                {
                    CharlotteProfile objProfile = new CharlotteProfile()
                    {
                        DeviceProfile = newProfile,
                        ProfileNameLocal = newProfile.Name,
                    };

                    // New entries go into GetCharlotte.GetProfileList; afterwards GetProfileList
                    // is replaced by a new collection ordered by ProfileNameLocal, so A, C, B
                    // becomes A, B, C.
                    objCharlotteVM.GetCharlotte.GetProfileList.Add(objProfile);
                }

                // Order profile by name
                objCharlotteVM.GetProfileList = new ObservableCollection<CharlotteProfile>(objCharlotteVM.GetCharlotte.GetProfileList.OrderBy(o => o.ProfileNameLocal));
            }         
        }

        /// <summary>Gaming mode disabled keys changed.Updates the gaming mode of the selected profile</summary>
        /// <param name="state">Gaming mode state</param>
        /// <param name="windowsKey">Windows key disabled</param>
        /// <param name="isAltTabKey">Alt + Tab disabled</param>
        /// <param name="isAltF4Key">Alt + F4 disabled</param>
        /// <param name="isGameRunning">Game running</param>
        private void GamingModeControl_UpdateDisableKeys(int state, bool windowsKey, bool isAltTabKey, bool isAltF4Key, bool isGameRunning)
        {
            // All four gaming mode values are stored on the selected profile first;
            // UpdateDisabledKeys then receives only the game-running flag, and the assignment view
            // is rebound last.
            this.objCharlotteVM.SelectedProfile.GetGamingMode.GamingModeState = state;
            this.objCharlotteVM.SelectedProfile.GetGamingMode.IsDisableWindowsKey = windowsKey;
            this.objCharlotteVM.SelectedProfile.GetGamingMode.IsDisableAltTab = isAltTabKey;
            this.objCharlotteVM.SelectedProfile.GetGamingMode.IsDisableAltF4 = isAltF4Key;
            this.UpdateDisabledKeys(isGameRunning);
            try
            {
                // Any exception from rebinding is swallowed, so the gaming mode values stored
                // above stay in place even if the view does not refresh.
                this.CharlotteCustomizeViewControl.AssignmentBinding();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Function key mode changed.Refreshes the button assignments</summary>
        private void FunctionKeyControl_FunctionKeyModeChanged()
        {
            try
            {
                // Rebinding redraws the button assignments for the new function-key mode; an
                // exception here is swallowed and the handler simply returns.
                this.CharlotteCustomizeViewControl.AssignmentBinding();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>decCharlotte On Profile Changed.Will be executed  when one profile is changed</summary>
        /// <param name="device">CurrentDevice</param>
        /// <param name="guid">guid</param>
        private void Dec_OnProfileChanged(Contract.Common.Device device, Guid guid)
        {
            // Invoke runs the body on the application's UI thread and blocks the caller until it
            // ends, because the body changes controls and their view models.
            Application.Current.Dispatcher.Invoke(
            new Action(
            () =>
            {
                // The profile is applied only while a tab of the plugin sub-menu is selected;
                // otherwise the change is ignored.
                if (this.tbPluginSubMenu.SelectedItem != null)
                {
                    // The profile is found by ProfileId and the first match wins; when no listed
                    // profile has the guid, nothing changes.
                    CharlotteProfile selectedProfile = ((CharlotteVM)this.DataContext).GetCharlotte.GetProfileList.FirstOrDefault(p => p.DeviceProfile.ProfileId == guid);

                    if (selectedProfile != null)
                    {
                        ((CharlotteVM)this.DataContext).GetCharlotte.SelectedProfile = selectedProfile;
                        // Each of the three dropdowns gets both its view model's SelectedProfile
                        // and a SetProfile call by name, so the customize, lighting and
                        // performance tabs all show the same profile.
                        this.custProfile.SetProfile(selectedProfile.DeviceProfile.Name);

                        ((CharlotteVM)this.profileDropdownLighting.DataContext).GetCharlotte.SelectedProfile = selectedProfile;
                        this.profileDropdownLighting.SetProfile(selectedProfile.DeviceProfile.Name);

                        ((CharlotteVM)this.profileDropdownPerformance.DataContext).GetCharlotte.SelectedProfile = selectedProfile;
                        this.profileDropdownPerformance.SetProfile(selectedProfile.DeviceProfile.Name);
                    }
                }
            }));
        }

        #region KeyBoardCaptureWhileButtonAssignment
        /// <summary>
        /// Check if app is foreground or background
        /// </summary>
        /// <returns>If app is in foreground</returns>
        public bool ApplicationIsActivated()
        {
            // Returns true only when a foreground window exists, that window belongs to this
            // process, and no turbo mode text box has focus; the key hooks use it so keys typed
            // into other programs or into that text box are not recorded.
            IntPtr activatedHandle = GetForegroundWindow();
            if (activatedHandle == IntPtr.Zero)
            {
                return false;       // No window is currently activated
            }
            var procId = Process.GetCurrentProcess().Id;
            int activeProcId;
            GetWindowThreadProcessId(activatedHandle, out activeProcId);
            // GetWindowThreadProcessId fills the owning process id of the foreground window, which
            // is compared to this process's own id.
            return activeProcId == procId && !TurboModeControl.IsTextBoxFocused();// check if Synapse textBox is focused 
        }

        /// <summary>
        /// This method is used to capture the key up events for keyboard
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">KeyEventArgs e as input</param>
        private void GlobalHook_KeyUpExt(object sender, KeyEventArgsExt e)
        {
            // On key release the shown key text goes back to originalCombination, the key name
            // stored by the last recorded key down, which drops the modifier prefixes that were
            // shown while keys were held.
            if (this.ApplicationIsActivated())
            {
                // Windows, volume, sleep and print screen keys, and a KeyData equal to the
                // combined F16 and F17 value, leave the shown text as it is.
                if (e.KeyCode != Keys.LWin &&
                    e.KeyCode != Keys.RWin &&
                    e.KeyCode != Keys.VolumeDown &&
                    e.KeyCode != Keys.VolumeUp &&
                    e.KeyCode != Keys.VolumeMute &&
                    e.KeyCode != Keys.Sleep &&
                    e.KeyCode != Keys.Snapshot &&
                    e.KeyData != (Keys.F16 | Keys.F17))
                {
                    // The content must be exactly a KeyboardFunction; a null, empty string or any
                    // other content type means no keyboard assignment panel is open, so nothing is
                    // written.
                    if (this.ButtonAssignmentContent.Content != null &&
                        this.ButtonAssignmentContent.Content != string.Empty &&
                        this.ButtonAssignmentContent.Content.GetType() == typeof(KeyboardFunction))
                    {
                        var uiKeyboardFunctionElement =
                            (KeyboardFunction)UtilityFunctions.FindVisualChild<ContentPresenter>(this.ButtonAssignmentContent)
                                .Content;

                        StackPanel panel = (StackPanel)uiKeyboardFunctionElement.Content;
                        TextBlock tb = panel.FindName("txtKeyCode") as TextBlock;
                        // Example: holding Left Ctrl and pressing a key shows "Ctrl + " plus the
                        // key name; on release this line sets the text to the key name alone.
                        tb.Text = this.originalCombination;
                    }
                }
            }
        }

        /// <summary>
        /// This method is used to capture the key down events for keyboard.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">KeyEventArgs e as input</param>
        private void GlobalHook_KeyDownExt(object sender, KeyEventArgsExt e)
        {
            
            // Key presses are recorded only while this application is in the foreground; otherwise
            // the event passes through untouched.
            if (this.ApplicationIsActivated())
            {
                // Check if the key is part of the special key list (Keys)
                if (e.KeyCode == Keys.Prior ||
                    e.KeyCode == Keys.Next    ||
                    e.KeyCode == Keys.Tab ||
                    e.KeyCode == Keys.Down    ||
                    e.KeyCode == Keys.Home    ||
                    e.KeyCode == Keys.Up      ||
                    e.KeyCode == Keys.End ||
                    e.KeyCode == Keys.Left    ||
                    e.KeyCode == Keys.Right   ||
                    e.KeyCode == Keys.Space   ||
                    e.KeyCode == Keys.F4      ||
                    e.KeyCode == Keys.Escape  ||
                    e.KeyCode == Keys.Return)
                {
                    // Handle the specialKey event to prevent tab out of keyboard button assignment window when pressing special key
                    e.Handled = true;
                }
                // Focus moves to the cancel button on every key press inside the application, so a
                // pressed key acts on cancel rather than on save.
                Keyboard.Focus(this.btnButtonAssignmentCancel);

                // We want the cancel button to be clicked to check the keypress in the first place instead of the save button
                if (!UtilityFunctions.CheckSpecialKeyPress(e.KeyCode))
                {
                    // Both names are cleared on each key down, so the shown text is rebuilt from
                    // the keys held at this moment instead of accumulating across presses.
                    this.originalCombination = string.Empty;
                    this.pressedKeyName = string.Empty;

                    // Scan code and key code are cut to 16 bits, and the modifier comes from the
                    // key code through RzKeyConverter; these fields hold the captured key for
                    // later use.
                    this.scanCode = (ushort)(e.ScanCode);
                    this.virtualKey = (ushort)(e.KeyCode);
                    int modifierVal = RzKeyConverter.GetRzModifier((int)e.KeyCode);
                    this.modifier = (Modifier)modifierVal;
                    // Extended keys set ExtendedKey.Extended_00 and add the Extended_Key flag to
                    // the modifier; GetKeyName below reads that flag to pick the key's name.
                    if (e.IsExtended)
                    {
                        this.extendedKey = ExtendedKey.Extended_00;
                        this.modifier |= Modifier.Extended_Key;
                    }
                    else
                    {
                        this.extendedKey = ExtendedKey.None;
                    }

                    // Get key name if Alt, Ctrl, Shift keys are pressed
                    string modifierName = RzKeyConverter.GetRzModifierName(modifierVal);

                    // keyName is the converter's modifier name followed by the key library's name
                    // for the scan code, extended flag and virtual key; for a non-modifier key the
                    // first part is empty.
                    string keyName = string.Concat(
                        // Append modifier name if Alt, Ctrl, or Shift key is pressed
                        modifierName, 
                        // Append key name
                        this._keyLib.GetKeyName(this.scanCode, this.modifier.HasFlag(Modifier.Extended_Key), this.virtualKey));

                    // Prepend other key to key name
                    if (Keyboard.IsKeyDown(Key.LeftShift) &&
                        !this.pressedKeyName.Contains("Shift"))
                    {
                        // Prefixes are added in a fixed order: Shift, Right Shift, Ctrl, Right
                        // Ctrl, Alt, Right Alt. Example: with Left Shift and Left Ctrl held, the
                        // text starts as "Shift + Ctrl + " and the key name is appended after it.
                        this.pressedKeyName += "Shift + ";
                    }

                    if (Keyboard.IsKeyDown(Key.RightShift) &&
                        !this.pressedKeyName.Contains("Right Shift"))
                    {
                        this.pressedKeyName += "Right Shift + ";
                    }

                    if (Keyboard.IsKeyDown(Key.LeftCtrl) &&
                        !this.pressedKeyName.Contains("Ctrl"))
                    {
                        this.pressedKeyName += "Ctrl + ";
                    }

                    if (Keyboard.IsKeyDown(Key.RightCtrl) &&
                        !this.pressedKeyName.Contains("Right Ctrl"))
                    {
                        this.pressedKeyName += "Right Ctrl + ";
                    }

                    if (Keyboard.IsKeyDown(Key.LeftAlt) &&
                        !this.pressedKeyName.Contains("Alt"))
                    {
                        this.pressedKeyName += "Alt + ";
                    }

                    if (Keyboard.IsKeyDown(Key.RightAlt) &&
                        !this.pressedKeyName.Contains("Right Alt"))
                    {
                        this.pressedKeyName += "Right Alt + ";
                    }

                    // The key name is appended only when the text does not already contain it; an
                    // empty key name counts as contained and adds nothing.
                    if (!this.pressedKeyName.Contains(keyName))
                    {
                        this.pressedKeyName += keyName;
                    }

                    // When the pressed key itself has a modifier name, the assembled prefixes are
                    // dropped and the text is only keyName, so pressing a modifier does not also
                    // list the held modifiers in front of it.
                    if (modifierName != string.Empty)
                    {
                        this.pressedKeyName = keyName;
                    }
                    // The text is written only when a keyboard assignment panel is the content,
                    // with the same exact-type check used on key up.
                    if (this.ButtonAssignmentContent.Content != null &&
                        this.ButtonAssignmentContent.Content != string.Empty && 
                        this.ButtonAssignmentContent.Content.GetType() == typeof(KeyboardFunction))
                    {
                        var uiKeyboardFunctionElement =
                            (KeyboardFunction)UtilityFunctions.FindVisualChild<ContentPresenter>(this.ButtonAssignmentContent)
                                .Content;

                        StackPanel panel = (StackPanel)uiKeyboardFunctionElement.Content;
                        TextBlock tb = panel.FindName("txtKeyCode") as TextBlock;
                        tb.Text = this.pressedKeyName;

                        // Once a key has been captured and shown, the cancel and save buttons are
                        // enabled.
                        this.EnableCancelSaveButton();

                    }
                    // Stored whether or not a panel was open; key up writes this back into the
                    // panel, leaving only the last key's name.
                    this.originalCombination = keyName;
                }
                else
                {
                    // Keys that CheckSpecialKeyPress flags are swallowed and nothing is recorded
                    // for them.
                    e.Handled = true;
                }
            }
        }
        #endregion

        /// <summary>GetCharlotte PropertyChanged.This will be got executed on charlotte property changed</summary>
        /// <param name="sender">Sender element</param>
        /// <param name="e">PropertyChangedEventArgs</param>
        private async void GetCharlotte_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Changes raised while IsFromMacro is set are ignored; only SelectedProfile and
                // ButtonActionName changes are handled below.
                if (!((Ixtelin.Welbevia.Model.Charlotte)sender).IsFromMacro)
                {
                    // A profile change coming from profile removal skips this branch and leaves
                    // the UI and the saved profile as they are.
                    if ((e.PropertyName == "SelectedProfile"))
                    {
                        if (!((Ixtelin.Welbevia.Model.Charlotte)sender).IsCallFromRemoveProfile)
                        {
                            // With no selected profile, the main window's profile combo box is
                            // shown, the name edit box is hidden and the combo box takes focus;
                            // the awaited dispatcher call ends before LoadProfiles runs.
                            if (((Ixtelin.Welbevia.Model.Charlotte)sender).SelectedProfile == null)
                            {
                                await this.Dispatcher.BeginInvoke(
                                    new Action(
                                        () =>
                                            {
                                                Application curApp = Application.Current;
                                                ComboBox cmbProfile = UtilityFunctions.FindElementByName<ComboBox>(curApp.MainWindow, "cmbProfile");
                                                cmbProfile.Visibility = Visibility.Visible;
                                                TextBox txtProfileName = UtilityFunctions.FindElementByName<TextBox>(curApp.MainWindow, "txtEditProfile");
                                                txtProfileName.Visibility = Visibility.Collapsed;
                                                cmbProfile.Focus();
                                            }));
                                this.LoadProfiles();
                            }

                            // Work continues only when a profile is selected and it is not the one
                            // last passed to Set, so re-raising the same selection does not reload
                            // the tabs.
                            if (((Ixtelin.Welbevia.Model.Charlotte)sender).SelectedProfile != null &&
                                this.objCurrentSelectedProfile !=
                                ((Ixtelin.Welbevia.Model.Charlotte)sender).SelectedProfile.DeviceProfile)
                            {
                                Profile objProfile = new Profile();
                                objProfile.Device = UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);

                                objProfile = ((Ixtelin.Welbevia.Model.Charlotte)sender).SelectedProfile.DeviceProfile;
                                ApplicationSetting._instance.ActiveProfile = ((Ixtelin.Welbevia.Model.Charlotte)sender).SelectedProfile.DeviceProfile;
                                // Set returns a bool; objCurrentSelectedProfile is updated and the
                                // tabs reload only when it succeeds, so after a failure another
                                // change to the same profile tries Set again.
                                if (this.objProfileControllerClient.Set(objProfile))
                                {
                                    this.objCurrentSelectedProfile = objProfile;

                                    string strTabSelected = string.Empty;
                                    // Awaiting the dispatcher call means the selected tab's name
                                    // is read on the UI thread and is filled in before the switch
                                    // uses it.
                                    await this.Dispatcher.BeginInvoke(new Action(() => { strTabSelected = ((TabItem)this.tbPluginSubMenu.SelectedItem).Name; }));

                                    ApplicationSetting._instance.ActiveProfile = ((Ixtelin.Welbevia.Model.Charlotte)sender).SelectedProfile.DeviceProfile;

                                    // The flags mark which tabs are not current: the visible tab
                                    // reloads now and its flag is false, while the other two are
                                    // set true. A tab name outside these three cases reloads
                                    // nothing, but the layout step after the switch still runs.
                                    switch (strTabSelected)
                                    {
                                        case "tabCustomize":
                                            {
                                                this.bCustomizeTab = false;
                                                this.bLightingTab = true;
                                                this.bPerformanceTab = true;
                                                // On the customize tab, mappings, key states, focus
                                                // and panels are reset for the new profile on the UI
                                                // thread.
                                                await this.Dispatcher.BeginInvoke(new Action(() => { CustomizeScreenActionOnProfileChanged(sender); }));
                                                break;
                                            }

                                        case "tabLighting":
                                            {
                                                this.bCustomizeTab = true;
                                                this.bLightingTab = false;
                                                this.bPerformanceTab = true;
                                                await this.Dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        this.BrightnessControl.OnLoad();
                                                        this.LightingControl.OnLoad();
                                                        this.LightingEffects.OnLoad();
                                                        // Removing the handler before adding it keeps
                                                        // exactly one ReloadProfiles subscription on this
                                                        // dropdown, however often the lighting tab is
                                                        // reloaded.
                                                        this.profileDropdownLighting.ReloadProfiles -= this.ReloadProfiles;
                                                        this.profileDropdownLighting.ReloadProfiles += this.ReloadProfiles;
                                                    }));
                                                break;
                                            }

                                        case "tabPerformance":
                                            {
                                                this.bCustomizeTab = true;
                                                this.bLightingTab = true;
                                                this.bPerformanceTab = false;
                                                await this.Dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        this.PerformanceCtl.OnLoad();
                                                        this.ScreenRefreshCtl.OnLoad();
                                                        // Same remove-then-add pattern as the lighting tab,
                                                        // so repeated profile changes do not stack handlers
                                                        // on the performance dropdown.
                                                        this.profileDropdownPerformance.ReloadProfiles -= this.ReloadProfiles;
                                                        this.profileDropdownPerformance.ReloadProfiles += this.ReloadProfiles;
                                                    }));
                                                break;
                                            }
                                    }

                                    // Outside the customize tab the bottom product cover gets a
                                    // zero margin; on the customize tab the product name is placed
                                    // from the list and action panel visibility. The busy
                                    // animation is hidden in both cases.
                                    await this.Dispatcher.BeginInvoke(
                                        new Action(
                                            () =>
                                            {
                                                if (strTabSelected != "tabCustomize")
                                                {
                                                    Grid bottomControl = UtilityFunctions.FindElementByName<Grid>(Application.Current.MainWindow, "bottomProductCover");
                                                    bottomControl.Margin = new Thickness(0, 0, 0, 0);
                                                }
                                                else
                                                {
                                                    UtilityFunctions.UpdateProductNamePosition(
                                                        ((CharlotteVM)this.DataContext).GetCharlotte.IsButtonListVisible,
                                                        ((CharlotteVM)this.DataContext).GetCharlotte.IsButtonActionVisible);
                                                }
                                                customizeTabBusyAnimation.Visibility = Visibility.Hidden;
                                            }));
                                }
                            }
                        }
                    }
                    else if ((e.PropertyName == "ButtonActionName"))
                    {
                        // The on-the-fly control is hidden first and shown again below only when
                        // the chosen button holds an advanced sensitivity assignment.
                        this.onthefly.Visibility = Visibility.Collapsed;

                        string btnName = ((CharlotteVM)this.DataContext).GetCharlotte.ButtonActionName;
                        // An empty name or the "dummy" name is skipped, which also leaves the
                        // dummy button rectangle untouched.
                        if (btnName != string.Empty && btnName != "dummy")
                        {
                            foreach (ButtonGroup objButtonGroup in
                                ((CharlotteVM)this.DataContext).GetCharlotte.SelectedProfile.GetSetButtonGroup)
                            {
                                foreach (ButtonModel objButton in objButtonGroup.ButtonList)
                                {
                                    // The button is matched by ButtonKey, scanning every group of
                                    // the selected profile.
                                    if (objButton.ButtonKey == btnName)
                                    {
                                        // When an edited assignment is held and Compare reports it
                                        // differs from the stored copy, the save-remapped dialog
                                        // opens and the button's actions are not shown in this
                                        // call.
                                        if ((this.getSetObjIBaseModel != null && !this.getSetObjIBaseModel.Compare(this.oldButtonActionBaseModel)))
                                        {
                                            ShowSaveRemappedWindow();
                                        }
                                        else
                                        {
                                            foreach (ButtonGroup objButtonGroup1 in
                                                    this.objCharlotteVM.SelectedProfile.GetSetButtonGroup)
                                            {
                                                // Focus is cleared on every button of every group
                                                // before the chosen one is set, so at most one
                                                // button appears focused.
                                                objButtonGroup1.ButtonList.ToList().ForEach(c => c.IsFocused = false);
                                            }

                                            // change the button selected status to true
                                            objButton.IsFocused = true;
                                            try
                                            {
                                                this.CharlotteCustomizeViewControl.AssignmentBinding();
                                            }
                                            catch (Exception)
                                            {
                                            }

                                            // The function list of the chosen button becomes the
                                            // list's source, and each item's IsSelected is then
                                            // recomputed.
                                            this.ButtonAssignmentFunctions.ItemsSource = objButton.FunctionList;
                                            foreach (AssignmentFunctions objAssingmentFunction in
                                                this.ButtonAssignmentFunctions.Items)
                                            {
                                                // An item is selected when its name equals the
                                                // button's Assignment, or when the assignment is the
                                                // keyboard type and the item is the DEFAULT
                                                // resource, compared without spaces and case. Later
                                                // matches overwrite SelectedItem, so the last match
                                                // stays selected.
                                                if (objAssingmentFunction.FunctionName == objButton.Assignment)
                                                {
                                                    objAssingmentFunction.IsSelected = true;
                                                    this.ButtonAssignmentFunctions.SelectedItem = objAssingmentFunction;
                                                }
                                                else if ((objButton.Assignment.ToUpper() == Application.Current.TryFindResource("assignmentTypeKeyboard").ToString().ToUpper()) 
                                                    && (objAssingmentFunction.FunctionName.Replace(" ", "").ToUpper() == Application.Current.TryFindResource("DEFAULT").ToString().Replace(" ", "").ToUpper()))
                                                {
                                                    objAssingmentFunction.IsSelected = true;
                                                    this.ButtonAssignmentFunctions.SelectedItem = objAssingmentFunction;
                                                }
                                                else
                                                {
                                                    objAssingmentFunction.IsSelected = false;
                                                }
                                            }

                                            // The action panel is opened only when hidden; the
                                            // flag is set to true before ShowHideButtonMapping so
                                            // it receives the new state.
                                            if (!((CharlotteVM)this.DataContext).GetCharlotte.IsButtonActionVisible)
                                            {
                                                ((CharlotteVM)this.DataContext).GetCharlotte.IsButtonActionVisible = true;
                                                UtilityFunctions.ShowHideButtonMapping(
                                                    this.pnlButtonAssignments,
                                                    true,
                                                    ((CharlotteVM)this.DataContext).GetCharlotte.IsButtonListVisible,
                                                    ((CharlotteVM)this.DataContext).GetCharlotte.IsButtonActionVisible,
                                                    null);
                                            }

                                            if (objButton.ButtonAssignmentModel != null)
                                            {
                                                // Exact type checks are used, so only a
                                                // SensitivityModel, not a subclass, can show the
                                                // on-the-fly control; this comparison is
                                                // case-sensitive, while the one below ignores case.
                                                if (objButton.ButtonAssignmentModel.GetType() == typeof(SensitivityModel) && 
                                              objButton.AssignmentValue == UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.AdvanceSensitivity))
                                                {
                                                    this.onthefly.Visibility = Visibility.Visible;
                                                }
                                                else
                                                {
                                                    this.onthefly.Visibility = Visibility.Collapsed;
                                                }


                                                if (objButton.ButtonAssignmentModel.GetType() == typeof(SensitivityModel) && 
                                                objButton.AssignmentValue.ToUpper() == UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.Sensitivity).ToUpper())
                                                {
                                                    // Sensitivity details are joined with "|". Example:
                                                    // XY enabled with X 800 and Y 1200 gives the
                                                    // assignment value followed by "|True|800|1200".
                                                    string sensitivityValues = objButton.AssignmentValue;

                                                    sensitivityValues += "|" + ((SensitivityModel)objButton.ButtonAssignmentModel).Stage.IsXYSensitivityEnabled;
                                                    sensitivityValues += "|" + ((SensitivityModel)objButton.ButtonAssignmentModel).Stage.XValue;
                                                    sensitivityValues += "|" + ((SensitivityModel)objButton.ButtonAssignmentModel).Stage.YValue;

                                                    this.DisplayUI(objButton.Assignment, sensitivityValues);
                                                }
                                                else if (objButton.ButtonAssignmentModel.GetType() == typeof(MacrosConfigrationModel))
                                                {
                                                    // Macro details append the playback option's Id, its
                                                    // Option and the repeat count, each after a "|", to
                                                    // the assignment value.
                                                    string selectedValues = objButton.AssignmentValue;

                                                    selectedValues += "|" + ((MacrosConfigrationModel)objButton.ButtonAssignmentModel).SelectedPlybackOption.Id;
                                                    selectedValues += "|" + ((MacrosConfigrationModel)objButton.ButtonAssignmentModel).SelectedPlybackOption.Option;
                                                    selectedValues += "|" + ((MacrosConfigrationModel)objButton.ButtonAssignmentModel).RepeatCount;

                                                    this.DisplayUI(objButton.Assignment, selectedValues);
                                                }
                                                else if (objButton.ButtonAssignmentModel.GetType() == typeof(InterdeviceModel))
                                                {
                                                   
                                                    // Inter-device details append the selected device's
                                                    // Product_ID and the selected profile's ProfileId,
                                                    // each after a "|".
                                                    string selectedValues = objButton.AssignmentValue;

                                                    selectedValues += "|" + ((InterdeviceModel)objButton.ButtonAssignmentModel).SelectedDevice.Product_ID;
                                                    selectedValues += "|" + ((InterdeviceModel)objButton.ButtonAssignmentModel).SelectedProfile.ProfileId;

                                                    this.DisplayUI(objButton.Assignment, selectedValues);
                                                }
                                                else
                                                {
                                                    // Any other model type, and a button with no model,
                                                    // passes only the assignment value to DisplayUI.
                                                    this.DisplayUI(objButton.Assignment, objButton.AssignmentValue);
                                                }
                                            }
                                            else
                                            {
                                                this.DisplayUI(objButton.Assignment, objButton.AssignmentValue);
                                            }

                                        }
                                        // This break leaves only the button loop; the group loop
                                        // keeps going, so the same ButtonKey in a later group
                                        // would be handled again.
                                        break;
                                    }
                                }
                            }

                            // The dummy button rectangle is hidden for any real button name, even
                            // when no button matched.
                            this.rectDummyButtonList.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                // Any exception in the handler is logged and the event ends there; because the
                // method is async void, nothing reaches the caller.
                RzLogger.WriteLine("Exception:" + objException);
            }
        }

        /// <summary>Customize scren actions on profile change</summary>
        /// <param name="sender">Sender element</param>
        private void CustomizeScreenActionOnProfileChanged(object sender)
         {
            try
            {
                // Key mappings are fetched again for the current device before the key states load
                // for the new profile.
                this.objKeyMappingList = this.objMappingClient.GetByDeviceHandle(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);

                // LoadKeysStatus receives the selected profile's dual-mode flag.
                if (objCharlotteVM.GetCharlotte.SelectedProfile.IsDualMode)
                {
                    LoadKeysStatus(true);
                }
                else
                {
                    LoadKeysStatus(false);
                }

                //Reset flush for Button Actions
                foreach (ButtonGroup objButtonGroup in this.objCharlotteVM.SelectedProfile.GetSetButtonGroup)
                {
                    // Clearing IsFocused on all buttons means no button stays selected from the
                    // previous profile.
                    objButtonGroup.ButtonList.ToList().ForEach(c => c.IsFocused = false);
                }

                try
                {
                    this.CharlotteCustomizeViewControl.AssignmentBinding();
                }
                catch (Exception)
                {
                }

                // Charlotte load , default TopView image                
                this.objCharlotteVM.GetCharlotte.SelectedProfile.GetSetButtonGroup[0].GroupImage = topViewImage;
                // Group 0's image was reset to the top view just above, which needs at least one
                // group. Each panel's flag is cleared before ShowHideButtonMapping so the call
                // sees the hidden state.
                if (((CharlotteVM)this.DataContext).GetCharlotte.IsButtonListVisible)
                {
                    ((CharlotteVM)this.DataContext).GetCharlotte.IsButtonListVisible = false;
                    UtilityFunctions.ShowHideButtonMapping(
                        this.pnlButtonListing,
                        false,
                        ((CharlotteVM)this.DataContext).GetCharlotte.IsButtonListVisible,
                        ((CharlotteVM)this.DataContext).GetCharlotte.IsButtonActionVisible,
                        null);
                }

                if (((CharlotteVM)this.DataContext).GetCharlotte.IsButtonActionVisible)
                {
                    ((CharlotteVM)this.DataContext).GetCharlotte.IsButtonActionVisible = false;
                    

                    UtilityFunctions.ShowHideButtonMapping(
                        this.pnlButtonAssignments,
                        false,
                        ((CharlotteVM)this.DataContext).GetCharlotte.IsButtonListVisible,
                        ((CharlotteVM)this.DataContext).GetCharlotte.IsButtonActionVisible,
                        null);
                }

                // The gaming mode and function key controls reload last, after the panels are
                // closed, so they read the new selected profile.
                this.GamingModeControl.OnLoad();
                this.FunctionKeyControl.OnLoad();
            }
            catch (Exception objException)
            {
                // Any exception stops the remaining steps and is logged; the profile stays
                // selected.
                RzLogger.WriteLine("Exception:" + objException);
            }
        }

        /// <summary>Help button mouse enter event.It will display the help popup</summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">Mouse event arguments</param>
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering opens the help tooltip to the right of the help button.
            this.helpbtn_toolTip.IsOpen = true;

            this.helpbtn_toolTip.PlacementTarget = this.helpbtn;
            this.helpbtn_toolTip.Placement = PlacementMode.Right;
        }

        /// <summary>Help button mouse leave event.</summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">Mouse event arguments</param>
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the button closes the tooltip whether it was opened by hover or by click.
            this.helpbtn_toolTip.IsOpen = false;
        }


        /// <summary>Helpbtn preview mouse up event.It wills display the help popup on clicking the help button</summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">Mouse event arguments</param>
        private void helpbtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // A click reopens the tooltip with the same placement as hover.
            this.helpbtn_toolTip.IsOpen = true;

            this.helpbtn_toolTip.PlacementTarget = this.helpbtn;
            this.helpbtn_toolTip.Placement = PlacementMode.Right;
        }

        /// <summary>Button click event.</summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Shows the save-remapped dialog modally over a dimmed main window and returns the result
        /// of SaveRemappedResult when the dialog is accepted, or an empty string otherwise.
        /// </summary>
        private string ShowSaveRemappedWindow()
        {
            string result = string.Empty;
            // The overlay border is optional; when the main window has none, the dialog still
            // opens without dimming.
            Border profilesOverlayBorder = (Border)Application.Current.MainWindow.FindName("profilesOverlayBorder");
            if (profilesOverlayBorder != null)
            {
                profilesOverlayBorder.Visibility = Visibility.Visible;
            }
            var customMessageWindow = new Ixtelin.Welbevia.SaveRemappedButton.MainWindow();
            customMessageWindow.Owner = Application.Current.MainWindow;
            // ShowDialog blocks until the dialog closes; only a true result saves, while false or
            // null keeps the empty result.
            if (customMessageWindow.ShowDialog() == true)
            {
                // Save
                result = SaveRemappedResult(customMessageWindow);
            }

            // The overlay is hidden once the dialog closes, whether it was accepted or not.
            if (profilesOverlayBorder != null)
            {
                profilesOverlayBorder.Visibility = Visibility.Collapsed;
            }

            return result;
        }
        #endregion Events
    }
}
