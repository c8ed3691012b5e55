using System;
using System.Linq;
using System.Windows.Input;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.Common;
using System.Windows.Controls;
using Ixtelin.Welbevia.Logging;
using System.Windows.Controls.Primitives;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Animation;
using Contract.MappingsLib;
using Contract.MacroLib;
using Ixtelin.Welbevia.CombinedLightingEffects;
using Contract.GamingModeLib;
using Ixtelin.Welbevia.GamingModeControl;
using Ixtelin.Welbevia.CommonResources.Common;
using System.Windows.Markup;
using System.Runtime.CompilerServices;
using Contract.Common;
using Ixtelin.Welbevia.CommonResources;
using Ixtelin.Welbevia.ProfileControl;
using Ixtelin.Welbevia.SaveRemappedButton;
using Ixtelin.Welbevia.ScreenRefresh;
using Ixtelin.Welbevia.SystemBrightness;
using Ixtelin.Welbevia.SystemLighting;
using Ixtelin.Welbevia.TurboMode;   

namespace Ixtelin.Charlotte.UI
{
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface, IMacro
    {
        #region Private Methods

        //update the usernavigation history
        private void UpdatePluginHistory()
        {
            try
            {
                TabItem curTab = tbPluginSubMenu.SelectedItem as TabItem;
                UserNavigationModel currentHistory = new UserNavigationModel();
                // MenuItem is the first dictionary key mapped to the CHARLOTTE plugin type, or
                // null if there is none.
                currentHistory.MenuItem = UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)PluginType.CHARLOTTE).Select(p => p.Key).FirstOrDefault();
                currentHistory.SubMenuItem = curTab.Header.ToString();
                currentHistory.SubMenuItemIndex = tbPluginSubMenu.SelectedIndex;
                currentHistory.IsCurrent = true;
                currentHistory.DeviceName = this.PluginModelObject.Name;
                currentHistory.DeviceInfo = UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
                // The history flag is cleared before the entry is traced.
                objUserNavigationHistory.IsHistoryUpdate = false;
                UtilityFunctions.TraceAndUpdateUserNavigationHistory(currentHistory, IsBackForward);
                // The reset means a back or forward value is applied to a single history update
                // only.
                IsBackForward = -1;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        //To update highlighted tab
        private void updateTabStyle(TabItem ti, Boolean IsFirstTab)
        {
        }

        private void SetLanguageDictionary()
        {
            
        }

        /// <summary>
        /// Gets the assignment text of the currently focused button.
        /// </summary>
        /// <returns>Assignment text of the focused button.</returns>
        public String getDefaultKey()
        {
            string assignment = string.Empty;
            ButtonModel selectedButton = null;
            foreach (ButtonGroup bg in objCharlotteVM.SelectedProfile.GetSetButtonGroup)
            {
                selectedButton = bg.ButtonList
                    .Where(obj => obj.IsFocused == true)
                    .FirstOrDefault();
                if (selectedButton != null)
                {
                    break;
                }
            }

            // After the loop selectedButton is the first focused button, searching groups in list
            // order, or null when no button is focused. No focused button, or a button with no HID
            // or page id, has no key mapping to look up, so it yields an empty string.
            if (selectedButton == null || String.IsNullOrEmpty(selectedButton.HID) || String.IsNullOrEmpty(selectedButton.PageID))
            {
                return String.Empty;
            }

            Mapping keyInput = null;
            foreach (Mapping objMapping in objKeyMappingList.MappingList)
            {
                // HID and PageID are held as strings and compared as 16-bit unsigned numbers. For
                // example, HID "4" with PageID "7" matches the mapping with HID_Id 4 and HID_Page
                // 7.
                if (objMapping.KeyInput.HID_Id == Convert.ToUInt16(selectedButton.HID) &&
                    objMapping.KeyInput.HID_Page == Convert.ToUInt16(selectedButton.PageID))
                {
                    keyInput = objMapping;
                    break;
                }
            }

            
            // keyInput stays null when no mapping matches, and is passed on as it is.
            return new KeyHelper().GetAssignmentText(keyInput);
            
        }

        /// <summary>
        /// Update the disabled key for windows key.
        /// </summary>
        /// <param name="isInGame">True when in game mode.</param>
        private void UpdateDisabledKeys(Boolean isInGame = false)
        {
            Boolean state = objCharlotteVM.SelectedProfile.GetGamingMode.IsDisableWindowsKey;
            Boolean altTab = objCharlotteVM.SelectedProfile.GetGamingMode.IsDisableAltTab;
            Boolean altF4 = objCharlotteVM.SelectedProfile.GetGamingMode.IsDisableAltF4;
            // The Windows key follows IsDisableWindowsKey only when gaming mode is on (state 1) or
            // the caller says a game is running. Otherwise the Hypershift rule decides. Group 0 is
            // expected to contain "Key_Window".
            if (objCharlotteVM.SelectedProfile.GetGamingMode.GamingModeState == 1 || isInGame == true)
            {
                objCharlotteVM.GetCharlotte.SelectedProfile.GetSetButtonGroup[0].ButtonList
                .Where(p => p.ButtonKey == "Key_Window")
                .FirstOrDefault().IsDisabled = state;
            }
            else
            {
                ButtonModel objButton = objCharlotteVM.GetCharlotte.SelectedProfile.GetSetButtonGroup[0].ButtonList
                .Where(p => p.ButtonKey == "Key_Window")
               .FirstOrDefault();
                this.DisableHypershiftButtonInHypershiftMode(objButton);
            }
            
            // Reassigning ItemsSource on the UI thread forces the list to rebind, so changed
            // IsDisabled values are shown.
            Dispatcher.Invoke(() =>
            {
                if (this.ButtonAssignmentList != null)
                {
                    //To refresh the button enabled state
                    this.ButtonAssignmentList.ItemsSource = objCharlotteVM.GetCharlotte.SelectedProfile.GetSetButtonGroup;
                }
            });
        }

        /// <summary>
        /// Disable the charlotte button, if the charlotte is in Hypershift mode
        /// </summary>
        private void DisableHypershiftButtonInHypershiftMode(ButtonModel objButton)
        {
            // In dual mode, a button assigned to Hypershift is disabled. Every other case enables
            // it, so this call also clears an earlier disable.
            if (objCharlotteVM.GetCharlotte.SelectedProfile.IsDualMode)
            {
                if (objButton.ButtonAssignmentModel is HypershiftModel)
                {
                    objButton.IsDisabled = true;
                }
                else
                    objButton.IsDisabled = false;
            }
            else
                objButton.IsDisabled = false;
        }

        /// <summary>
        /// Get save remapped button result
        /// </summary>
        /// <returns>string</returns>
        private string SaveRemappedResult(Ixtelin.Welbevia.SaveRemappedButton.MainWindow objWindow)
        {
            // Each known result calls the matching popup handler. Any other value calls none, and
            // is still returned to the caller.
            switch (objWindow.result)
            {
                case "Cancel":
                    this.btnPopupReturn_Click(objWindow, new RoutedEventArgs());
                    break;
                case "DontSave":
                    this.btnPopupDontSave_Click(objWindow, new RoutedEventArgs());
                    break;
                case "Save":
                    this.btnPopupSave_Click(objWindow, new RoutedEventArgs());
                    break;
            }

            return objWindow.result;
        }
        #endregion

        #region IMacro Members
        /// <summary>
        /// Gets the connected device list from CentralModuleService
        /// </summary>
        /// <returns>list of connected device</returns>
        public List<Device> GetConnectedDevices()
        {
            List<Device> connectedDevices = new List<Device>();
            // This relies on the main window having an element named "MainTabMenu" whose
            // DataContext is a TabMenuVM.
            Ixtelin.Welbevia.ViewModel.TabMenuVM viewmodelTabMenu = (Ixtelin.Welbevia.ViewModel.TabMenuVM)((Ixtelin.Welbevia.DynamicTabMenuControl.TabMenu)System.Windows.Application.Current.MainWindow.FindName("MainTabMenu")).DataContext;
            // Names are upper-cased before the lookup, so the exclusion ignores case. For example,
            // "Macros" is left out.
            List<String> exceptionList = new List<string>() { "MACROS", "SETTING", "SYNAPSE" };
            foreach (var plugin in viewmodelTabMenu.GetAllPlugins.Select(s => new
            {
                Name = s.Name,
                Handle = s.Handle,
                ProductID = s.ProductID
            }).Where(respond => (exceptionList.Contains(respond.Name.ToUpper()) == false)).ToList())
            {
                connectedDevices.Add(new Device()
                {
                    Handle = plugin.Handle,
                    Name = plugin.Name,
                    Product_ID = plugin.ProductID
                });

            }

            return connectedDevices;
        }

        /// <summary>
        /// Gets the device profiles.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <returns>list of device profile</returns>
        public List<Profile> GetDeviceProfiles(long handle)
        {
            return objProfileControllerClient.GetProfilesByDeviceHandle(handle);
        }

        /// <summary>
        /// Handles the EffectModeChanged event of the AdvanceEffectWidget control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Ixtelin.Welbevia.AdvancedLightingEffects.EffectModeEventArgs"/> instance containing the event data.</param>
        private void AdvanceEffectWidget_EffectModeChanged(object sender, EffectModeEventArgs e)
        {
            if (e.IsAdvanceMode)
            {
                // Basic lighting effects are disabled while the advanced mode is active, and
                // re-enabled when it is left.
                this.LightingEffects.IsEnabled = false;
            }
            else
            {
                this.LightingEffects.IsEnabled = true;
            }
        }

        /// <summary>
        /// Event handler for the configure PC lighthouse link event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Contains event data.</param>
        private void configureLightpacs_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Window w = System.Windows.Window.GetWindow(this);
            Ixtelin.Welbevia.DynamicTabMenuControl.TabMenu mutyMenu = (Ixtelin.Welbevia.DynamicTabMenuControl.TabMenu)w.FindName("MainTabMenu");
            var dataContextTabMenu = ((Ixtelin.Welbevia.ViewModel.TabMenuVM)mutyMenu.DataContext);

            // Type is the first dictionary key whose value is the LIGHTING plugin type.
            dataContextTabMenu.CurentPlugin = new PluginModel()
            {
                Name = Application.Current.TryFindResource(Constants.IXTELIN_CHROMA_MODULE).ToString().ToUpper(),
                PluginCode = Constants.IXTELIN_CHROMA_MODULE,
                Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)PluginType.LIGHTING).Select(p => p.Key).FirstOrDefault()
            };
        }

        /// <summary>
        /// Set the macro mappings into global variable.
        /// </summary>
        /// <param name="mappings"> the key mappings </param>
        public void SetMappings(Mappings mappings)
        {
            this.objKeyMappingList = mappings;
        }

        /// <summary>
        /// Update the Macros Assignments(Populating Macro key and currently assigned options)
        /// </summary>
        public void UpdateMacroSettings(string assignment)
        {
            // The assignment fields are separated by '|'. Field 0 is the macro name, field 1 is
            // the playback option id, and field 3 is the repeat count when there are more than
            // three fields. For example, "M1|2|x|5" gives macro M1, playback id 2 and repeat count
            // 5. Field 2 is not read here.
            string[] assignmentMacroValue = assignment.Split('|');
            MacrosConfigrationModel macroConfiguratinModel = new MacrosConfigrationModel();

            macroConfiguratinModel.AvailableMacros = this.objMacroClient.GetAllNameAndIdOnly();

            // Split runs before this check, but fields 0 and 1 are indexed only in this branch.
            if (assignment != string.Empty )
            {
                var MacroList = macroConfiguratinModel.AvailableMacros.Where(P => P.Name == assignmentMacroValue[0]);
                var playbackList = macroConfiguratinModel.PlaybackOptions.Where(P => P.Id == Convert.ToInt16(assignmentMacroValue[1]));
                macroConfiguratinModel.SelectedMacro = MacroList.FirstOrDefault();
                if (assignmentMacroValue.Length > 3)
                {
                    macroConfiguratinModel.RepeatCount = Convert.ToInt16(assignmentMacroValue[3]);
                }
                // This must run before an option is picked, because it adds or removes option id 4
                // in PlaybackOptions.
                UpdateMacroPaybackSettings(MacroList.FirstOrDefault(), macroConfiguratinModel.PlaybackOptions);
                // A sequence macro always gets playback id 4, whatever id field 1 holds.
                if (MacroList.FirstOrDefault()?.Type != MacroType.Sequence)
                {
                    macroConfiguratinModel.SelectedPlybackOption = playbackList.FirstOrDefault();
                }
                else
                {
                    macroConfiguratinModel.SelectedPlybackOption = macroConfiguratinModel.PlaybackOptions.Where(p => p.Id == 4).FirstOrDefault();
                }
            }
            else 
            {
                // With no assignment and no macros available, SelectedMacro stays unset.
                if (macroConfiguratinModel.AvailableMacros.Count > 0)
                {
                    macroConfiguratinModel.SelectedMacro = macroConfiguratinModel.AvailableMacros.FirstOrDefault();
                    UpdateMacroPaybackSettings(macroConfiguratinModel.SelectedMacro, macroConfiguratinModel.PlaybackOptions);
                    if (macroConfiguratinModel.SelectedMacro.Type == MacroType.Sequence)
                    {
                        macroConfiguratinModel.SelectedPlybackOption = macroConfiguratinModel.PlaybackOptions.Where(p => p.Id == 4).FirstOrDefault();
                    }
                    else
                    {
                        // A non-sequence macro with no stored assignment defaults to the first
                        // playback option.
                        macroConfiguratinModel.SelectedPlybackOption = macroConfiguratinModel.PlaybackOptions[0];
                    }
                }
            }
            this.GetSetObjIBaseModel = macroConfiguratinModel;
            // Both fields refer to the same model object, not to copies.
            this.oldButtonActionBaseModel = macroConfiguratinModel;

            // The change handler is attached only when a macro was selected. With no macros, the
            // model gets no handler.
            if (macroConfiguratinModel.SelectedMacro != null)
            {
                (this.GetSetObjIBaseModel as MacrosConfigrationModel).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MacrosConfigurationModel_PropertyChanged);
            }
        }

        /// <summary>
        /// Update the macro playback settings based on the selected macro type & available macro playback settings.
        /// </summary>
        /// <param name="objMacro">contains Macro object</param>
        /// <param name="options">contains Playback Options</param>
        private void UpdateMacroPaybackSettings(Macro objMacro, ObservableCollection<PlaybackOption> options)
        {
            // Option id 4 ("Play_Sequence") exists only while a sequence macro is handled. Any
            // other macro type, or no macro, removes it, so the list never holds it twice.
            if (objMacro?.Type == MacroType.Sequence)
            {
                //Check if play sequence option is already added in MacroPlaybackOptions
                if (options.Where(t => t.Option.Equals(Application.Current.TryFindResource("Play_Sequence").ToString())).Count() > 0)
                {
                    return;
                }
                else
                {
                    // The option text comes from the English dictionary for en-US and from the
                    // other dictionary for any other culture. First() requires the "Play_Sequence"
                    // key to be present.
                    if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                    {
                        options.Add(new PlaybackOption { Option = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Play_Sequence").First().Value.ToString(), Id = 4 });
                    }
                    else
                    {
                        options.Add(new PlaybackOption { Option = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Play_Sequence").First().Value.ToString(), Id = 4 });
                    }
                    
                }
            }
            else if (options.FirstOrDefault(p => p.Id == 4) != null)
            {
                options.Remove(options.FirstOrDefault(p => p.Id == 4));
            }
        }

        /// <summary>
        /// it executes whenever the tooltip is about to show and checks whether the tooltip needs to be displayed based on the result of IsTextTrimmed() function.
        /// if the tooltip is not needed, sets the Handled property(whether the event is handled) as true which restricts the ToolTipOpening event from executing.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Contains event data.</param>
        private void txtCounter_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // Setting Handled to true suppresses the tooltip, so it appears only when the text is
            // cut off.
            e.Handled = !IsTextTrimmed(sender as TextBlock);
        }

        /// <summary>
        /// Checks whether a textblock's text is truncated and returns the result.
        /// </summary>
        /// <param name="textBlock">The target TextBlock</param>
        /// <returns>true when the text in the TextBlock is truncated</returns>
        bool IsTextTrimmed(TextBlock textBlock)
        {
            // Measuring with unlimited size puts the full untrimmed width in DesiredSize. For
            // example, ActualWidth 100 plus margins 5 and 5 gives 110, which is below a desired
            // 130, so the text counts as trimmed.
            textBlock.Measure(new System.Windows.Size(Double.PositiveInfinity, Double.PositiveInfinity));
            return (textBlock.ActualWidth + textBlock.Margin.Right + textBlock.Margin.Left) < textBlock.DesiredSize.Width;
        }

        /// <summary>
        /// Launches the character map.
        /// </summary>
        /// <param name="sender">The source.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void launchCharacterMap_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failure to start the process is logged instead of being thrown to the UI.
                System.Diagnostics.Process.Start("charmap.exe");
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Used to Close popUp Window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void popUpIxtelinHypershift_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.popUpIxtelinHypershift.Visibility = System.Windows.Visibility.Hidden;
            this.animationIxtelinHypershift.Visibility = System.Windows.Visibility.Hidden;
            // The flag is cleared and then saved, so the Hypershift intro is not treated as a
            // first load again.
            ApplicationSetting.GetApplicationSettingInstance().IsHypershiftFirstLoad = false;
            UtilityFunctions.UpdateSetting();
        }

        private void tbPluginSubMenu_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The End key is swallowed so the tab control does not jump to its last tab.
            if (e.Key == Key.End)
            {
                e.Handled = true;
            }
        }

        private void animationIxtelinHypershift_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BeginStoryboard bs = (BeginStoryboard)this.TryFindResource("animationIxtelinHypershiftStoryboard");

            // If the storyboard resource is missing, visibility changes do nothing.
            if (bs == null)
            {
                return;
            }

            if ((bool)e.NewValue == true)
            {
                // Beginning as controllable lets the later Stop call halt this storyboard on the
                // same element.
                bs.Storyboard.Begin(sender as FrameworkElement, true);
            }
            else
            {
                bs.Storyboard.Stop(sender as FrameworkElement);
            }
        }
        #endregion
    }
}
