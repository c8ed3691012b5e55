/*
 * Drives the button-action panel of the main control: it copies the chosen assignment model into a
 * working copy that the panel edits, rewrites the device key mapping when a new macro is created,
 * and handles the close, cancel, save, dual-mode toggle, filter and scroll events. The working
 * copy sits in getSetObjIBaseModel, while oldButtonActionBaseModel holds the snapshot that closing
 * compares against. Most handlers find the current button by scanning every group of the selected
 * profile for the first button whose IsFocused flag is set, so that flag is the shared marker of
 * which button is being edited. Macro changes are pushed to the device through objMappingClient,
 * whose mapping list is cached in objKeyMappingList.
 */
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtelin.Welbevia.ButtonAssignment;
using System.ComponentModel;
using Ixtelin.Welbevia.Logging;
using Contract.MappingsLib;
using Newtonsoft.Json;

namespace Ixtelin.Charlotte.UI
{
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface, IMacro
    {
        #region properties

        //promoting mouse wheel to customize viewer scroll bar since parent is not visible
        private void listScroller_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The cast requires this handler to be attached to a ScrollViewer; any other sender
            // throws an InvalidCastException.
            ScrollViewer scrollviewer = (ScrollViewer)sender;
            // Delta is positive when the wheel rolls away from the user, usually 120 per notch, so
            // subtracting it scrolls the content up; for example, an offset of 300 with a Delta of
            // 120 becomes 180.
            scrollviewer.ScrollToVerticalOffset(scrollviewer.VerticalOffset - e.Delta);
            // Marking the event handled keeps nested controls from scrolling a second time for the
            // same wheel notch.
            e.Handled = true;
        }

