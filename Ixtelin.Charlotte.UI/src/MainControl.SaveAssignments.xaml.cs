/*
 * Saves the assignment chosen in the editor for the focused key. SaveNewAssignments finds that
 * button, looks up its stored mapping in objKeyMappingList and builds a new Mapping from it. The
 * runtime type of getSetObjIBaseModel selects one branch, which sets the button's display fields,
 * refreshes its binding and fills the matching group of the mapping. A one-entry Mappings
 * container is sent through objMappingClient.Set, and objKeyMappingList is then reloaded by device
 * handle. Outside dual mode the key's hypershift-layer entry may then be adjusted and written
 * back, and LoadKeysStatus plus a final binding update finish the save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Animation;
using Ixtelin.Welbevia.ButtonAssignment;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using SensitivityType = Ixtelin.Welbevia.ButtonAssignment.SensitivityType;

namespace Ixtelin.Charlotte.UI
{
    public partial class MainControl : System.Windows.Controls.UserControl, CommonNavigationalPropertiesInterface, IMacro
    {
        /// <summary>
		/// This event is fired, when save button is clicked.
		/// Update the ObjLocal object of the selected Key within the correct button group.
		/// Update the button assignment block, if it is needed.
		/// Persist the data to Synapse backend
		/// </summary>
		public async Task SaveNewAssignments()
        {
            // Called before any check, so it runs even when one of the early returns below ends
            // the save without writing anything.
            DisableCancelSaveButton();
            // Stays null when no button group holds a focused button; the loop below is the only
            // place it is set.
            ButtonModel newSelectedBtn = null;

            // Groups are scanned in order and the first focused button found wins. The break stops
            // the scan, so a focused button in a later group is never considered.
            foreach (ButtonGroup bg in this.objCharlotteVM.SelectedProfile.GetSetButtonGroup)
            {
                // Where(...).FirstOrDefault() gives the first button in this group's ButtonList
                // with IsFocused set, or null when none is focused.
                newSelectedBtn = bg.ButtonList.Where(obj => obj.IsFocused).FirstOrDefault();
                if (newSelectedBtn != null)
                    break;
            }

            // ValidateChangeInAssignment decides whether the save goes on. On false the method
            // returns with no mapping changed and no call to the mapping client.
            if (!ValidateChangeInAssignment(newSelectedBtn))
                return;   

            // HID and PageID are converted with Convert.ToUInt16 below, so empty values end the
            // save here. Text that passes this check but is non-numeric, or outside 0 to 65535,
            // makes those conversions throw.
            if (String.IsNullOrEmpty(newSelectedBtn.HID) || String.IsNullOrEmpty(newSelectedBtn.PageID))
                return;

            // The empty list is replaced at once. MappingByHIDs becomes a deferred LINQ query over
            // objKeyMappingList.MappingList, and each later Count or FirstOrDefault runs it again.
            IEnumerable<Contract.MappingsLib.Mapping> MappingByHIDs = new List<Contract.MappingsLib.Mapping>();

            // Keeps entries whose KeyInput HID id and page equal the focused button's. For HID "4"
            // and page "7", only entries with HID_Id 4 and HID_Page 7 pass. The lambda reads
            // newSelectedBtn.HID each time the query runs, not once.
            MappingByHIDs = objKeyMappingList.MappingList.Where(p => p.KeyInput.HID_Id == Convert.ToUInt16(newSelectedBtn.HID) && p.KeyInput.HID_Page == Convert.ToUInt16(newSelectedBtn.PageID));

            // Applies to one view type only, recognised by its full runtime type name. When HID
            // "50" has no stored entry, the button's HID is rewritten to "49" and the query is
            // rebuilt. Every later HID comparison and conversion in this method then uses 49, and
            // the button model keeps the new HID.
            if (this.CharlotteCustomizeViewControl.GetType().ToString() == "Ixtelin.Welbevia.CharlotteCustomizeViewJP.CharlotteCustomizeViewJP" && MappingByHIDs.Count() == 0 && newSelectedBtn.HID == "50") 
            {
                newSelectedBtn.HID = "49";
                // The HID is given here as the number 49, while the page still comes from the
                // button's PageID text.
                MappingByHIDs = objKeyMappingList.MappingList.Where(p => p.KeyInput.HID_Id == 49 && p.KeyInput.HID_Page == Convert.ToUInt16(newSelectedBtn.PageID));
            }
          
            // Outside dual mode this is the first match in list order, whichever layer that entry
            // belongs to. It is null when nothing matched.
            Contract.MappingsLib.Mapping mapping = MappingByHIDs.FirstOrDefault();

            // In dual mode the hypershift-flagged entry is preferred. When the key has no such
            // entry, the first match from above is kept.
            if (this.objCharlotteVM.GetCharlotte.SelectedProfile.IsDualMode)
            {
                if (MappingByHIDs.Where(p => p.IsHyperShift).Count() > 0)
                {
                    mapping = MappingByHIDs.Where(p => p.IsHyperShift).FirstOrDefault();
                }
            }

            // A fresh container that will carry only the one changed mapping. The first Set below
            // receives this single entry, not the whole list.
            Contract.MappingsLib.Mappings Mappings = new Contract.MappingsLib.Mappings();
            // The device comes from the application-wide settings instance and the profile from
            // the view model's selected profile.
            Mappings.Device = UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
            Mappings.Profile = this.objCharlotteVM.GetCharlotte.SelectedProfile.DeviceProfile;

            // Built from the mapping found above. Each branch below overwrites only the parts its
            // assignment type uses; everything else is whatever this constructor takes from that
            // mapping.
            Contract.MappingsLib.Mapping newMapping = new Contract.MappingsLib.Mapping(mapping);
            // Every branch except Default sets this to false again. Only the Default branch can
            // end with another value, because it may replace newMapping entirely.
            newMapping.IsDefault = false;

            // Branches compare exact runtime types with ==, so a subclass of any of these models
            // matches none of them. With no match, newMapping is saved as built above with
            // IsDefault false.
            if( this.getSetObjIBaseModel.GetType() == typeof(DefaultModel))
            {
                newSelectedBtn.Assignment = UtilityFunctions.GetStringValue(AssignmentType.Default);
                newSelectedBtn.IsMapped = false;
                // This is the only branch that sets IsMapped to false. The macro branch leaves it
                // unchanged, and every other branch sets it to true.
                newSelectedBtn.AssignmentValue = ((DefaultModel)this.getSetObjIBaseModel).DefaultKey;
                this.UpdateAssignmentBinding(newSelectedBtn);

                // -1 stands for not found and is overwritten by FindIndex.
                int DefaultMappingIndex = -1;

                // The match compares text. Convert.ToString of an HID_Id of 4 gives "4", so it
                // equals a button HID of "4" but not "04".
                DefaultMappingIndex = _defaultMappings.MappingList.FindIndex(x => Convert.ToString(x.KeyInput.HID_Id) == newSelectedBtn.HID && Convert.ToString(x.KeyInput.HID_Page) == newSelectedBtn.PageID);

                // When a default entry is found, it replaces newMapping outright, so IsDefault and
                // every group come from that stored default. When none is found, the copy built
                // above is saved with IsDefault false.
                if (DefaultMappingIndex >= 0)
                {
                    newMapping = _defaultMappings.MappingList[DefaultMappingIndex];
                }
            }
            else if (getSetObjIBaseModel.GetType() == typeof(SwitchProfileModel))
            {
                newSelectedBtn.Assignment = UtilityFunctions.GetStringValue(AssignmentType.SwitchProfile);
                newSelectedBtn.IsMapped = true;
                // The button shows the profile's name, while the mapping stores the whole selected
                // profile object.
                newSelectedBtn.AssignmentValue = ((SwitchProfileModel)this.getSetObjIBaseModel).SelectedProfile.Name;
                this.UpdateAssignmentBinding(newSelectedBtn);
                newMapping.MappingGroup =  Contract.MappingsLib.MappingGroup.Profile;
                newMapping.IsDefault = false;
                // ProfileGroup holds the same profile object the model has selected.
                newMapping.ProfileGroup = ((SwitchProfileModel)this.getSetObjIBaseModel).SelectedProfile;
            }
            else if (getSetObjIBaseModel.GetType() == typeof(SwitchLightingModel))
            {
                newSelectedBtn.Assignment = UtilityFunctions.GetStringValue(AssignmentType.SwitchLightingMode);
                newSelectedBtn.IsMapped = true;
                // Same pattern as the profile branch: the name goes on the button and the selected
                // lightpac object goes into LightpacGroup.
                newSelectedBtn.AssignmentValue = ((SwitchLightingModel)this.getSetObjIBaseModel).SelectedLightpac.Name;
                this.UpdateAssignmentBinding(newSelectedBtn);
                newMapping.MappingGroup = Contract.MappingsLib.MappingGroup.Lightpac;
                newMapping.IsDefault = false;
                newMapping.LightpacGroup = ((SwitchLightingModel)this.getSetObjIBaseModel).SelectedLightpac;
            }
            else if (getSetObjIBaseModel.GetType() == typeof(TextFunctionModel))
            {
                // Typed text is both the button's display value and, a few lines down, the
                // mapping's text.
                newSelectedBtn.Assignment = UtilityFunctions.GetStringValue(AssignmentType.TypeText);
                newSelectedBtn.IsMapped = true;
                newSelectedBtn.AssignmentValue = ((TextFunctionModel)this.getSetObjIBaseModel).TextValue;
                this.UpdateAssignmentBinding(newSelectedBtn);
                newMapping.MappingGroup = Contract.MappingsLib.MappingGroup.TextBlock;
                // TextBlockGroup is not recreated, so this relies on the group already present on
                // the copied mapping.
                newMapping.TextBlockGroup.Text = newSelectedBtn.AssignmentValue;
                // A new Guid is generated on every save, so saving the same text again still gives
                // the text block a new id.
                newMapping.TextBlockGroup.Id = Guid.NewGuid();
                newMapping.IsDefault = false;
            }
            else if (getSetObjIBaseModel.GetType() == typeof(KeyboardFunctionModel))
            {
                newSelectedBtn.Assignment = UtilityFunctions.GetStringValue(AssignmentType.KeyboardFunction);
                newSelectedBtn.IsMapped = true;
                // RebindKeyTo is only the display text. The key actually stored comes from the
                // cached scanCode, virtualKey, extendedKey and modifier fields.
                newSelectedBtn.AssignmentValue = ((KeyboardFunctionModel)this.getSetObjIBaseModel).RebindKeyTo;
                this.UpdateAssignmentBinding(newSelectedBtn);
                newMapping.MappingGroup = Contract.MappingsLib.MappingGroup.Keyboard;
                newMapping.IsDefault = false;

                //Added to cache the assignment of scanCode in case of key assignment again for JP mode
                if (scanCode == 0 && virtualKey == 0 && extendedKey == 0 && modifier == 0)
                {
                    // All four cached values at zero means no new key was captured. In that case
                    // the current key of the copied mapping is taken over, and the stored key
                    // stays as it was. If any one cache value is non-zero, for example scanCode 30
                    // with the rest zero, all four cached values are used as they are, zeros
                    // included.
                    scanCode = newMapping.KeyGroup.KeyAssignment.Scancode;
                    virtualKey = newMapping.KeyGroup.KeyAssignment.VirtualKey;
                    extendedKey = newMapping.KeyGroup.KeyAssignment.ExtendedKey;
                    modifier = newMapping.KeyGroup.KeyAssignment.Modifier;
                }

                // A new KeyGroup and KeyAssignment replace the copied ones, so only the four key
                // fields and the turbo settings below reach the saved mapping.
                newMapping.KeyGroup = new Contract.MappingsLib.KeyGroup();
                newMapping.KeyGroup.KeyAssignment = new Contract.MappingsLib.KeyAssignment();
                newMapping.KeyGroup.KeyAssignment.Scancode = scanCode;
                newMapping.KeyGroup.KeyAssignment.ExtendedKey = extendedKey;                                
                newMapping.KeyGroup.KeyAssignment.Modifier = modifier;
                newMapping.KeyGroup.KeyAssignment.VirtualKey = virtualKey;
                // TurboModeControl.DataContext must be a TurboModeModel or this cast throws. Its
                // IsEnabled and TurboSpeed go into the mapping's turbo settings.
                newMapping.KeyGroup.TurboMode.IsTurbo = ((TurboModeModel)this.TurboModeControl.DataContext).IsEnabled;
                newMapping.KeyGroup.TurboMode.KeysPerSecond = ((TurboModeModel)this.TurboModeControl.DataContext).TurboSpeed;

                // objLocalKeyboardModel receives the same turbo values that were written into the
                // mapping.
                objLocalKeyboardModel.TurboSpeed = ((TurboModeModel)this.TurboModeControl.DataContext).TurboSpeed;
                objLocalKeyboardModel.IsEnabled = ((TurboModeModel)this.TurboModeControl.DataContext).IsEnabled;

                //Reset cached values
                scanCode = 0;
                // Clearing the cache makes the next keyboard save fall back to the stored key
                // unless a new key is captured first.
                extendedKey = 0;
                modifier = 0;
                virtualKey = 0;
            }
            else if (getSetObjIBaseModel.GetType() == typeof(MouseFunctionModel))
            {
                // The display value is the selected function text, which is also the text matched
                // against the mouse labels below.
                newSelectedBtn.AssignmentValue = ((MouseFunctionModel)this.getSetObjIBaseModel).SelectedFunction.Function;
                newSelectedBtn.Assignment = UtilityFunctions.GetStringValue(AssignmentType.MouseFunction);
                newSelectedBtn.IsMapped = true;
                this.UpdateAssignmentBinding(newSelectedBtn);
                newMapping.IsDefault = false;
                // A fresh MouseGroup replaces the copied one. When no label below matches,
                // MouseAssignment keeps the value this constructor gives it.
                newMapping.MouseGroup = new Contract.MappingsLib.MouseGroup();
                newMapping.MappingGroup = Contract.MappingsLib.MappingGroup.Mouse;

                // Same TurboModeModel cast as in the keyboard branch, with the values going to
                // MouseGroup and to objLocalMouseModel.
                newMapping.MouseGroup.TurboMode.IsTurbo = ((TurboModeModel)this.TurboModeControl.DataContext).IsEnabled;
                newMapping.MouseGroup.TurboMode.KeysPerSecond = ((TurboModeModel)this.TurboModeControl.DataContext).TurboSpeed;

                objLocalMouseModel.TurboSpeed = ((TurboModeModel)this.TurboModeControl.DataContext).TurboSpeed;
                objLocalMouseModel.IsEnabled = ((TurboModeModel)this.TurboModeControl.DataContext).IsEnabled;

                // The selection and each localized MouseAssignmentType label are both upper-cased
                // with the current culture before comparison. The first match in this else-if
                // chain decides. Two label pairs share a value: MOUSE_FORWARD_CLICK and
                // MOUSE_BUTTON5_CLICK both give Next, and MOUSE_BACK_CLICK and MOUSE_BUTTON4_CLICK
                // both give Previous.
                if (((MouseFunctionModel)this.getSetObjIBaseModel).SelectedFunction.Function.ToUpper().Equals(UtilityFunctions.GetLocalizedValue(MouseAssignmentType.MOUSE_MIDDLE_CLICK).ToUpper()))
                {
                    newMapping.MouseGroup.MouseAssignment = Contract.MappingsLib.MouseAssignment.ScrollClick;
                }

                else if (((MouseFunctionModel)this.getSetObjIBaseModel).SelectedFunction.Function.ToUpper().Equals(UtilityFunctions.GetLocalizedValue(MouseAssignmentType.MOUSE_RIGHT_CLICK).ToUpper()))
                {
                    newMapping.MouseGroup.MouseAssignment = Contract.MappingsLib.MouseAssignment.Menu;
                }
                else if (((MouseFunctionModel)this.getSetObjIBaseModel).SelectedFunction.Function.ToUpper().Equals(UtilityFunctions.GetLocalizedValue(MouseAssignmentType.MOUSE_PRIMARY_CLICK).ToUpper()))
                {
                    newMapping.MouseGroup.MouseAssignment = Contract.MappingsLib.MouseAssignment.Click;
                }
                else if (((MouseFunctionModel)this.getSetObjIBaseModel).SelectedFunction.Function.ToUpper().Equals(UtilityFunctions.GetLocalizedValue(MouseAssignmentType.MOUSE_MOVEMENT_WHEEL_DOWN).ToUpper()))
                {
                    newMapping.MouseGroup.MouseAssignment = Contract.MappingsLib.MouseAssignment.ScrollDown;
                }
                else if (((MouseFunctionModel)this.getSetObjIBaseModel).SelectedFunction.Function.ToUpper().Equals(UtilityFunctions.GetLocalizedValue(MouseAssignmentType.MOUSE_MOVEMENT_WHEEL_UP).ToUpper()))
                {
                    newMapping.MouseGroup.MouseAssignment = Contract.MappingsLib.MouseAssignment.ScrollUp;
                }
                else if (((MouseFunctionModel)this.getSetObjIBaseModel).SelectedFunction.Function.ToUpper().Equals(UtilityFunctions.GetLocalizedValue(MouseAssignmentType.MOUSE_BACK_CLICK).ToUpper()))
                {
                    newMapping.MouseGroup.MouseAssignment = Contract.MappingsLib.MouseAssignment.Previous;
                }
                else if (((MouseFunctionModel)this.getSetObjIBaseModel).SelectedFunction.Function.ToUpper().Equals(UtilityFunctions.GetLocalizedValue(MouseAssignmentType.MOUSE_FORWARD_CLICK).ToUpper()))
                {
                    newMapping.MouseGroup.MouseAssignment = Contract.MappingsLib.MouseAssignment.Next;
                }
                else if (((MouseFunctionModel)this.getSetObjIBaseModel).SelectedFunction.Function.ToUpper().Equals(UtilityFunctions.GetLocalizedValue(MouseAssignmentType.MOUSE_HORIZONTAL_WHEEL_TILT_LEFT).ToUpper()))
                {
                    newMapping.MouseGroup.MouseAssignment = Contract.MappingsLib.MouseAssignment.ScrollLeft;
                }
                else if (((MouseFunctionModel)this.getSetObjIBaseModel).SelectedFunction.Function.ToUpper().Equals(UtilityFunctions.GetLocalizedValue(MouseAssignmentType.MOUSE_HORIZONTAL_WHEEL_TILT_RIGHT).ToUpper()))
                {
                    newMapping.MouseGroup.MouseAssignment = Contract.MappingsLib.MouseAssignment.ScrollRight;
                }
                else if (((MouseFunctionModel)this.getSetObjIBaseModel).SelectedFunction.Function.ToUpper().Equals(UtilityFunctions.GetLocalizedValue(MouseAssignmentType.MOUSE_SCROLL_LOCK).ToUpper()))
                {
                    newMapping.MouseGroup.MouseAssignment = Contract.MappingsLib.MouseAssignment.MouseScrollLock;
                }
                else if (((MouseFunctionModel)this.getSetObjIBaseModel).SelectedFunction.Function.ToUpper().Equals(UtilityFunctions.GetLocalizedValue(MouseAssignmentType.MOUSE_BUTTON5_CLICK).ToUpper()))
                {
                    // Reached only when the selection differs from the forward-click label, yet it
                    // gives the same Next value as that case.
                    newMapping.MouseGroup.MouseAssignment = Contract.MappingsLib.MouseAssignment.Next;
                }
                else if (((MouseFunctionModel)this.getSetObjIBaseModel).SelectedFunction.Function.ToUpper().Equals(UtilityFunctions.GetLocalizedValue(MouseAssignmentType.MOUSE_BUTTON4_CLICK).ToUpper()))
                {
                    // Reached only when the selection differs from the back-click label, yet it
                    // gives the same Previous value as that case.
                    newMapping.MouseGroup.MouseAssignment = Contract.MappingsLib.MouseAssignment.Previous;
                }
            }
            else if (getSetObjIBaseModel.GetType() == typeof(SensitivityModel))
            {
                newSelectedBtn.Assignment = UtilityFunctions.GetStringValue(AssignmentType.Sensitivity);
                newSelectedBtn.IsMapped = true;
                // The selected type text is shown on the button and also drives the choice of
                // sensitivity kind below.
                newSelectedBtn.AssignmentValue = ((SensitivityModel)this.getSetObjIBaseModel).SelectedType.Type;
                this.UpdateAssignmentBinding(newSelectedBtn);
                newMapping.IsDefault = false;
                newMapping.MappingGroup = Contract.MappingsLib.MappingGroup.Sensitivity;
                // A fresh SensitivityGroup. Only the DPI case fills Independent, X and Y; the
                // other cases set just the assignment kind.
                newMapping.SensitivityGroup = new Contract.MappingsLib.SensitivityGroup();
                // The selection is trimmed and upper-cased, while the localized label is only
                // upper-cased, so spaces around the selection do not block a match. The first
                // match in the chain decides.
                if (((SensitivityModel)this.getSetObjIBaseModel).SelectedType.Type.Trim().ToUpper().Equals(UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.DPI).ToUpper()))
                {
                    newMapping.SensitivityGroup.SensitivityAssignment = Contract.MappingsLib.SensitivityAssignment.DPI_OnTheFLy;
                    // The DPI values come from the editor view itself:
                    // ButtonAssignmentContent.Content must be the SensitivityType view or the cast
                    // throws.
                    newMapping.SensitivityGroup.Independent = ((SensitivityType)this.ButtonAssignmentContent.Content).GetMouseDPIModel.IsXYSensitivity;
                    // Convert.ToUInt32 throws for values below 0 or above 4294967295, so X and Y
                    // must lie in that range.
                    newMapping.SensitivityGroup.X = Convert.ToUInt32(((SensitivityType)this.ButtonAssignmentContent.Content).GetMouseDPIModel.X);
                    newMapping.SensitivityGroup.Y = Convert.ToUInt32(((SensitivityType)this.ButtonAssignmentContent.Content).GetMouseDPIModel.Y);
                }
                else if (((SensitivityModel)this.getSetObjIBaseModel).SelectedType.Type.Trim().ToUpper().Equals(UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.DPI_LOCK).ToUpper()))
                {
                    // DPI_LOCK and the cycle kinds carry no X or Y values; those fields stay at
                    // the new group's defaults.
                    newMapping.SensitivityGroup.SensitivityAssignment = Contract.MappingsLib.SensitivityAssignment.DPI_LOCK;                    
                }
                else if (((SensitivityModel)this.getSetObjIBaseModel).SelectedType.Type.Trim().ToUpper().Equals(UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.DPI_CYCLE_UP).ToUpper()))
                {
                    newMapping.SensitivityGroup.SensitivityAssignment = Contract.MappingsLib.SensitivityAssignment.DPI_CycleUp;
                }
                else if (((SensitivityModel)this.getSetObjIBaseModel).SelectedType.Type.Trim().ToUpper().Equals(UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.DPI_CYCLE_DOWN).ToUpper()))
                {
                    newMapping.SensitivityGroup.SensitivityAssignment = Contract.MappingsLib.SensitivityAssignment.DPI_CycleDown;
                }
                else if (((SensitivityModel)this.getSetObjIBaseModel).SelectedType.Type.Trim().ToUpper().Equals(UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.DPI_CYCLE_UP_DOWN).ToUpper()))
                {
                    newMapping.SensitivityGroup.SensitivityAssignment = Contract.MappingsLib.SensitivityAssignment.DPI_Cycle_Up_Down;
                }
                else if (((SensitivityModel)this.getSetObjIBaseModel).SelectedType.Type.Trim().ToUpper().Equals(UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.DPI_CYCLE_DOWN_UP).ToUpper()))
                {
                    newMapping.SensitivityGroup.SensitivityAssignment = Contract.MappingsLib.SensitivityAssignment.DPI_Cycle_Down_Up;
                }
            }
            else if (getSetObjIBaseModel.GetType() == typeof(InterdeviceModel))
            {
                // This branch always stores the SwitchProfile inter-device type, whichever device
                // is chosen.
                newSelectedBtn.Assignment = UtilityFunctions.GetStringValue(AssignmentType.InterDeviceFunction);
                newSelectedBtn.IsMapped = true;
                // The button shows the target profile's name.
                newSelectedBtn.AssignmentValue = ((InterdeviceModel)this.getSetObjIBaseModel).SelectedProfile.Name;
                this.UpdateAssignmentBinding(newSelectedBtn);
                newMapping.MappingGroup = Contract.MappingsLib.MappingGroup.Interdevice;
                // InterDeviceGroup is not recreated, so the type, PID and Guid are written onto
                // the group taken over from the copied mapping.
                newMapping.InterDeviceGroup.InterDeviceType = Contract.MappingsLib.InterDeviceType.SwitchProfile;
                // PID is the Product_ID of the chosen device, and Guid is the chosen profile's
                // ProfileId.
                newMapping.InterDeviceGroup.PID = ((InterdeviceModel)this.getSetObjIBaseModel).SelectedDevice.Product_ID;
                newMapping.InterDeviceGroup.Guid = ((InterdeviceModel)this.getSetObjIBaseModel).SelectedProfile.ProfileId;
                newMapping.IsDefault = false;
            }
            else if (getSetObjIBaseModel.GetType() == typeof(MacrosConfigrationModel))
            {
                // This branch leaves newSelectedBtn untouched and makes no binding update of its
                // own. The button is refreshed only by the final update at the end of the method.
                MacrosConfigrationModel macromodel = this.getSetObjIBaseModel as MacrosConfigrationModel;
                newMapping.IsDefault = false;
                newMapping.MappingGroup = Contract.MappingsLib.MappingGroup.Macro;
                // MacroGroup is new, so its id is the selected macro's Guid and RepeatCount is
                // copied whatever playback option is chosen.
                newMapping.MacroGroup = new Contract.MappingsLib.MacroGroup();
                newMapping.MacroGroup.Id = macromodel.SelectedMacro.Guid;
                newMapping.MacroGroup.RepeatCount = macromodel.RepeatCount;
                // Options are matched with ordinal == against localized labels. An option that
                // matches none leaves MacroPlaybackOption at the value the MacroGroup constructor
                // gives it.
                if (macromodel.SelectedPlybackOption.Option == UtilityFunctions.GetLocalizedValue(PlayBackOptionsEnum.Repeat))
                {
                    newMapping.MacroGroup.MacroPlaybackOption = Contract.MappingsLib.MacroPlaybackOption.NTimes;
                }
                else if (macromodel.SelectedPlybackOption.Option == UtilityFunctions.GetLocalizedValue(PlayBackOptionsEnum.Hold))
                {
                    // Hold and RepeatWhileHeld both end as ContinuousHeld, so the stored mapping
                    // does not tell them apart.
                    newMapping.MacroGroup.MacroPlaybackOption = Contract.MappingsLib.MacroPlaybackOption.ContinuousHeld;
                }
                else if (macromodel.SelectedPlybackOption.Option == UtilityFunctions.GetLocalizedValue(PlayBackOptionsEnum.RepeatWhileHeld))
                {
                    newMapping.MacroGroup.MacroPlaybackOption = Contract.MappingsLib.MacroPlaybackOption.ContinuousHeld;
                }
                else if (macromodel.SelectedPlybackOption.Option == UtilityFunctions.GetLocalizedValue(PlayBackOptionsEnum.HoldAndRepeat))
                {
                    newMapping.MacroGroup.MacroPlaybackOption = Contract.MappingsLib.MacroPlaybackOption.HoldAndRepeat;                    
                }
                else if (macromodel.SelectedPlybackOption.Option == UtilityFunctions.GetLocalizedValue(PlayBackOptionsEnum.ToggleOnOff))
                {
                    // ToggleOnOff becomes ContinuousToggle, the only toggle option in this chain.
                    newMapping.MacroGroup.MacroPlaybackOption = Contract.MappingsLib.MacroPlaybackOption.ContinuousToggle;                    
                }

            }
            else if (getSetObjIBaseModel.GetType() == typeof(LaunchProgramsModel))
            {
                // AssignmentValue changes only when the chosen program path or site address is
                // non-empty; otherwise the button keeps its previous value.
                newSelectedBtn.Assignment = UtilityFunctions.GetStringValue(AssignmentType.LaunchProgramOrWebsite);
                newSelectedBtn.IsMapped = true;
                if (((LaunchProgramsModel)this.getSetObjIBaseModel).SelectedProgram)
                {
                    if (((LaunchProgramsModel)this.getSetObjIBaseModel).ProgramPath != "")
                    {
                        newSelectedBtn.AssignmentValue = ((LaunchProgramsModel)this.getSetObjIBaseModel).ProgramPath;
                    }
                }
                else if (((LaunchProgramsModel)this.getSetObjIBaseModel).SelectedWebsite)
                {
                    if (((LaunchProgramsModel)this.getSetObjIBaseModel).SiteAddress != "")
                    {
                        if (
                            (!((LaunchProgramsModel)this.getSetObjIBaseModel).SiteAddress.Contains("http://"))
                            && (!((LaunchProgramsModel)this.getSetObjIBaseModel).SiteAddress.Contains("https://"))
                            )
                        {
                            ((LaunchProgramsModel)this.getSetObjIBaseModel).SiteAddress = "http://" + ((LaunchProgramsModel)this.getSetObjIBaseModel).SiteAddress;
                        }
                        // The prefixed address has been written back to the model, so the button,
                        // the editor and the stored Url all see the same text.
                        newSelectedBtn.AssignmentValue = ((LaunchProgramsModel)this.getSetObjIBaseModel).SiteAddress;
                    }
                }
                // This binding update runs even when neither program nor website was selected.
                this.UpdateAssignmentBinding(newSelectedBtn);
                // An empty FileName is filled from LaunchGroup.Path of the copied mapping. That
                // path is read before the new LaunchGroup replaces it. A non-empty FileName is
                // kept.
                if (((LaunchProgramsModel)this.getSetObjIBaseModel).FileName == null || ((LaunchProgramsModel)this.getSetObjIBaseModel).FileName == "")
                {
                    ((LaunchProgramsModel)this.getSetObjIBaseModel).FileName = newMapping.LaunchGroup.Path;
                }
                newMapping.IsDefault = false;
                newMapping.MappingGroup = Contract.MappingsLib.MappingGroup.Launch;
                // A new LaunchGroup with a new Guid on every save. Only one of Path and Url gets a
                // value, and the other is set to empty.
                newMapping.LaunchGroup = new Contract.MappingsLib.LaunchGroup();
                newMapping.LaunchGroup.Id = Guid.NewGuid();
                if (((LaunchProgramsModel)this.getSetObjIBaseModel).SelectedProgram)
                {
                    if (((LaunchProgramsModel)this.getSetObjIBaseModel).ProgramPath != "")
                    {
                        // The stored path is FileName, not ProgramPath. ProgramPath only decides
                        // whether a path is set at all; when it is empty, Path keeps the new
                        // group's default.
                        newMapping.LaunchGroup.Path = ((LaunchProgramsModel)this.getSetObjIBaseModel).FileName;
                    }
                    newMapping.LaunchGroup.Url = string.Empty;
                }
                else if (((LaunchProgramsModel)this.getSetObjIBaseModel).SelectedWebsite)
                {
                    if (((LaunchProgramsModel)this.getSetObjIBaseModel).SiteAddress != "")
                    {
                        // An empty address leaves Url at the new group's default, while Path is
                        // still cleared.
                        newMapping.LaunchGroup.Url = ((LaunchProgramsModel)this.getSetObjIBaseModel).SiteAddress;
                    }
                    newMapping.LaunchGroup.Path = string.Empty;
                }

            }
            else if (getSetObjIBaseModel.GetType() == typeof(MultimediaModel))
            {
                newSelectedBtn.Assignment = UtilityFunctions.GetStringValue(AssignmentType.Multimedia);
                newSelectedBtn.IsMapped = true;
                // The display value is the selected function text, matched below against the
                // localized multimedia labels.
                newSelectedBtn.AssignmentValue = ((MultimediaModel)this.getSetObjIBaseModel).SelectedFunction.Function;
                this.UpdateAssignmentBinding(newSelectedBtn);
                newMapping.IsDefault = false;
                newMapping.MappingGroup = Contract.MappingsLib.MappingGroup.Multimedia;
                // A fresh MultimediaGroup. An unmatched selection keeps the MultimediaAssignment
                // this constructor sets.
                newMapping.MultimediaGroup = new Contract.MappingsLib.MultimediaGroup();
                // The trimmed selection is compared with
                // StringComparison.InvariantCultureIgnoreCase, so differences in letter case do
                // not matter. The first matching label decides.
                if (((MultimediaModel)this.getSetObjIBaseModel).SelectedFunction.Function.Trim().Equals(UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.MUTE), StringComparison.InvariantCultureIgnoreCase))
                {
                    newMapping.MultimediaGroup.MultimediaAssignment = Contract.MappingsLib.MultimediaAssignment.MuteVolume;
                }
                else if (((MultimediaModel)this.getSetObjIBaseModel).SelectedFunction.Function.Trim().Equals(UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.PREVIOUS_TRACK), StringComparison.InvariantCultureIgnoreCase))
                {
                    newMapping.MultimediaGroup.MultimediaAssignment = Contract.MappingsLib.MultimediaAssignment.PrevTrack;
                }
                else if (((MultimediaModel)this.getSetObjIBaseModel).SelectedFunction.Function.Trim().Equals(UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.PLAY_PAUSE), StringComparison.InvariantCultureIgnoreCase))
                {
                    newMapping.MultimediaGroup.MultimediaAssignment = Contract.MappingsLib.MultimediaAssignment.Play;
                }
                else if (((MultimediaModel)this.getSetObjIBaseModel).SelectedFunction.Function.Trim().Equals(UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.NEXT_TRACK), StringComparison.InvariantCultureIgnoreCase))
                {
                    newMapping.MultimediaGroup.MultimediaAssignment = Contract.MappingsLib.MultimediaAssignment.NextTrack;
                }
                else if (((MultimediaModel)this.getSetObjIBaseModel).SelectedFunction.Function.Trim().Equals(UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.SHOW_DESKTOP), StringComparison.InvariantCultureIgnoreCase))
                {
                    newMapping.MultimediaGroup.MultimediaAssignment = Contract.MappingsLib.MultimediaAssignment.ShowDesktop;
                }
                else if (((MultimediaModel)this.getSetObjIBaseModel).SelectedFunction.Function.Trim().Equals(UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.EMAIL_CLIENT), StringComparison.InvariantCultureIgnoreCase))
                {
                    newMapping.MultimediaGroup.MultimediaAssignment = Contract.MappingsLib.MultimediaAssignment.EmailLaunch;
                }
                else if (((MultimediaModel)this.getSetObjIBaseModel).SelectedFunction.Function.Trim().Equals(UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.INTERNET_BROWSER), StringComparison.InvariantCultureIgnoreCase))
                {
                    newMapping.MultimediaGroup.MultimediaAssignment = Contract.MappingsLib.MultimediaAssignment.HomeBrowserLaunch;
                }
                else if (((MultimediaModel)this.getSetObjIBaseModel).SelectedFunction.Function.Trim().Equals(UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.SETTINGS), StringComparison.InvariantCultureIgnoreCase))
                {
                    // MultimediaGroup was created just above, so this null check passes. The test
                    // below then sees the value that constructor set: if it is Sleep the result is
                    // SettingsMenu, otherwise Sleep.
                    if (newMapping.MultimediaGroup != null)
                    {
                        if (newMapping.MultimediaGroup.MultimediaAssignment == Contract.MappingsLib.MultimediaAssignment.Sleep)
                        {
                            newMapping.MultimediaGroup.MultimediaAssignment = Contract.MappingsLib.MultimediaAssignment.SettingsMenu;
                        }
                        else
                        {
                            newMapping.MultimediaGroup.MultimediaAssignment = Contract.MappingsLib.MultimediaAssignment.Sleep;
                        }
                    }
                }
                else if (((MultimediaModel)this.getSetObjIBaseModel).SelectedFunction.Function.Trim().Equals(UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.LOCK), StringComparison.InvariantCultureIgnoreCase))
                {
                    newMapping.MultimediaGroup.MultimediaAssignment = Contract.MappingsLib.MultimediaAssignment.Lock;
                }
                else if (((MultimediaModel)this.getSetObjIBaseModel).SelectedFunction.Function.Trim().Equals(UtilityFunctions.GetLocalizedValue(MultimediaAssignmentType.BLUE_RAY), StringComparison.InvariantCultureIgnoreCase))
                {
                    newMapping.MultimediaGroup.MultimediaAssignment = Contract.MappingsLib.MultimediaAssignment.Bluray;
                }
            }
            else if (getSetObjIBaseModel.GetType() == typeof(Windows8CharmsModel))
            {
                newSelectedBtn.Assignment = UtilityFunctions.GetStringValue(AssignmentType.Windows8Charms);
                newSelectedBtn.IsMapped = true;
                // The charm's name is both the display value and the text compared below.
                newSelectedBtn.AssignmentValue = ((Windows8CharmsModel)this.getSetObjIBaseModel).SelectedCharm.Name;
                this.UpdateAssignmentBinding(newSelectedBtn);
                newMapping.IsDefault = false;
                newMapping.MappingGroup = Contract.MappingsLib.MappingGroup.Win8Charms;
                // A fresh Windows8CharmsGroup. If no name below matches, its assignment keeps the
                // constructor's value.
                newMapping.Windows8CharmsGroup = new Contract.MappingsLib.Windows8CharmsGroup();
                // These are separate if statements, not an else-if chain, so every comparison runs
                // and a later match overwrites an earlier one. The selected name is trimmed but
                // compared case-sensitively with ==.
                if (((Windows8CharmsModel)this.getSetObjIBaseModel).SelectedCharm.Name.Trim() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.CHARM))
                {
                    newMapping.Windows8CharmsGroup.Windows8CharmsAssignment = Contract.MappingsLib.Windows8CharmsAssignment.AllChamrs;
                }
                if (((Windows8CharmsModel)this.getSetObjIBaseModel).SelectedCharm.Name.Trim() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.FAVORITES))
                {
                    newMapping.Windows8CharmsGroup.Windows8CharmsAssignment = Contract.MappingsLib.Windows8CharmsAssignment.Favorites;
                }
                if (((Windows8CharmsModel)this.getSetObjIBaseModel).SelectedCharm.Name.Trim() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.FULL_SCREEN_START))
                {
                    newMapping.Windows8CharmsGroup.Windows8CharmsAssignment = Contract.MappingsLib.Windows8CharmsAssignment.StartScreen;
                }
                if (((Windows8CharmsModel)this.getSetObjIBaseModel).SelectedCharm.Name.Trim() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.SEARCH))
                {
                    newMapping.Windows8CharmsGroup.Windows8CharmsAssignment = Contract.MappingsLib.Windows8CharmsAssignment.Search;
                }
                if (((Windows8CharmsModel)this.getSetObjIBaseModel).SelectedCharm.Name.Trim() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.SETTINGS))
                {
                    newMapping.Windows8CharmsGroup.Windows8CharmsAssignment = Contract.MappingsLib.Windows8CharmsAssignment.Setting;
                }
                if (((Windows8CharmsModel)this.getSetObjIBaseModel).SelectedCharm.Name.Trim() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.SHARE))
                {
                    newMapping.Windows8CharmsGroup.Windows8CharmsAssignment = Contract.MappingsLib.Windows8CharmsAssignment.Share;
                }
                if (((Windows8CharmsModel)this.getSetObjIBaseModel).SelectedCharm.Name.Trim() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.PINCH_IN))
                {
                    newMapping.Windows8CharmsGroup.Windows8CharmsAssignment = Contract.MappingsLib.Windows8CharmsAssignment.PinchIn;
                }
                if (((Windows8CharmsModel)this.getSetObjIBaseModel).SelectedCharm.Name.Trim() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.PINCH_OUT))
                {
                    newMapping.Windows8CharmsGroup.Windows8CharmsAssignment = Contract.MappingsLib.Windows8CharmsAssignment.PinchOut;
                }
                if (((Windows8CharmsModel)this.getSetObjIBaseModel).SelectedCharm.Name.Trim() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.SWIPE_DOWN))
                {
                    newMapping.Windows8CharmsGroup.Windows8CharmsAssignment = Contract.MappingsLib.Windows8CharmsAssignment.SwipeDown;
                }
                if (((Windows8CharmsModel)this.getSetObjIBaseModel).SelectedCharm.Name.Trim() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.SWIPE_LEFT))
                {
                    newMapping.Windows8CharmsGroup.Windows8CharmsAssignment = Contract.MappingsLib.Windows8CharmsAssignment.SwipeLeft;
                }
                if (((Windows8CharmsModel)this.getSetObjIBaseModel).SelectedCharm.Name.Trim() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.SWIPE_RIGHT))
                {
                    newMapping.Windows8CharmsGroup.Windows8CharmsAssignment = Contract.MappingsLib.Windows8CharmsAssignment.SwipeRight;
                }
                if (((Windows8CharmsModel)this.getSetObjIBaseModel).SelectedCharm.Name.Trim() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.SWIPE_UP))
                {
                    newMapping.Windows8CharmsGroup.Windows8CharmsAssignment = Contract.MappingsLib.Windows8CharmsAssignment.SwipeUp;
                }


                if (((Windows8CharmsModel)this.getSetObjIBaseModel).SelectedCharm.Name.Trim() == UtilityFunctions.GetLocalizedValue(Windows8CharmsAssignmentType.ZOOM_OUT))
                {
                    newMapping.Windows8CharmsGroup.Windows8CharmsAssignment = Contract.MappingsLib.Windows8CharmsAssignment.ZoomOut;
                }

            }
            else if (getSetObjIBaseModel.GetType() == typeof(WindowsShortcutsModel))
            {
                newSelectedBtn.Assignment = UtilityFunctions.GetStringValue(AssignmentType.WindowsShortcuts);
                newSelectedBtn.IsMapped = true;
                // The display value is the selected shortcut text, which is also compared below.
                newSelectedBtn.AssignmentValue = ((WindowsShortcutsModel)this.getSetObjIBaseModel).SelectedShortcut.Shourtcut;
                this.UpdateAssignmentBinding(newSelectedBtn);
                newMapping.IsDefault = false;
                newMapping.MappingGroup = Contract.MappingsLib.MappingGroup.Win8Shortcuts;
                // A fresh WindowsShortcutGroup. An unmatched shortcut keeps the assignment value
                // this constructor gives it.
                newMapping.WindowsShortcutGroup = new Contract.MappingsLib.WindowsShortcutGroup();
                // The trimmed and upper-cased selection is compared with each upper-cased
                // localized label, and the first match in the else-if chain decides. The repeated
                // ToUpper in this first test gives the same result as a single call.
                if (((WindowsShortcutsModel)this.getSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.WIN_CLOSE).ToUpper())
                {
                    newMapping.WindowsShortcutGroup.WindowsShortcutAssignment = Contract.MappingsLib.WindowsShortcutAssignment.CloseWindows;
                }
                else if (((WindowsShortcutsModel)this.getSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MAXIMIZE_MINIMIZE_WINDOW).ToUpper())
                {
                    newMapping.WindowsShortcutGroup.WindowsShortcutAssignment = Contract.MappingsLib.WindowsShortcutAssignment.MaximizeOrMinimizeWindow;
                }
                else if (((WindowsShortcutsModel)this.getSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MAXIMIZE_WINDOW).ToUpper())
                {
                    newMapping.WindowsShortcutGroup.WindowsShortcutAssignment = Contract.MappingsLib.WindowsShortcutAssignment.MaximizeRestoreApp;
                }
                else if (((WindowsShortcutsModel)this.getSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.MINIMIZE_WINDOW).ToUpper())
                {
                    newMapping.WindowsShortcutGroup.WindowsShortcutAssignment = Contract.MappingsLib.WindowsShortcutAssignment.MinimizeApp;
                }
                else if (((WindowsShortcutsModel)this.getSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.WIN_LEFT_ARROW).ToUpper())
                {
                    newMapping.WindowsShortcutGroup.WindowsShortcutAssignment = Contract.MappingsLib.WindowsShortcutAssignment.SnapAppLeft;
                }
                else if (((WindowsShortcutsModel)this.getSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.WIN_LOCK).ToUpper())
                {
                    newMapping.WindowsShortcutGroup.WindowsShortcutAssignment = Contract.MappingsLib.WindowsShortcutAssignment.LockPC;
                }
                else if (((WindowsShortcutsModel)this.getSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.WIN_MINIMIZE_ALL).ToUpper())
                {
                    newMapping.WindowsShortcutGroup.WindowsShortcutAssignment = Contract.MappingsLib.WindowsShortcutAssignment.WinMinimize;
                }
                else if (((WindowsShortcutsModel)this.getSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.WIN_NEXT_WINDOW).ToUpper())
                {
                    newMapping.WindowsShortcutGroup.WindowsShortcutAssignment = Contract.MappingsLib.WindowsShortcutAssignment.NextWindow;
                }
                else if (((WindowsShortcutsModel)this.getSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.WIN_PREVIOUS_WINDOW).ToUpper())
                {
                    newMapping.WindowsShortcutGroup.WindowsShortcutAssignment = Contract.MappingsLib.WindowsShortcutAssignment.PreviousWindow;
                }
                else if (((WindowsShortcutsModel)this.getSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.WIN_RIGHT_ARROW).ToUpper())
                {
                    newMapping.WindowsShortcutGroup.WindowsShortcutAssignment = Contract.MappingsLib.WindowsShortcutAssignment.SnapAppRight;
                }
                else if (((WindowsShortcutsModel)this.getSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.WIN_SHOW_HIDE_DESKTOP).ToUpper())
                {
                    newMapping.WindowsShortcutGroup.WindowsShortcutAssignment = Contract.MappingsLib.WindowsShortcutAssignment.ShowDesktop;
                }
                else if (((WindowsShortcutsModel)this.getSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.WIN_OPEN_MEDIA_CENTER).ToUpper())
                {
                    newMapping.WindowsShortcutGroup.WindowsShortcutAssignment = Contract.MappingsLib.WindowsShortcutAssignment.OpenMediaCenter;
                }
                else if (((WindowsShortcutsModel)this.getSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.WIN_LOGOUT).ToUpper())
                {
                    newMapping.WindowsShortcutGroup.WindowsShortcutAssignment = Contract.MappingsLib.WindowsShortcutAssignment.Logout;
                }
                else if (((WindowsShortcutsModel)this.getSetObjIBaseModel).SelectedShortcut.Shourtcut.Trim().ToUpper() == UtilityFunctions.GetLocalizedValue(WindowsShortcutAssignmentType.WIN_OPEN_TASK_MANAGER).ToUpper())
                {
                    newMapping.WindowsShortcutGroup.WindowsShortcutAssignment = Contract.MappingsLib.WindowsShortcutAssignment.LaunchTaskManager;
                }

            }
            else if (getSetObjIBaseModel.GetType() == typeof(DisableModel))
            {
                // The only branch that sets IsDisabled. No other branch clears it.
                newSelectedBtn.Assignment = UtilityFunctions.GetStringValue(AssignmentType.Disable);
                newSelectedBtn.IsMapped = true;
                newSelectedBtn.IsDisabled = true;
                // The display text is the localized DISABLE label rather than a value taken from
                // the model.
                newSelectedBtn.AssignmentValue = UtilityFunctions.GetLocalizedValue(DisableAssignmentType.DISABLE);
                this.UpdateAssignmentBinding(newSelectedBtn);
                newMapping.IsDefault = false;
                newMapping.MappingGroup = Contract.MappingsLib.MappingGroup.Disable;
            }
            else if (getSetObjIBaseModel.GetType() == typeof(HypershiftModel))
            {
                newSelectedBtn.Assignment = UtilityFunctions.GetStringValue(AssignmentType.HyperShift);
                newSelectedBtn.IsMapped = true;
                // The button shows the ENABLED text. The layer flags of the stored entries are
                // settled after the first Set below.
                newSelectedBtn.AssignmentValue = UtilityFunctions.GetStringValue(HyperShiftAssignmentType.ENABLED);
                this.UpdateAssignmentBinding(newSelectedBtn);
                newMapping.IsDefault = false;
                // This group value is what the HyperShift follow-up after the reload tests for.
                newMapping.MappingGroup = Contract.MappingsLib.MappingGroup.HyperShift;
            }

            // Closes the unsaved-changes popup when it exists. A null popup is skipped.
            if (this.popButtonAssignmentDirtyChanges != null)
                this.popButtonAssignmentDirtyChanges.IsOpen = false;


            // After this, both fields hold the same model object.
            oldButtonActionBaseModel = getSetObjIBaseModel;

            // The layer flag follows the profile, whatever flag the copied mapping had. In dual
            // mode the entry is written as the hypershift one, otherwise as the base one.
            if (this.objCharlotteVM.GetCharlotte.SelectedProfile.IsDualMode)
            {
                newMapping.IsHyperShift = true;
            }
            else
            {
                newMapping.IsHyperShift = false;
            }

            // Added after every branch has run, so the container holds the final state of
            // newMapping.
            Mappings.MappingList.Add(newMapping);

            // Only the single entry is sent here.
            this.objMappingClient.Set(Mappings);

            // The reload replaces objKeyMappingList, so every later query in this method runs on
            // the freshly loaded list.
            objKeyMappingList = this.objMappingClient.GetByDeviceHandle(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);

            // Outside dual mode, when the button's ButtonAssignmentModel is a HypershiftModel, the
            // key's hypershift-flagged entry is turned back into a default Keyboard entry, and the
            // whole list is written back.
            if ( !objCharlotteVM.GetCharlotte.SelectedProfile.IsDualMode
                && newSelectedBtn.ButtonAssignmentModel != null
                && newSelectedBtn.ButtonAssignmentModel.GetType() == typeof(HypershiftModel)
                )
            {
                IEnumerable<Contract.MappingsLib.Mapping> MappingByHIDs2 = new List<Contract.MappingsLib.Mapping>();

                // Deferred query: each of the three FirstOrDefault calls below runs it again. Its
                // filter reads only HID, page and IsHyperShift, and IsHyperShift stays true, so
                // every call returns the same entry.
                MappingByHIDs2 = objKeyMappingList.MappingList.Where(p => p.KeyInput.HID_Id == Convert.ToUInt16(newSelectedBtn.HID) &&
                                    p.KeyInput.HID_Page == Convert.ToUInt16(newSelectedBtn.PageID) && p.IsHyperShift);
                MappingByHIDs2.FirstOrDefault<Contract.MappingsLib.Mapping>().MappingGroup = Contract.MappingsLib.MappingGroup.Keyboard;
                // The entry stays on the hypershift layer; only its group and default flag change.
                MappingByHIDs2.FirstOrDefault<Contract.MappingsLib.Mapping>().IsDefault = true;
                MappingByHIDs2.FirstOrDefault<Contract.MappingsLib.Mapping>().IsHyperShift = true;

                // Unlike the first Set, this one sends the full reloaded list.
                this.objMappingClient.Set(objKeyMappingList);
                // A second reload keeps objKeyMappingList in step with what was just written.
                objKeyMappingList = this.objMappingClient.GetByDeviceHandle(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);
            }
            // Saving a HyperShift assignment outside dual mode also settles the key's
            // hypershift-layer entry, using the list just reloaded.
            if (!objCharlotteVM.GetCharlotte.SelectedProfile.IsDualMode
                && newMapping.MappingGroup == Contract.MappingsLib.MappingGroup.HyperShift
                )
            {
                IEnumerable<Contract.MappingsLib.Mapping> MappingByHIDs1 = new List<Contract.MappingsLib.Mapping>();

                // Same deferred filter as the one above, run on the newly reloaded list.
                MappingByHIDs1 = objKeyMappingList.MappingList.Where(p => p.KeyInput.HID_Id == Convert.ToUInt16(newSelectedBtn.HID) &&
                                    p.KeyInput.HID_Page == Convert.ToUInt16(newSelectedBtn.PageID) && p.IsHyperShift);
                // With no hypershift-flagged entry for the key, newMapping, still in Mappings, is
                // flagged as hypershift and the one-entry container is sent a second time with
                // that flag.
                if (MappingByHIDs1.Count() == 0)
                {
                    newMapping.IsHyperShift = true;
                    this.objMappingClient.Set(Mappings);
                    objKeyMappingList = this.objMappingClient.GetByDeviceHandle(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);
                }
                else
                {
                    // An entry exists, so it becomes a non-default HyperShift entry inside the
                    // loaded list. Both FirstOrDefault calls run the query again; its filter does
                    // not read the fields changed here, so both reach the same entry.
                    MappingByHIDs1.FirstOrDefault<Contract.MappingsLib.Mapping>().IsDefault = false;
                    MappingByHIDs1.FirstOrDefault<Contract.MappingsLib.Mapping>().MappingGroup = Contract.MappingsLib.MappingGroup.HyperShift;
                    // The whole list is sent because the change was made on an entry of
                    // objKeyMappingList, not on the one-entry container.
                    this.objMappingClient.Set(objKeyMappingList);
                    // Reloaded again so that LoadKeysStatus below works from the stored state.
                    objKeyMappingList = this.objMappingClient.GetByDeviceHandle(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);
                }

            }
            // The key status refresh runs against the list reloaded above, with the profile's
            // dual-mode flag passed on as it is.
            if (this.objCharlotteVM.GetCharlotte.SelectedProfile.IsDualMode)
            {
                LoadKeysStatus(true);
            }
            else
            {
                LoadKeysStatus(false);
            }

            // A second binding update for the button, made after all writes and the key refresh.
            // It also covers the macro branch, which made no binding update of its own.
            this.UpdateAssignmentBinding(newSelectedBtn);
        }
    }
}
