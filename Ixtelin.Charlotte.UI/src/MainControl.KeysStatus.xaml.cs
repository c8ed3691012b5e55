/*
 * Applies the saved key mappings of one layer, normal or Hypershift, to the button view models of
 * the selected profile, so each button shows its assignment text, selected function and assignment
 * model. LoadKeysStatus filters objKeyMappingList for that layer and finds the button for each
 * mapping by its primary HID code. It then fills AssignmentValue, Assignment,
 * ButtonAssignmentModel and several flags, depending on whether the mapping is a default and on
 * its MappingGroup. The method uses state held by the rest of the partial class:
 * objKeyMappingList, objCharlotteVM, objMacroClient, _keyLib, lastSelectedButtonModel and the
 * ButtonAssignmentFunctions control. After all mappings are applied, it restores the focused
 * button's function list and calls UpdateDisabledKeys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Ixtelin.Welbevia.Common;
using Contract.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using Contract.MacroLib;
using FuncHelper = Ixtelin.Welbevia.Common.UtilityFunctions;
using Contract.MappingsLib;
using Contract;
using Welbevia.Macros.Common.Utilities;
using MappingGroup = Contract.MappingsLib.MappingGroup;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace Ixtelin.Charlotte.UI
{
    /// <summary>
    /// Interaction logic for MainControl.xaml
    /// </summary>
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface, IMacro
    {
        /// <summary>
        /// Pass true to load the Hypershift layer and false for the normal layer. Only mappings
        /// whose IsHyperShift equals this flag are applied. Mappings flagged IsHypershiftMapping
        /// are skipped in both layers.
        /// </summary>
        public void LoadKeysStatus(bool isHyperShift)
        {
            // Runs before any mapping is written, so every write below lands on the button groups
            // as they stand after this call.
            RefresButtonGroup(isHyperShift);
            // The query keeps mappings on the requested layer that are not themselves Hypershift
            // mappings. For example, with isHyperShift false, a mapping with IsHyperShift true is
            // dropped, and so is one with IsHyperShift false but IsHypershiftMapping true.
            using (IEnumerator<Contract.MappingsLib.Mapping> enumerator = (from mapping in objKeyMappingList.MappingList
                                                                           where mapping.IsHyperShift == isHyperShift && !mapping.IsHypershiftMapping 
                                                                           select mapping).GetEnumerator())
            {
                // Mappings are processed in list order. If two mappings reach the same button, the
                // later one's writes are the ones that remain.
                while (enumerator.MoveNext())
                {
                    Contract.MappingsLib.Mapping objMapping = enumerator.Current;
                    // A mapping is matched against every button group of the selected profile in
                    // turn. The breaks further down decide whether the search stops at the first
                    // group that has a match.
                    foreach (var buttonGroup in objCharlotteVM.GetCharlotte.SelectedProfile.GetSetButtonGroup)
                    {
                        // Starts empty so that a wheel mapping, or a group with no matching
                        // button, falls through the Count() check below and changes nothing.
                        IEnumerable<ButtonModel> lstButtons = new List<ButtonModel>();
                        // Wheel-up and wheel-down inputs are compared as strings against the
                        // helper's string values and are never matched by HID code. They only find
                        // a button through the JIS fallback below.
                        if (objMapping.DKMInput.ToString() != FuncHelper.GetStringValue(HardwareKeyType.WheelUp))
                        {
                            if (objMapping.DKMInput.ToString() != FuncHelper.GetStringValue(HardwareKeyType.WheelDown))
                            {
                                // Where is deferred, so each later Count() and FirstOrDefault()
                                // runs this filter again over ButtonList. None of the writes below
                                // touch PrimaryHIDCode, so every FirstOrDefault() returns the same
                                // first matching button.
                                lstButtons = buttonGroup.ButtonList.Where(button => button.PrimaryHIDCode == (ushort)objMapping.DKMInput);
                            }
                        }
                        //when all mappings are not loaded in memory we need to find a button using objMapping.KeyInput.HID_Id
                        //but for Japanese keyboard 1-A2/JIS Backslash and 1-E6/JIS Yen both scancode have same HID_Id
                        //so to find a button in viewmodel that added in code already, need to use primary hid code
                        if (CharlotteCustomizeViewControl.GetType().ToString() == "Ixtelin.Welbevia.CharlotteCustomizeViewJP.CharlotteCustomizeViewJP")
                        {
                            // The fallback is tried only when the HID-code search found nothing. A
                            // first match by primary HID code always takes priority over the
                            // configured JIS codes.
                            if (lstButtons.Count() == 0 && objMapping.KeyInput.HID_Id == 49)
                            {
                                // Convert.ToInt32 turns the configured value into an int for
                                // comparison. If the configured value cannot be converted, it
                                // throws while the filter runs, at the following Count().
                                lstButtons = buttonGroup.ButtonList.Where(button => button.PrimaryHIDCode == Convert.ToInt32(ConfigOptions.HID_CODE_JIS_BACKSLASH));
                            }
                            // This check runs after the backslash fallback and sees its result. So
                            // if the backslash search already matched, the HID_Id 50 search is
                            // skipped even when it would also match.
                            if (lstButtons.Count() == 0 && objMapping.KeyInput.HID_Id == 50)
                            {
                                lstButtons = buttonGroup.ButtonList.Where(button => button.PrimaryHIDCode == Convert.ToInt32(ConfigOptions.HID_CODE_JIS_YEN));
                            }
                        }
                        // Buttons are only updated when at least one was found. Only the first
                        // match is ever written to, even if several buttons in the group share the
                        // HID code.
                        if (lstButtons.Count() > 0)
                        {
                            // Also deferred: the IsSelected test is evaluated at the moment
                            // Count() or FirstOrDefault() is called, not here.
                            IEnumerable<AssignmentFunctions> lstSelectedFunction = lstButtons.FirstOrDefault().FunctionList.Where(f => (f.IsSelected == true));
                            // Default mappings only refresh a button that already has a selected
                            // function. They never set IsMapped and never break the group loop, so
                            // the same default mapping can update a matching button in later
                            // groups too.
                            if (objMapping.IsDefault)
                            {
                                if (lstSelectedFunction.Count() > 0)
                                {
                                    // A default mapping in the Disable group shows the localized
                                    // Disable text and resets the model to DefaultModel, instead
                                    // of building text through KeyHelper.
                                    if(objMapping.MappingGroup == MappingGroup.Disable)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(DisableAssignmentType.Disable);
                                        lstSelectedFunction.FirstOrDefault().IsSelected = true;
                                        lstButtons.FirstOrDefault().ButtonAssignmentModel = new DefaultModel();
                                    }
                                    else
                                    {
                                        lstSelectedFunction.FirstOrDefault().IsSelected = true;
                                        // For every other default mapping, the shown text comes
                                        // from KeyHelper, and the button keeps its existing
                                        // ButtonAssignmentModel.
                                        lstButtons.FirstOrDefault().AssignmentValue = new KeyHelper().GetAssignmentText(objMapping);
                                    }
                                    
                                }
                            }
                            else
                            {
                                // Non-default mappings are handled by MappingGroup from here on. A
                                // group not listed below writes nothing to the button, but the
                                // button is still marked mapped at the end.
                                if (objMapping.MappingGroup == MappingGroup.Sensitivity)
                                {
                                    // Only the six listed sensitivity actions set text. Any other
                                    // SensitivityAssignment leaves the previous AssignmentValue,
                                    // which is then title-cased further down.
                                    if (objMapping.SensitivityGroup.SensitivityAssignment == SensitivityAssignment.DPI_Up)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(SensitivityAssignmentType.IncreaseSensitivity);
                                    }
                                    else if (objMapping.SensitivityGroup.SensitivityAssignment == SensitivityAssignment.DPI_Down)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(SensitivityAssignmentType.DecreaseSensitivity);
                                    }
                                    else if (objMapping.SensitivityGroup.SensitivityAssignment == SensitivityAssignment.IncreaseX)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(SensitivityAssignmentType.IncreaseX);
                                    }
                                    else if (objMapping.SensitivityGroup.SensitivityAssignment == SensitivityAssignment.DecreaseX)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(SensitivityAssignmentType.DecreaseX);
                                    }
                                    else if (objMapping.SensitivityGroup.SensitivityAssignment == SensitivityAssignment.IncreaseY)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(SensitivityAssignmentType.IncreaseY);
                                    }
                                    else if (objMapping.SensitivityGroup.SensitivityAssignment == SensitivityAssignment.DecreaseY)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(SensitivityAssignmentType.DecreaseY);
                                    }
                                    // Selects only the functions whose key equals this literal and
                                    // clears the rest, so the button's function list shows the
                                    // sensitivity function as current. Every branch below uses the
                                    // same pattern with its own key string.
                                    foreach (var function in lstButtons.FirstOrDefault().FunctionList)
                                    {
                                        function.IsSelected = function.FunctionKey == "SENSITIVITY";
                                    }
                                    // Builds a fresh SensitivityModel from the mapping.
                                    // Independent turns on separate X and Y values.
                                    SensitivityModel objSensitivityModel = new SensitivityModel();
                                    objSensitivityModel.Stage.IsXYSensitivityEnabled = objMapping.SensitivityGroup.Independent;
                                    // Convert.ToInt32 converts the stored X and Y values to ints
                                    // for the stage model. A value that does not fit in an int
                                    // makes it throw OverflowException.
                                    objSensitivityModel.Stage.XValue = System.Convert.ToInt32(objMapping.SensitivityGroup.X);
                                    objSensitivityModel.Stage.YValue = System.Convert.ToInt32(objMapping.SensitivityGroup.Y);

                                    lstButtons.FirstOrDefault().ButtonAssignmentModel = objSensitivityModel;
                                    lstButtons.FirstOrDefault().Assignment = FuncHelper.GetStringValue(AssignmentType.Sensitivity);
                                    // Title-cases the text using the current thread's culture. For
                                    // example, "increase sensitivity" becomes "Increase
                                    // Sensitivity", while words written entirely in capitals are
                                    // left as they are.
                                    lstButtons.FirstOrDefault().AssignmentValue = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(lstButtons.FirstOrDefault().AssignmentValue);
                                }
                                else if (objMapping.MappingGroup == MappingGroup.Mouse)
                                {
                                    foreach (var function in lstButtons.FirstOrDefault().FunctionList)
                                    {
                                        function.IsSelected = function.FunctionKey == "MOUSE FUNCTION";
                                    }
                                    // Cases not listed here leave the button's previous
                                    // AssignmentValue in place. The assignment type, turbo
                                    // settings and title-casing below are still applied.
                                    switch (objMapping.MouseGroup.MouseAssignment)
                                    {
                                        // Menu is shown as the right-click label, Click as
                                        // left-click and ScrollClick as the middle-button label.
                                        case MouseAssignment.Menu:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MouseAssignmentType.RightClick);
                                            break;

                                        case MouseAssignment.Click:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MouseAssignmentType.LeftClick);
                                            break;

                                        case MouseAssignment.ScrollClick:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MouseAssignmentType.MiddleButton);
                                            break;

                                        case MouseAssignment.MouseDpiCycleDown:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MouseAssignmentType.StepDpiDown);
                                            break;

                                        case MouseAssignment.MouseDpiCycleUp:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MouseAssignmentType.StepDpiUp);
                                            break;

                                        case MouseAssignment.DoubleClick:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MouseAssignmentType.DoubleClick);
                                            break;

                                        case MouseAssignment.MouseCyclePollingRateUp:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MouseAssignmentType.CyclePollingRateUp);
                                            break;

                                        case MouseAssignment.MouseCyclePollingRateDown:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MouseAssignmentType.CyclePollingRateDown);
                                            break;

                                        // Previous and Next are shown as the back-side and
                                        // front-side labels.
                                        case MouseAssignment.Previous:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MouseAssignmentType.BackSide);
                                            break;

                                        case MouseAssignment.Next:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MouseAssignmentType.FrontSide);
                                            break;
                                    }
                                    lstButtons.FirstOrDefault().Assignment = FuncHelper.GetStringValue(AssignmentType.MouseFunction);
                                    // Turbo state and speed are copied from the mapping's mouse
                                    // group onto the button's mouse turbo settings. These are
                                    // separate from the keyboard turbo settings filled in the
                                    // Keyboard branch.
                                    lstButtons.FirstOrDefault().TurboModeMouse.IsEnabled = objMapping.MouseGroup.TurboMode.IsTurbo;
                                    lstButtons.FirstOrDefault().TurboModeMouse.TurboSpeed = objMapping.MouseGroup.TurboMode.KeysPerSecond;
                                    lstButtons.FirstOrDefault().AssignmentValue = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(lstButtons.FirstOrDefault().AssignmentValue);
                                }
                                else if (objMapping.MappingGroup == MappingGroup.Win8Shortcuts)
                                {
                                    // Each Windows shortcut assignment is checked in order and
                                    // maps to its localized label. Snipping_Tool uses the Snip
                                    // label. An assignment not in this chain keeps the previous
                                    // text.
                                    if (objMapping.WindowsShortcutGroup.WindowsShortcutAssignment == WindowsShortcutAssignment.Charm)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(WindowsShortcutAssignmentType.Charm);
                                    }
                                    else if (objMapping.WindowsShortcutGroup.WindowsShortcutAssignment == WindowsShortcutAssignment.Devices)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(WindowsShortcutAssignmentType.Devices);
                                    }
                                    else if (objMapping.WindowsShortcutGroup.WindowsShortcutAssignment == WindowsShortcutAssignment.Search)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(WindowsShortcutAssignmentType.Search);
                                    }
                                    else if (objMapping.WindowsShortcutGroup.WindowsShortcutAssignment == WindowsShortcutAssignment.Settings)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(WindowsShortcutAssignmentType.Settings);
                                    }
                                    else if (objMapping.WindowsShortcutGroup.WindowsShortcutAssignment == WindowsShortcutAssignment.Share)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(WindowsShortcutAssignmentType.Share);
                                    }
                                    else if (objMapping.WindowsShortcutGroup.WindowsShortcutAssignment == WindowsShortcutAssignment.Start)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(WindowsShortcutAssignmentType.Start);
                                    }
                                    else if (objMapping.WindowsShortcutGroup.WindowsShortcutAssignment == WindowsShortcutAssignment.AllApps)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(WindowsShortcutAssignmentType.AllApps);
                                    }
                                    else if (objMapping.WindowsShortcutGroup.WindowsShortcutAssignment == WindowsShortcutAssignment.VirtualDesktop)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(WindowsShortcutAssignmentType.VirtualDesktop);
                                    }
                                    else if (objMapping.WindowsShortcutGroup.WindowsShortcutAssignment == WindowsShortcutAssignment.Action)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(WindowsShortcutAssignmentType.Action);
                                    }
                                    else if (objMapping.WindowsShortcutGroup.WindowsShortcutAssignment == WindowsShortcutAssignment.Copilot)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(WindowsShortcutAssignmentType.Copilot);
                                    }
                                    else if (objMapping.WindowsShortcutGroup.WindowsShortcutAssignment == WindowsShortcutAssignment.Speak)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(WindowsShortcutAssignmentType.Speak);
                                    }
                                    else if (objMapping.WindowsShortcutGroup.WindowsShortcutAssignment == WindowsShortcutAssignment.Dictate)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(WindowsShortcutAssignmentType.Dictate);
                                    }
                                    else if (objMapping.WindowsShortcutGroup.WindowsShortcutAssignment == WindowsShortcutAssignment.Screenshot)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(WindowsShortcutAssignmentType.Screenshot);
                                    }
                                    else if (objMapping.WindowsShortcutGroup.WindowsShortcutAssignment == WindowsShortcutAssignment.Snipping_Tool)
                                    {
                                        lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(WindowsShortcutAssignmentType.Snip);
                                    }
                                    
                                    foreach (var function in lstButtons.FirstOrDefault().FunctionList)
                                    {
                                        function.IsSelected = function.FunctionKey == "WINDOWS SHORTCUTS";
                                    }
                                    // A new, empty WindowsShortcutsModel is attached; which
                                    // shortcut is chosen is carried only by AssignmentValue.
                                    lstButtons.FirstOrDefault().ButtonAssignmentModel = new WindowsShortcutsModel();
                                    lstButtons.FirstOrDefault().Assignment = FuncHelper.GetStringValue(AssignmentType.WindowsShortcuts);
                                    lstButtons.FirstOrDefault().AssignmentValue = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(lstButtons.FirstOrDefault().AssignmentValue);
                                }
                                else if (objMapping.MappingGroup == MappingGroup.Interdevice)
                                {
                                    // Resolves the target from live data: the connected device is
                                    // found by name, and its profiles are read using that device's
                                    // Handle.
                                    InterdeviceModel objInter = new InterdeviceModel();
                                    objInter.ConnectedDevices = GetConnectedDevices();
                                    objInter.SelectedDevice = objInter.ConnectedDevices.Find(dev => dev.Name == objMapping.InterDeviceGroup.DeviceName);
                                    objInter.DeviceProfiles = GetDeviceProfiles(objInter.SelectedDevice.Handle);
                                    // The profile is found by GUID, and its Name becomes the shown
                                    // text. Device and profile must both be found, because the
                                    // code reads SelectedDevice.Handle and SelectedProfile.Name
                                    // directly.
                                    objInter.SelectedProfile = objInter.DeviceProfiles.Find(profile => profile.ProfileId == objMapping.InterDeviceGroup.ProfileGuid);
                                    lstButtons.FirstOrDefault().AssignmentValue = objInter.SelectedProfile.Name;
                                    foreach (var function in lstButtons.FirstOrDefault().FunctionList)
                                    {
                                        function.IsSelected = function.FunctionKey == "INTER-DEVICE";
                                    }
                                    lstButtons.FirstOrDefault().ButtonAssignmentModel = objInter;
                                    lstButtons.FirstOrDefault().Assignment = FuncHelper.GetStringValue(AssignmentType.InterDevice);
                                }
                                else if (objMapping.MappingGroup == MappingGroup.TextBlock)
                                {
                                    TextFunctionModel objText = new TextFunctionModel();
                                    foreach (var function in lstButtons.FirstOrDefault().FunctionList)
                                    {
                                        function.IsSelected = function.FunctionKey == "TEXT FUNCTION";
                                    }
                                    // The shown text is the mapping's stored text block, unchanged
                                    // and not title-cased.
                                    lstButtons.FirstOrDefault().AssignmentValue = objMapping.TextBlockGroup.Text;
                                    lstButtons.FirstOrDefault().ButtonAssignmentModel = new TextFunctionModel();
                                    lstButtons.FirstOrDefault().Assignment = FuncHelper.GetStringValue(AssignmentType.Text);
                                }
                                else if (objMapping.MappingGroup == MappingGroup.Profile)
                                {
                                    // The shown text is the target profile's name taken from the
                                    // mapping itself, with no lookup among existing profiles.
                                    lstButtons.FirstOrDefault().AssignmentValue = objMapping.ProfileGroup.Name;
                                    foreach (var function in lstButtons.FirstOrDefault().FunctionList)
                                    {
                                        function.IsSelected = function.FunctionKey == "SWITCH PROFILE";
                                    }
                                    lstButtons.FirstOrDefault().ButtonAssignmentModel = new SwitchProfileModel();
                                    lstButtons.FirstOrDefault().Assignment = FuncHelper.GetStringValue(AssignmentType.SwitchProfile);
                                }
                                else if (objMapping.MappingGroup == MappingGroup.Lightpac)
                                {
                                    // Shows the lighting name stored on the mapping and attaches
                                    // an empty SwitchLightingModel.
                                    lstButtons.FirstOrDefault().AssignmentValue = objMapping.LightpacGroup.Name;
                                    foreach (var function in lstButtons.FirstOrDefault().FunctionList)
                                    {
                                        function.IsSelected = function.FunctionKey == "SWITCH LIGHTING";
                                    }
                                    lstButtons.FirstOrDefault().ButtonAssignmentModel = new SwitchLightingModel();
                                    lstButtons.FirstOrDefault().Assignment = FuncHelper.GetStringValue(AssignmentType.SwitchLighting);
                                }
                                else if (objMapping.MappingGroup == MappingGroup.Macro)
                                {
                                    // The macro is loaded from objMacroClient by the Id stored in
                                    // the mapping, and its current name is shown, so renaming a
                                    // macro updates the button text.
                                    Macro macro = objMacroClient.Get(objMapping.MacroGroup.Id);
                                    lstButtons.FirstOrDefault().AssignmentValue = macro.Name;
                                    foreach (var function in lstButtons.FirstOrDefault().FunctionList)
                                    {
                                        function.IsSelected = function.FunctionKey == "MACRO";
                                    }
                                    MacrosConfigrationModel objMacrosConfigrationModel = new MacrosConfigrationModel()
                                    {
                                        RepeatCount = objMapping.MacroGroup.RepeatCount
                                    };

                                    // The Id is the numeric value of the playback enum. The Option
                                    // string is filled by the switch below, and a playback option
                                    // not listed there keeps the model's default Option.
                                    objMacrosConfigrationModel.SelectedPlybackOption.Id = (int)objMapping.MacroGroup.MacroPlaybackOption;

                                    switch (objMapping.MacroGroup.MacroPlaybackOption)
                                    {
                                        case MacroPlaybackOption.ContinuousToggle:
                                            objMacrosConfigrationModel.SelectedPlybackOption.Option = FuncHelper.GetStringValue(PlayBackOptionsEnum.Toggle);
                                            break;
                                        case MacroPlaybackOption.ContinuousHeld:
                                            objMacrosConfigrationModel.SelectedPlybackOption.Option = FuncHelper.GetStringValue(PlayBackOptionsEnum.Hold);
                                            break;
                                        case MacroPlaybackOption.WhilePressed:
                                            objMacrosConfigrationModel.SelectedPlybackOption.Option = FuncHelper.GetStringValue(PlayBackOptionsEnum.WhilePressed);
                                            break;
                                        // NTimes maps to the repeat-count option; the count itself
                                        // was copied into RepeatCount when the model was created.
                                        case MacroPlaybackOption.NTimes:
                                            objMacrosConfigrationModel.SelectedPlybackOption.Option = FuncHelper.GetStringValue(PlayBackOptionsEnum.RepeatCount);
                                            break;
                                        case MacroPlaybackOption.Loop:
                                            objMacrosConfigrationModel.SelectedPlybackOption.Option = FuncHelper.GetStringValue(PlayBackOptionsEnum.Loop);
                                            break;
                                    }

                                    // Called for the current device from the application settings;
                                    // its return value is not used here.
                                    FuncHelper.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
                                    // IsMacro is set only in this branch; no other branch in this
                                    // method sets or clears it.
                                    lstButtons.FirstOrDefault().IsMacro = true;
                                    lstButtons.FirstOrDefault().ButtonAssignmentModel = objMacrosConfigrationModel;
                                    lstButtons.FirstOrDefault().Assignment = FuncHelper.GetStringValue(AssignmentType.Macro);
                                }
                                else if (objMapping.MappingGroup == MappingGroup.Multimedia)
                                {
                                    // Each multimedia assignment maps to one localized label. An
                                    // assignment not listed keeps the previous AssignmentValue.
                                    switch (objMapping.MultimediaGroup.MultimediaAssignment)
                                    {
                                        case MultimediaAssignment.MuteVolume:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MultimediaAssignmentType.MuteVolume);
                                            break;

                                        case MultimediaAssignment.VolumeUp:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MultimediaAssignmentType.VolumeUp);
                                            break;

                                        case MultimediaAssignment.VolumeDown:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MultimediaAssignmentType.VolumeDown);
                                            break;

                                        case MultimediaAssignment.NextTrack:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MultimediaAssignmentType.NextTrack);
                                            break;

                                        case MultimediaAssignment.PrevTrack:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MultimediaAssignmentType.PreviousTrack);
                                            break;

                                        case MultimediaAssignment.Stop:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MultimediaAssignmentType.StopTrack);
                                            break;

                                        case MultimediaAssignment.Play:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MultimediaAssignmentType.PlayPauseTrack);
                                            break;

                                        case MultimediaAssignment.OpenMediaPlayer:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MultimediaAssignmentType.OpenMediaPlayer);
                                            break;

                                        // EmailLaunch and OpenMail share the same "open email"
                                        // label.
                                        case MultimediaAssignment.EmailLaunch:
                                        case MultimediaAssignment.OpenMail:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MultimediaAssignmentType.OpenEmail);
                                            break;

                                        case MultimediaAssignment.OpenCalculator:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MultimediaAssignmentType.OpenCalculator);
                                            break;

                                        // The home-browser launch is shown with the
                                        // open-web-browser label.
                                        case MultimediaAssignment.HomeBrowserLaunch:
                                            lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetLocalizedValue(MultimediaAssignmentType.OpenWebBrowser);
                                            break;
                                    }

                                    foreach (var function in lstButtons.FirstOrDefault().FunctionList)
                                    {
                                        function.IsSelected = function.FunctionKey == "MULTIMEDIA";
                                    }
                                    lstButtons.FirstOrDefault().ButtonAssignmentModel = new MultimediaModel();
                                    lstButtons.FirstOrDefault().Assignment = FuncHelper.GetStringValue(AssignmentType.Multimedia);
                                }
                                else if (objMapping.MappingGroup == MappingGroup.Keyboard)
                                {
                                    // Starts empty, so a Keyboard mapping with no KeyGroup shows
                                    // blank text.
                                    string keyName = string.Empty;

                                    if (objMapping.KeyGroup != null)
                                    {
                                        // The text is the modifier name followed by the key name.
                                        // The key name is looked up from the scancode, whether the
                                        // FN modifier flag is set, and the virtual key.
                                        keyName = RzKeyConverter.GetRzModifierName((int)objMapping.KeyGroup.KeyAssignment.Modifier);
                                        keyName += _keyLib.GetKeyName(objMapping.KeyGroup.KeyAssignment.Scancode, objMapping.KeyGroup.KeyAssignment.Modifier.HasFlag(Contract.MappingsLib.Modifier.FN), objMapping.KeyGroup.KeyAssignment.VirtualKey);
                                    }

                                    lstButtons.FirstOrDefault().AssignmentValue = keyName;
                                    foreach (var function in lstButtons.FirstOrDefault().FunctionList)
                                    {
                                        function.IsSelected = function.FunctionKey == "KEYBOARD FUNCTION";
                                    }
                                    lstButtons.FirstOrDefault().ButtonAssignmentModel = new KeyboardFunctionModel();
                                    lstButtons.FirstOrDefault().Assignment = FuncHelper.GetStringValue(AssignmentType.KeyboardFunction);
                                    // Turbo state and speed are read from KeyGroup and copied onto
                                    // the keyboard turbo settings.
                                    lstButtons.FirstOrDefault().TurboModeKeyboard.IsEnabled = objMapping.KeyGroup.TurboMode.IsTurbo;
                                    lstButtons.FirstOrDefault().TurboModeKeyboard.TurboSpeed = objMapping.KeyGroup.TurboMode.KeysPerSecond;
                                }
                                else if (objMapping.MappingGroup == MappingGroup.Disable)
                                {
                                    // A non-default Disable mapping shows the localized Disable
                                    // text, selects the DISABLE function and sets IsDisabled. The
                                    // default-mapping path above sets neither IsDisabled nor
                                    // DisableModel.
                                    lstButtons.FirstOrDefault().AssignmentValue = Ixtelin.Welbevia.Common.UtilityFunctions.GetLocalizedValue(Ixtelin.Welbevia.Common.DisableAssignmentType.Disable);
                                    foreach (var function in lstButtons.FirstOrDefault().FunctionList)
                                    {
                                        function.IsSelected = function.FunctionKey == "DISABLE";
                                    }
                                    lstButtons.FirstOrDefault().ButtonAssignmentModel = new DisableModel();
                                    lstButtons.FirstOrDefault().Assignment = FuncHelper.GetStringValue(AssignmentType.Disable);
                                    lstButtons.FirstOrDefault().IsDisabled = true;
                                }
                                else if (objMapping.MappingGroup == MappingGroup.Launch)
                                {
                                    LaunchProgramsModel objModel = new LaunchProgramsModel();
                                    // A non-empty Path wins over Url. If both are empty, the text
                                    // is not changed and neither SelectedProgram nor
                                    // SelectedWebsite is set.
                                    if (objMapping.LaunchGroup.Path != "")
                                    {
                                        // Shows only the last backslash-separated segment. For
                                        // example, C:\Tools\app.exe becomes app.exe. A path ending
                                        // in a backslash gives an empty last segment and so shows
                                        // empty text.
                                        string fileOrFolder = objMapping.LaunchGroup.Path.Split('\\')[objMapping.LaunchGroup.Path.Split('\\').Length - 1];
                                        lstButtons.FirstOrDefault().AssignmentValue = fileOrFolder;
                                        objModel.SelectedProgram = true;
                                    }
                                    else if(objMapping.LaunchGroup.Url != "")
                                    {
                                        // A URL is shown in full, and the model is marked as a
                                        // website selection.
                                        lstButtons.FirstOrDefault().AssignmentValue = objMapping.LaunchGroup.Url;
                                        objModel.SelectedWebsite = true;
                                    }
                                    foreach (var function in lstButtons.FirstOrDefault().FunctionList)
                                    {
                                        function.IsSelected = function.FunctionKey == "LAUNCH PROGRAM";
                                    }
                                    
                                    lstButtons.FirstOrDefault().ButtonAssignmentModel = objModel;
                                    lstButtons.FirstOrDefault().Assignment = FuncHelper.GetStringValue(AssignmentType.LaunchProgram);
                                }
                                else if (objMapping.MappingGroup == MappingGroup.HyperShift)
                                {
                                    // Unlike the other branches, this text comes from
                                    // GetStringValue, not GetLocalizedValue.
                                    lstButtons.FirstOrDefault().AssignmentValue = FuncHelper.GetStringValue(HyperShiftAssignmentType.HyperShift);
                                    foreach (var function in lstButtons.FirstOrDefault().FunctionList)
                                    {
                                        if (function.FunctionKey == "IXTELIN HYPERSHIFT")
                                        {
                                            // In a dual-mode profile the Hypershift button is
                                            // marked disabled. The check after the loop sets the
                                            // same flag again, whether or not the function key was
                                            // found in the list.
                                            if (objCharlotteVM.GetCharlotte.SelectedProfile.IsDualMode)
                                            {
                                                lstButtons.FirstOrDefault().IsDisabled = true;
                                            }                                            
                                            function.IsSelected = true;
                                        }
                                        else
                                        {
                                            function.IsSelected = false;
                                        }
                                    }
                                    if (objCharlotteVM.GetCharlotte.SelectedProfile.IsDualMode)
                                    {
                                        lstButtons.FirstOrDefault().IsDisabled = true;
                                    }
                                    lstButtons.FirstOrDefault().ButtonAssignmentModel = new HypershiftModel();
                                    lstButtons.FirstOrDefault().Assignment = FuncHelper.GetStringValue(AssignmentType.Hypershift);
                                }

                                // A HypershiftMapping-group mapping leaves the group loop without
                                // setting IsMapped, so its button stays unmarked.
                                if (objMapping.MappingGroup == MappingGroup.HypershiftMapping)
                                {
                                    break;
                                }
                                // Marks the button as carrying a real, non-default assignment. Any
                                // group not handled above reaches this line too.
                                lstButtons.FirstOrDefault().IsMapped = true;

                                // Leaves the group loop, so a non-default mapping is applied to at
                                // most one button: the first match in the first group that has
                                // one.
                                break;
                            }
                        }
                    }
                }
            }
            // This restore step runs only when some button was selected before. It copies that
            // button's selected function onto the button that currently has focus.
            if (lastSelectedButtonModel != null)
            {
                foreach (var buttonGroup in objCharlotteVM.GetCharlotte.SelectedProfile.GetSetButtonGroup)
                {
                    // Finds the first focused button in each group. If more than one group has a
                    // focused button, the last one's function list ends up as the ItemsSource.
                    ButtonModel btnFocused = buttonGroup.ButtonList.FirstOrDefault(btn => btn.IsFocused);
                    if (btnFocused != null)
                    {
                        btnFocused.IsFocused = true;
                        // The function list control is rebound to the focused button's
                        // FunctionList, so it shows whatever the mapping pass just selected.
                        ButtonAssignmentFunctions.ItemsSource = btnFocused.FunctionList;
                        // The selection is read from lastSelectedButtonModel, not from the focused
                        // button. If that model has no selected function, the focused button keeps
                        // the selection the mappings gave it.
                        AssignmentFunctions currentFunction = lastSelectedButtonModel.FunctionList.FirstOrDefault(f => f.IsSelected == true);
                        if (currentFunction != null)
                        {
                            foreach (var function in btnFocused.FunctionList)
                            {
                                // Matches by FunctionKey, so exactly the functions sharing the
                                // previous key become selected, overriding what the mapping pass
                                // chose for the focused button.
                                function.IsSelected = function.FunctionKey == currentFunction.FunctionKey;
                            }
                        }
                    }
                }
            }

            // Runs last, after every mapping and the focus restore have been applied to the button
            // models.
            UpdateDisabledKeys(false);
        }
    }
}