        /// <summary>
        ///  Gets or sets the I base model.
        /// </summary>
        /// <remarks>
        /// This setter is going to load user control depending on the 
        /// assignment cases passed through the parameter.
        /// </remarks>
        public IBaseModel GetSetObjIBaseModel
        {
            get
            {
                // Returns the working copy made by the setter; it is null after the panel has been
                // closed or the dual-mode toggle has changed.
                return getSetObjIBaseModel;
            }
            set
            {
                // Types are matched exactly with GetType, so a subclass of any of these models
                // matches no branch and leaves the field unchanged, although the content below is
                // still rebound. A null value throws a NullReferenceException here.
                if (value.GetType() == typeof(DefaultModel))
                {
                    // Each branch builds a new model of the same type and copies the listed
                    // properties one by one, so the panel edits a separate instance rather than
                    // the object that was passed in.
                    getSetObjIBaseModel = new DefaultModel();
                    ((DefaultModel)getSetObjIBaseModel).DefaultKey = ((DefaultModel)value).DefaultKey;
                }
                else if (value.GetType() == typeof(KeyboardFunctionModel))
                {
                    getSetObjIBaseModel = new KeyboardFunctionModel();
                    ((KeyboardFunctionModel)getSetObjIBaseModel).RebindKeyTo = ((KeyboardFunctionModel)value).RebindKeyTo;
                }
                else if (value.GetType() == typeof(TextFunctionModel))
                {
                    getSetObjIBaseModel = new TextFunctionModel();
                    ((TextFunctionModel)getSetObjIBaseModel).TextValue = ((TextFunctionModel)value).TextValue;
                }
                else if (value.GetType() == typeof(MouseFunctionModel))
                {
                    // Copies both the list of mouse functions and the selected entry, so the
                    // selection can be shown against the same list.
                    getSetObjIBaseModel = new MouseFunctionModel();
                    ((MouseFunctionModel)getSetObjIBaseModel).Functions = ((MouseFunctionModel)value).Functions;
                    ((MouseFunctionModel)getSetObjIBaseModel).SelectedFunction = ((MouseFunctionModel)value).SelectedFunction;
                }
                else if (value.GetType() == typeof(SensitivityModel))
                {
                    // The Stage values are written into the new model's own Stage, which relies on
                    // the SensitivityModel constructor creating a non-null Stage.
                    getSetObjIBaseModel = new SensitivityModel();
                    ((SensitivityModel)getSetObjIBaseModel).SensitivityTypes = ((SensitivityModel)value).SensitivityTypes;
                    ((SensitivityModel)getSetObjIBaseModel).SelectedType = ((SensitivityModel)value).SelectedType;
                    ((SensitivityModel)getSetObjIBaseModel).Stage.IsXYSensitivityEnabled = ((SensitivityModel)value).Stage.IsXYSensitivityEnabled;
                    ((SensitivityModel)getSetObjIBaseModel).Stage.XValue = ((SensitivityModel)value).Stage.XValue;
                    ((SensitivityModel)getSetObjIBaseModel).Stage.YValue = ((SensitivityModel)value).Stage.YValue;
                    ((SensitivityModel)getSetObjIBaseModel).SensitivityStages = ((SensitivityModel)value).SensitivityStages;
                }
                else if (value.GetType() == typeof(MacrosConfigrationModel))
                {
                    // Besides copying its fields, this branch subscribes to PropertyChanged, so
                    // that NewMacro and SelectedMacro changes on the working copy reach
                    // MainControl_PropertyChanged1.
                    getSetObjIBaseModel = new MacrosConfigrationModel();
                    ((MacrosConfigrationModel)getSetObjIBaseModel).PlaybackOptions = ((MacrosConfigrationModel)value).PlaybackOptions;
                    ((MacrosConfigrationModel)getSetObjIBaseModel).SelectedPlybackOption = ((MacrosConfigrationModel)value).SelectedPlybackOption;
                    ((MacrosConfigrationModel)getSetObjIBaseModel).SelectedMacro = ((MacrosConfigrationModel)value).SelectedMacro;
                    ((MacrosConfigrationModel)getSetObjIBaseModel).AvailableMacros = ((MacrosConfigrationModel)value).AvailableMacros;
                    ((MacrosConfigrationModel)getSetObjIBaseModel).RepeatCount = ((MacrosConfigrationModel)value).RepeatCount;
                    ((MacrosConfigrationModel)getSetObjIBaseModel).PropertyChanged += MainControl_PropertyChanged1;
                }
                else if (value.GetType() == typeof(LaunchProgramsModel))
                {
                    getSetObjIBaseModel = new LaunchProgramsModel();
                    ((LaunchProgramsModel)getSetObjIBaseModel).ProgramPath = ((LaunchProgramsModel)value).ProgramPath;
                    ((LaunchProgramsModel)getSetObjIBaseModel).SiteAddress = ((LaunchProgramsModel)value).SiteAddress;
                }
                else if (value.GetType() == typeof(MultimediaModel))
                {
                    getSetObjIBaseModel = new MultimediaModel();
                    ((MultimediaModel)getSetObjIBaseModel).MultimediaFunctions = ((MultimediaModel)value).MultimediaFunctions;
                    ((MultimediaModel)getSetObjIBaseModel).SelectedFunction = ((MultimediaModel)value).SelectedFunction;
                }
                else if (value.GetType() == typeof(Windows8CharmsModel))
                {
                    getSetObjIBaseModel = new Windows8CharmsModel();
                    ((Windows8CharmsModel)getSetObjIBaseModel).CharmsList = ((Windows8CharmsModel)value).CharmsList;
                    ((Windows8CharmsModel)getSetObjIBaseModel).SelectedCharm = ((Windows8CharmsModel)value).SelectedCharm;
                }
                else if (value.GetType() == typeof(WindowsShortcutsModel))
                {
                    getSetObjIBaseModel = new WindowsShortcutsModel();
                    ((WindowsShortcutsModel)getSetObjIBaseModel).ShortcutsList = ((WindowsShortcutsModel)value).ShortcutsList;
                    ((WindowsShortcutsModel)getSetObjIBaseModel).SelectedShortcut = ((WindowsShortcutsModel)value).SelectedShortcut;
                }
                else if (value.GetType() == typeof(SwitchProfileModel))
                {
                    getSetObjIBaseModel = new SwitchProfileModel();
                    ((SwitchProfileModel)getSetObjIBaseModel).AllProfiles = ((SwitchProfileModel)value).AllProfiles;
                    ((SwitchProfileModel)getSetObjIBaseModel).SelectedProfile = ((SwitchProfileModel)value).SelectedProfile;
                }
                else if (value.GetType() == typeof(SwitchLightingModel))
                {
                    getSetObjIBaseModel = new SwitchLightingModel();
                    ((SwitchLightingModel)getSetObjIBaseModel).AllLightpacs = ((SwitchLightingModel)value).AllLightpacs;
                    ((SwitchLightingModel)getSetObjIBaseModel).SelectedLightpac = ((SwitchLightingModel)value).SelectedLightpac;
                }
                else if (value.GetType() == typeof(DisableModel))
                {
                    // Disable and Hypershift carry no data, so a fresh instance is enough.
                    getSetObjIBaseModel = new DisableModel();
                }
                else if (value.GetType() == typeof(HypershiftModel))
                {
                    getSetObjIBaseModel = new HypershiftModel();
                }
                else if (value.GetType() == typeof(InterdeviceModel))
                {
                    // The device and profile selections are copied together with the lists they
                    // come from.
                    getSetObjIBaseModel = new InterdeviceModel();
                    ((InterdeviceModel)getSetObjIBaseModel).ConnectedDevices = ((InterdeviceModel)value).ConnectedDevices;
                    ((InterdeviceModel)getSetObjIBaseModel).SelectedDevice = ((InterdeviceModel)value).SelectedDevice;
                    ((InterdeviceModel)getSetObjIBaseModel).SelectedProfile = ((InterdeviceModel)value).SelectedProfile;
                    ((InterdeviceModel)getSetObjIBaseModel).DeviceProfiles = ((InterdeviceModel)value).DeviceProfiles;
                }
                // When the content host has not been created yet, only the field is updated.
                // Otherwise the host is rebound through the getter, which means it binds to the
                // new working copy and not to value.
                if (ButtonAssignmentContent != null)
                {
                    ButtonAssignmentContent.DataContext = GetSetObjIBaseModel;
                }
            }
        }

        /// <summary>
        /// Reacts to two properties of the macro working copy. NewMacro points the focused button's
        /// device mapping at the new macro and writes the whole mapping list back. SelectedMacro
        /// refreshes the playback options and picks a default one.
        /// </summary>
        private void MainControl_PropertyChanged1(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "NewMacro")
            {
                // The current device's handle selects which mapping list is fetched.
                Ixtelin.Welbevia.Common.DeviceInfo CurrentDevice = Ixtelin.Welbevia.Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;

                // Reloads the cached mapping list from the client before editing it, so the write
                // at the end sends the latest device state with only this button changed.
                objKeyMappingList = objMappingClient.GetByDeviceHandle(CurrentDevice.Handle);
                ObservableCollection<ButtonGroup> btnGrouplst = new ObservableCollection<ButtonGroup>();
                btnGrouplst = ((CharlotteVM)DataContext).SelectedProfile.GetSetButtonGroup;

                ButtonModel objButtonModel = new ButtonModel();
                // Takes the first focused button across all groups. If groups exist but none has a
                // focused button, objButtonModel ends up null and the HID lookup below throws.
                foreach (ButtonGroup bg in objCharlotteVM.SelectedProfile.GetSetButtonGroup)
                {
                    objButtonModel = bg.ButtonList.Where(obj => obj.IsFocused).FirstOrDefault();
                    if (objButtonModel != null)
                        break;
                }

                List<Contract.MappingsLib.Mapping> MappingList = new List<Contract.MappingsLib.Mapping>();
                // A mapping matches only when both the HID usage id and the HID page equal the
                // button's values after Convert.ToUInt16; for example, HID 4 and PageID 9 match
                // only a KeyInput with HID_Id 4 and HID_Page 9.
                MappingList = objKeyMappingList.MappingList.Where(p => p.KeyInput.HID_Id == Convert.ToUInt16(objButtonModel.HID)
                && p.KeyInput.HID_Page == Convert.ToUInt16(objButtonModel.PageID)).ToList();

                Contract.MappingsLib.Mapping _Map = MappingList.FirstOrDefault();
                // In dual mode, a matching hypershift mapping is preferred over the first match;
                // if there is none, the first match stays.
                if (objCharlotteVM.GetCharlotte.SelectedProfile.IsDualMode)
                {
                    if (MappingList.Where(p => p.IsHyperShift == true).Count() > 0)
                        _Map = MappingList.Where(p => p.IsHyperShift == true).FirstOrDefault();
                }
                // When no mapping matches, nothing is changed, but the refreshed list is still
                // written back below.
                if (_Map != null)
                {
                    _Map.IsDefault = false;
                    _Map.MappingGroup = MappingGroup.Macro;
                    _Map.MacroGroup = new Contract.MappingsLib.MacroGroup();
                    // The macro is linked by its Guid, and the playback option is reset to the
                    // enum's default value.
                    _Map.MacroGroup.Id = ((MacrosConfigrationModel)sender).NewMacro.Guid;
                    _Map.MacroGroup.MacroPlaybackOption = default(Contract.MappingsLib.MacroPlaybackOption);
                    // Convert.ToBoolean turns an unset (null) IsChecked into false, so the mapping
                    // becomes hypershift only when the toggle is explicitly checked.
                    if (Convert.ToBoolean(btnDualModeToggle.IsChecked))
                    {
                        _Map.IsHyperShift = true;
                    }
                }
                // Sends the whole device mapping list back, not only the edited entry.
                objMappingClient.Set(objKeyMappingList);
            }
            else if (e.PropertyName == "SelectedMacro")
            {
                // Refreshes the playback options for the chosen macro before one is picked.
                // Sequence macros get the option whose Id equals MacroPlaybackOption.Once, which
                // is null if no option has that Id. Other macros get the first option, which
                // requires PlaybackOptions to be non-empty.
                UpdateMacroPaybackSettings(((MacrosConfigrationModel)sender).SelectedMacro, ((MacrosConfigrationModel)sender).PlaybackOptions);
                if (((MacrosConfigrationModel)sender).SelectedMacro.Type == Contract.MacroLib.MacroType.Sequence)
                {
                    ((MacrosConfigrationModel)sender).SelectedPlybackOption = ((MacrosConfigrationModel)sender).PlaybackOptions.Where(p => p.Id == (int)Contract.MappingsLib.MacroPlaybackOption.Once).FirstOrDefault();
                }
                else
                {
                    ((MacrosConfigrationModel)sender).SelectedPlybackOption = ((MacrosConfigrationModel)sender).PlaybackOptions[0];
                }
            }

        }

#endregion

#region Events       
        /// <summary>
        /// Handles the Click event of the btnCloseActionPanel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btnCloseActionPanel_Click(object sender, RoutedEventArgs e)
        {
            // Unsaved edits, meaning a working copy that differs from the snapshot, open the save
            // prompt instead of closing. With no working copy, the panel closes directly.
            if (getSetObjIBaseModel != null && !getSetObjIBaseModel.Compare(oldButtonActionBaseModel))
            {
                ShowSaveRemappedWindow();                
            }
            else
            {
                // Remove hook on when panel is cancelled
                RemoveHooks();

                // Clears the working copy, the snapshot and the last selection so the next button
                // opens with fresh state.
                getSetObjIBaseModel = null;
                oldButtonActionBaseModel = null;
                lastSelectedButtonModel = null;
                ButtonModel objButtonModel = null;
                foreach (ButtonGroup bg in objCharlotteVM.SelectedProfile.GetSetButtonGroup)
                {
                    objButtonModel = bg.ButtonList.Where(obj => obj.IsFocused).FirstOrDefault();
                    if (objButtonModel != null)
                        break;
                }
                if (objButtonModel != null)
                {
                    // Missing turbo models are replaced with new defaults before the assignment is
                    // rebound.
                    if (objButtonModel.TurboModeKeyboard == null)
                        objButtonModel.TurboModeKeyboard = new TurboModeModel();

                    if (objButtonModel.TurboModeMouse == null)
                        objButtonModel.TurboModeMouse = new TurboModeModel();

                    // Clearing the focus flag means later scans for the focused button find
                    // nothing until another button is focused.
                    objButtonModel.IsFocused = false;
                    UpdateAssignmentBinding(objButtonModel);
                }
                // The panel is hidden only when it is visible, and ShowHideButtonMapping is then
                // given the updated visibility flags.
                if (((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible)
                {
                    ((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible = false;
                    UtilityFunctions.ShowHideButtonMapping((StackPanel)pnlButtonAssignments, false, ((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible, ((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible, null);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnButtonAssignmentCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btnButtonAssignmentCancel_Click(object sender, RoutedEventArgs e)
        {
            // Remove hook on when panel is cancelled
            RemoveHooks();
            // Cancel reverts the panel to the focused button's stored assignment instead of
            // closing it.
            ButtonModel objButtonModel = null;
            foreach (ButtonGroup bg in objCharlotteVM.SelectedProfile.GetSetButtonGroup)
            {
                objButtonModel = bg.ButtonList.Where(obj => obj.IsFocused).FirstOrDefault();
                if (objButtonModel != null)
                    break;
            }
            if (objButtonModel != null)
            {
                if (objButtonModel.TurboModeKeyboard == null)
                    objButtonModel.TurboModeKeyboard = new TurboModeModel();

                if (objButtonModel.TurboModeMouse == null)
                    objButtonModel.TurboModeMouse = new TurboModeModel();

                // Refills the function list from the button and selects the entry matching its
                // stored assignment. A keyboard assignment, compared without regard to case,
                // selects the entry whose name equals the DEFAULT resource, ignoring case and
                // spaces.
                ButtonAssignmentFunctions.ItemsSource = objButtonModel.FunctionList;
                foreach (AssignmentFunctions af in ButtonAssignmentFunctions.Items)
                {
                    if (af.FunctionName == objButtonModel.Assignment)
                    {
                        af.IsSelected = true;
                        ButtonAssignmentFunctions.SelectedItem = af;
                    }
                    else if (objButtonModel.Assignment.ToUpper() == Application.Current.TryFindResource("assignmentTypeKeyboard").ToString().ToUpper() && af.FunctionName.Replace(" ", "").ToUpper() == Application.Current.TryFindResource("DEFAULT").ToString().Replace(" ", "").ToUpper())
                    {
                        af.IsSelected = true;
                        ButtonAssignmentFunctions.SelectedItem = af;
                    }
                    else
                    {
                        af.IsSelected = false;
                    }
                }
                string assignment = "";
                // Unlike the loop above, this comparison is case-sensitive against the upper-cased
                // resource text, so it matches only an Assignment that is stored in upper case.
                if (objButtonModel.Assignment == Application.Current.TryFindResource("assignmentTypeKeyboard").ToString().ToUpper())
                {
                    assignment = Application.Current.TryFindResource("Function_DEFAULT").ToString().ToUpper();
                }
                else
                {
                    assignment = objButtonModel.Assignment;
                }
                // Repeats the selection on the button's own FunctionList so its IsSelected flags
                // match the name worked out above.
                foreach (AssignmentFunctions afContainer in objButtonModel.FunctionList)
                {
                    if (afContainer.FunctionName == assignment)
                    {
                        afContainer.IsSelected = true;
                    }
                    else
                    {
                        afContainer.IsSelected = false;
                    }
                }

                // The on-the-fly element is shown only for a sensitivity assignment whose value is
                // the localized Default text.
                if (objButtonModel.ButtonAssignmentModel != null)
                {
                    if ((objButtonModel.ButtonAssignmentModel.GetType() == typeof(SensitivityModel)) && (objButtonModel.AssignmentValue == UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.Default)))
                    {
                        onthefly.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        onthefly.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    // A custom sensitivity is passed to DisplayUI as a pipe-joined string: the
                    // value "A" with XY enabled, X 800 and Y 1200 becomes "A|True|800|1200".
                    if (objButtonModel.ButtonAssignmentModel.GetType() == typeof(SensitivityModel) && objButtonModel.AssignmentValue.ToUpper() == UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.Custom).ToUpper())
                    {
                        string assignmentvalue = objButtonModel.AssignmentValue;
                        assignmentvalue = assignmentvalue + "|" + ((SensitivityModel)objButtonModel.ButtonAssignmentModel).Stage.IsXYSensitivityEnabled.ToString();
                        assignmentvalue = assignmentvalue + "|" + ((SensitivityModel)objButtonModel.ButtonAssignmentModel).Stage.XValue.ToString();
                        assignmentvalue = assignmentvalue + "|" + ((SensitivityModel)objButtonModel.ButtonAssignmentModel).Stage.YValue.ToString();
                        DisplayUI(objButtonModel.Assignment, assignmentvalue);
                    }
                    else if (objButtonModel.ButtonAssignmentModel.GetType() == typeof(MacrosConfigrationModel))
                    {
                        string assignmentvalue = objButtonModel.AssignmentValue;
                        // A macro assignment is packed as value, playback option id, option text
                        // and repeat count, separated by pipes.
                        assignmentvalue = assignmentvalue + "|" + ((MacrosConfigrationModel)objButtonModel.ButtonAssignmentModel).SelectedPlybackOption.Id;
                        assignmentvalue = assignmentvalue + "|" + ((MacrosConfigrationModel)objButtonModel.ButtonAssignmentModel).SelectedPlybackOption.Option;
                        assignmentvalue = assignmentvalue + "|" + ((MacrosConfigrationModel)objButtonModel.ButtonAssignmentModel).RepeatCount.ToString();
                        DisplayUI(objButtonModel.Assignment, assignmentvalue);
                    }
                    else if (objButtonModel.ButtonAssignmentModel.GetType() == typeof(InterdeviceModel))
                    {
                        string assignmentvalue = objButtonModel.AssignmentValue;
                        // An inter-device assignment is packed as value, product id and profile
                        // id; it needs both SelectedDevice and SelectedProfile to be set.
                        assignmentvalue = assignmentvalue + "|" + ((InterdeviceModel)objButtonModel.ButtonAssignmentModel).SelectedDevice.Product_ID;
                        assignmentvalue = assignmentvalue + "|" + ((InterdeviceModel)objButtonModel.ButtonAssignmentModel).SelectedProfile.ProfileId;
                        DisplayUI(objButtonModel.Assignment, assignmentvalue);
                    }
                    else
                    {
                        DisplayUI(objButtonModel.Assignment, objButtonModel.AssignmentValue);
                    }
                }
                else
                {
                    DisplayUI(objButtonModel.Assignment, objButtonModel.AssignmentValue);
                }
                // Runs once the panel has been restored from the stored assignment.
                DisableCancelSaveButton();
            }
        }

        /// <summary>
        /// Handles the Click event of the btnPopupReturn control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnPopupReturn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closes the prompt and leaves the panel and its edits as they were.
            popButtonAssignmentDirtyChanges.IsOpen = false;
        }

        /// <summary>
        /// Handles the Click event of the btnPopupDontSave control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnPopupDontSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            popButtonAssignmentDirtyChanges.IsOpen = false;
            // Assigns the field directly instead of the property, so the setter's copying and the
            // content rebinding do not run; the working copy simply becomes the snapshot object.
            getSetObjIBaseModel = oldButtonActionBaseModel;
        }

        /// <summary>
        /// Handles the Click event of the btnPopupSave control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private async void btnPopupSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //save button 
            await SaveNewAssignments();
        }

        /// <summary>
        /// Both save paths share SaveNewAssignments.
        /// </summary>
        private async void btnSave_Click(object sender, RoutedEventArgs e)
        {
            await SaveNewAssignments();
        }

        private void CustomiseScroller_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel events coming from ProfileDetails are left alone so that control keeps its own
            // scrolling. The event is not marked handled in either case.
            if (e.Source.GetType() != typeof(Ixtelin.Welbevia.ProfileControl.ProfileDetails))
            {
                ScrollViewer scrollviewer = (ScrollViewer)sender;
                // Turns vertical wheel motion into horizontal scrolling; for example, an offset of
                // 500 with a Delta of -120 becomes 620, which moves the view right.
                scrollviewer.ScrollToHorizontalOffset(scrollviewer.HorizontalOffset - e.Delta);
            }
        }
        private void ButtonAssignmentList_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse press in the button list hides the on-the-fly element before the selection
            // changes.
            onthefly.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Handles the CheckedChanged event of the btnDualModeToggle control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btnDualModeToggle_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // Switching between normal and dual mode resets the selection, closes both panels and
            // reloads the key states for the new mode.
            lastSelectedButtonModel = null;

            /* [Custom DualMode Cheating Way] */
            if (this.popUpIxtelinHypershift.Visibility == Visibility.Visible)
            {
                // The first-load hypershift hint is hidden, and the flag is persisted through
                // UpdateSetting so the hint does not show again.
                popUpIxtelinHypershift.Visibility = Visibility.Hidden;
                animationIxtelinHypershift.Visibility = System.Windows.Visibility.Hidden;
                /* [HAS BEEN SHOWN TO THE USER] */
                ApplicationSetting.GetApplicationSettingInstance().IsHypershiftFirstLoad = false;
                UtilityFunctions.UpdateSetting();
            }
            /* [End Custom DualMode] */
            if (((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible)
            {
                ((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible = false;
                // Each panel is hidden only if it is visible, and the updated flags are passed to
                // ShowHideButtonMapping.
                UtilityFunctions.ShowHideButtonMapping((StackPanel)pnlButtonListing, false, ((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible, ((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible, null);
            }
            if (((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible)
            {
                ((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible = false;
                UtilityFunctions.ShowHideButtonMapping((StackPanel)pnlButtonAssignments, false, ((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible, ((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible, null);
            }
            // Drops the working copy and snapshot so that no pending edit from the previous mode
            // can be compared or saved.
            getSetObjIBaseModel = null;
            oldButtonActionBaseModel = null;
            // Casting IsChecked to bool throws if the toggle is ever left in its null
            // (indeterminate) state.
            if ((bool)((ToggleButton)sender).IsChecked)
            {
                LoadKeysStatus(true);
            }
            else
            {
                LoadKeysStatus(false);
            }
            // Exceptions from AssignmentBinding are discarded so that the list rebinding below
            // still runs.
            try
            {
                CharlotteCustomizeViewControl.AssignmentBinding();
            }
            catch (Exception)
            { }
                // Rebinds the list to the profile's groups and gives the first group the top-view
                // image, which requires at least one group.
                ButtonAssignmentList.ItemsSource = objCharlotteVM.GetCharlotte.SelectedProfile.GetSetButtonGroup;
                objCharlotteVM.GetCharlotte.SelectedProfile.GetSetButtonGroup[0].GroupImage = topViewImage;
        }

        private void ButtonAssignmentContent_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Sets focus only when the working copy is a keyboard function and its editor is the
            // content shown. A null working copy throws here, so the handler assumes the panel is
            // open.
            if (getSetObjIBaseModel.GetType() == typeof(KeyboardFunctionModel) && ButtonAssignmentContent.Content.GetType() == typeof(KeyboardFunction))
            {
                ((KeyboardFunction)ButtonAssignmentContent.Content).SetFocus();
            }
        }       

        private void cmbButtonsFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The Customized filter shows a group only if at least one of its buttons is mapped;
            // for example, a group with three buttons of which none are mapped is hidden.
            if (cmbItem_Customized.IsSelected)
            {
                foreach (ButtonGroup btnGroup in objCharlotteVM.GetCharlotte.SelectedProfile.GetSetButtonGroup)
                {
                    if (btnGroup.ButtonList.Where(c => c.IsMapped == true).Count() == 0)
                    {
                        btnGroup.IsGroupVisible = false;
                    }
                    else
                    {
                        btnGroup.IsGroupVisible = true;
                    }
                }
            }
            else if (cmbItem_AllButtons.IsSelected)
            {
                // All Buttons makes every group visible. Only this branch checks for a missing
                // view model.
                if (objCharlotteVM != null)
                {
                    foreach (ButtonGroup btnGroup in objCharlotteVM.GetCharlotte.SelectedProfile.GetSetButtonGroup)
                    {
                        btnGroup.IsGroupVisible = true;
                    }
                }
            }
        }
#endregion

    }
}
