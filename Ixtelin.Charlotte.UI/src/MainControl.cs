/*
 * Turns a chosen function name and a saved assignment string into the editing model behind a
 * button's remap panel, and makes later edits in that panel turn on Save and Cancel.
 * UpdateAssignmentUI checks the upper-cased choice against localized resource strings in order,
 * builds the matching model, and fills it from the assignment. It stores the model in both
 * GetSetObjIBaseModel and oldButtonActionBaseModel. Several branches also subscribe a
 * PropertyChanged handler; each handler watches one or a few property names and calls
 * EnableCancelSaveButton. With an empty assignment most models keep their defaults, but the
 * sensitivity, profile-switch and lighting branches still preselect a value.
 */
using Contract.Common;
using Gma.System.MouseKeyHook;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Welbevia.Macros.Common.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Window = System.Windows.Window;

namespace Ixtelin.Charlotte.UI
{
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface, IMacro
    {
        /// <summary>
        /// To update the remapped key on right.
        /// </summary>
        /// <param name="cChoice"></param>
        /// <param name="assignment"></param>
        public void UpdateAssignmentUI(string cChoice, string assignment)
        {                      
            // Upper-casing both sides makes each comparison case-insensitive. The branches are
            // tried top to bottom and the first match wins; a choice that matches none of them
            // reaches the final else and gets a plain DefaultModel.
            if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_DEFAULT").ToString().ToUpper()))
             {
                //Default key
                DefaultModel obj = new DefaultModel();
                // An empty assignment leaves DefaultKey at whatever DefaultModel sets on
                // construction.
                if (assignment != string.Empty)
                    obj.DefaultKey = assignment;

                // Both fields get the same instance, so an edit made through GetSetObjIBaseModel
                // also shows through oldButtonActionBaseModel. Most branches follow this pattern;
                // the launch-program branch is the one that gives them different objects.
                GetSetObjIBaseModel = obj;
                oldButtonActionBaseModel = obj;
            }
            else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_MOUSE_FUNCTION").ToString().ToUpper()))
            {
                //Mouse Function
                MouseFunctionModel obj = new MouseFunctionModel();
                if (assignment != string.Empty)
                    obj.SelectedFunction = obj.Functions.Find(a => a.Function.Equals(assignment, StringComparison.InvariantCultureIgnoreCase));

                GetSetObjIBaseModel = obj;
                oldButtonActionBaseModel = obj;
                ((MouseFunctionModel)GetSetObjIBaseModel).PropertyChanged += MouseModel_PropertyChanged;
            }
          
            else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_KEYBOARD_FUNCTION").ToString().ToUpper()))
            {
                //Keyboard Function
                KeyboardFunctionModel keyboardFunctionModel = new KeyboardFunctionModel();
                if (assignment != string.Empty)
                    keyboardFunctionModel.RebindKeyTo = assignment;

                GetSetObjIBaseModel = keyboardFunctionModel;
                oldButtonActionBaseModel = keyboardFunctionModel;
            }
            else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_Text").ToString().ToUpper()))
            {
                //Text Function
                TextFunctionModel obj = new TextFunctionModel();
                if (assignment != string.Empty)
                    obj.TextValue = assignment;

                GetSetObjIBaseModel = obj;
                oldButtonActionBaseModel = obj;
            }
            else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_SENSITIVITY").ToString().ToUpper()))
            {
                //Sensitivity
                SensitivityModel objSensitivityModel = new SensitivityModel();
                if (assignment != string.Empty)
                {
                    // The assignment is pipe-separated, and field 0 is the sensitivity type name.
                    // Only the clutch type reads fields 1 to 3. For example, "<clutch
                    // type>|True|800|600" sets IsXYSensitivityEnabled to true, XValue to 800 and
                    // YValue to 600. Any other type uses field 0 alone.
                    var assignmentValue = assignment.Split('|');
                    objSensitivityModel.SelectedType = objSensitivityModel.SensitivityTypes.Find(a => a.Type.ToUpper() == assignmentValue[0].ToUpper());
                    if (assignmentValue[0].ToUpper() == Application.Current.TryFindResource("Sensitivity_Clutch").ToString().ToUpper())
                    {
                        // Convert.ToBoolean and Convert.ToInt32 throw on text they cannot parse,
                        // and a clutch assignment with fewer than four fields fails on the index.
                        objSensitivityModel.Stage.IsXYSensitivityEnabled = Convert.ToBoolean(assignmentValue[1]);
                        objSensitivityModel.Stage.XValue = Convert.ToInt32(assignmentValue[2]);
                        objSensitivityModel.Stage.YValue = Convert.ToInt32(assignmentValue[3]);
                    }
                }
                else
                    objSensitivityModel.SelectedType = objSensitivityModel.SensitivityTypes[4]; // Display Stage 5 as default

                GetSetObjIBaseModel = objSensitivityModel;
                oldButtonActionBaseModel = objSensitivityModel;
                ((SensitivityModel)GetSetObjIBaseModel).PropertyChanged += ObjSensitivityModel_PropertyChanged;
            }
            else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_INTERDEVICE").ToString().ToUpper()))
            {
                //INTERDEVICE
                InterdeviceModel objInterdeviceModel = new InterdeviceModel();
                // The connected devices are loaded before the assignment is parsed, because the
                // device lookup below searches this list.
                objInterdeviceModel.ConnectedDevices = GetConnectedDevices();
                if(assignment != string.Empty)
                {
                    // Field 1 is a product id parsed as UInt16, and field 2 is a profile id
                    // compared as text. For example, fields 1 and 2 of "…|1234|7" select the
                    // connected device with Product_ID 1234, then that device's profile whose
                    // ProfileId prints as "7".
                    var assignmentValue = assignment.Split('|');
                    objInterdeviceModel.SelectedDevice = objInterdeviceModel.ConnectedDevices.Find(p => p.Product_ID == Convert.ToUInt16(assignmentValue[1]));
                    // SelectedDevice is null when the product id is not among the connected
                    // devices; profiles are then left unloaded.
                    if (objInterdeviceModel.SelectedDevice != null)
                    {
                        // Profiles are fetched by the selected device's handle. SelectedProfile is
                        // null if none of them has the saved id.
                        objInterdeviceModel.DeviceProfiles = GetDeviceProfiles(objInterdeviceModel.SelectedDevice.Handle);
                        objInterdeviceModel.SelectedProfile = objInterdeviceModel.DeviceProfiles.Find(p => p.ProfileId.ToString() == assignmentValue[2]);
                    }
                }
                GetSetObjIBaseModel = objInterdeviceModel;
                oldButtonActionBaseModel = objInterdeviceModel;
            }
            else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_MACRO").ToString().ToUpper()))
            {
                //Macros
                UpdateMacroSettings(assignment);
            }
            else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_SWITCH_PROFILE").ToString().ToUpper()))
            {
                SwitchProfileModel objSwitchProfileModel = new SwitchProfileModel();
                // The candidates are the current device's profiles with the profile now being
                // edited removed from the list. List.Remove does nothing if that profile is not
                // present.
                objSwitchProfileModel.AllProfiles = objProfileControllerClient.GetProfilesByDeviceHandle(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);
                objSwitchProfileModel.AllProfiles.Remove(objCurrentSelectedProfile);
                if (objSwitchProfileModel.AllProfiles.Count > 0)
                {
                    // Sorting by name makes the first entry alphabetically the default. For
                    // example, profiles "Work" and "Games" become "Games", "Work", so "Games" is
                    // preselected.
                    objSwitchProfileModel.AllProfiles = objSwitchProfileModel.AllProfiles.OrderBy(q => q.Name).ToList();
                    objSwitchProfileModel.SelectedProfile = objSwitchProfileModel.AllProfiles[0];
                }
                // A saved name replaces the default choice. The match is exact and case-sensitive,
                // and the current profile was already removed, so a missing name sets
                // SelectedProfile to null.
                if (assignment != string.Empty)
                {
                    IEnumerable<Profile> results = objSwitchProfileModel.AllProfiles.Where(P => P.Name == assignment);
                    objSwitchProfileModel.SelectedProfile = results.FirstOrDefault();
                }
                

                GetSetObjIBaseModel = objSwitchProfileModel;
                oldButtonActionBaseModel = objSwitchProfileModel;
                // The change handler is attached even with no selection, so later picks enable
                // Save and Cancel.
                ((SwitchProfileModel)GetSetObjIBaseModel).PropertyChanged += SwitchProfileModel_PropertyChanged;
            }
            else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_Switch").ToString().ToUpper()))
            {
                //Switch lightpac
                SwitchLightingModel objSwitchLightingModel = new SwitchLightingModel();
                // The active lightpac is fetched and preselected only when the list exists and is
                // not empty.
                objSwitchLightingModel.AllLightpacs = objLightPacks;
                if (objSwitchLightingModel.AllLightpacs != null && objSwitchLightingModel.AllLightpacs.Count > 0)
                    objSwitchLightingModel.SelectedLightpac = effectsClient.GetActiveLightPacSync();
                // A saved lightpac name replaces that choice. If no name matches exactly,
                // SelectedLightpac becomes null.
                if (assignment != string.Empty && objLightPacks != null)
                {
                    IEnumerable<Contract.LightingEffectsLib.LightingEffects> results = objLightPacks.Where(P => P.Name == assignment);
                    objSwitchLightingModel.SelectedLightpac = results.FirstOrDefault();
                }

                GetSetObjIBaseModel = objSwitchLightingModel;
                oldButtonActionBaseModel = objSwitchLightingModel;
                // Same rule as profiles: the change handler is attached even without a selection.
                ((SwitchLightingModel)GetSetObjIBaseModel).PropertyChanged += SwitchLightingModel_PropertyChanged;
            }
            else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_LAUNCH_PROGRAM").ToString().ToUpper()))
            {
                //function
                LaunchProgramsModel objLaunchProgramsModelEmp = new LaunchProgramsModel();
                if (assignment != string.Empty)
                {
                    // An assignment ending in ".exe" in any letter case, such as
                    // "C:\Tools\App.EXE", is treated as a program path. Any other non-empty text
                    // is treated as a site address, and the two Selected flags are set as a pair.
                    if (assignment.ToLower().EndsWith(".exe"))
                    {
                        objLaunchProgramsModelEmp.ProgramPath = assignment;
                        objLaunchProgramsModelEmp.SelectedProgram = true;
                        objLaunchProgramsModelEmp.SelectedWebsite = false;
                    }
                    else
                    {
                        objLaunchProgramsModelEmp.SiteAddress = assignment;
                        objLaunchProgramsModelEmp.SelectedProgram = false;
                        objLaunchProgramsModelEmp.SelectedWebsite = true;
                    }
                }
    

                // The edited model is a new object holding copies of the four parsed fields, so
                // edits to it do not reach the parsed model. This branch attaches no
                // PropertyChanged handler.
                GetSetObjIBaseModel = new LaunchProgramsModel();
                oldButtonActionBaseModel = new LaunchProgramsModel();
                ((LaunchProgramsModel)GetSetObjIBaseModel).ProgramPath = objLaunchProgramsModelEmp.ProgramPath;
                ((LaunchProgramsModel)GetSetObjIBaseModel).SelectedProgram = objLaunchProgramsModelEmp.SelectedProgram;
                ((LaunchProgramsModel)GetSetObjIBaseModel).SiteAddress = objLaunchProgramsModelEmp.SiteAddress;
                ((LaunchProgramsModel)GetSetObjIBaseModel).SelectedWebsite = objLaunchProgramsModelEmp.SelectedWebsite;

                // This replaces the empty model assigned just above, so oldButtonActionBaseModel
                // ends up holding the parsed values.
                oldButtonActionBaseModel = objLaunchProgramsModelEmp;
            }
            else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_MULTIMEDIA").ToString().ToUpper()))
            {
                //multimedia
                MultimediaModel objMultimediaModel = new MultimediaModel();
                if (assignment != string.Empty)
                    objMultimediaModel.SelectedFunction = objMultimediaModel.MultimediaFunctions.Find(a => a.Function.ToUpper() == assignment.ToUpper());

                GetSetObjIBaseModel = objMultimediaModel;
                oldButtonActionBaseModel = objMultimediaModel;
                ((MultimediaModel)GetSetObjIBaseModel).PropertyChanged += MultimediaModel_PropertyChanged;
            }
            else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_WINDOWS_8_CHARMS").ToString().ToUpper()))
            {
                //function
                Windows8CharmsModel objWindows8CharmsModel = new Windows8CharmsModel();

                if (assignment != string.Empty)
                    objWindows8CharmsModel.SelectedCharm = objWindows8CharmsModel.CharmsList.Find(a => a.Name.Equals(assignment, StringComparison.InvariantCultureIgnoreCase));

                GetSetObjIBaseModel = objWindows8CharmsModel;
                oldButtonActionBaseModel = objWindows8CharmsModel;
                ((Windows8CharmsModel)GetSetObjIBaseModel).PropertyChanged += Window8CharmsModel_PropertyChanged;
            }
            else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_WINDOWS_SHORTCUTS").ToString().ToUpper()))
            {
                //funcationshortcuts
                WindowsShortcutsModel objWindowsShortcutsModel = new WindowsShortcutsModel();
                if (assignment != string.Empty)
                    objWindowsShortcutsModel.SelectedShortcut = objWindowsShortcutsModel.ShortcutsList.Find(a => a.Shourtcut.ToUpper() == assignment.ToUpper());

                GetSetObjIBaseModel = objWindowsShortcutsModel;
                oldButtonActionBaseModel = objWindowsShortcutsModel;
                ((WindowsShortcutsModel)GetSetObjIBaseModel).PropertyChanged += WindowShortcutsModel_PropertyChanged;
            }
         
            else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_DISABLE").ToString().ToUpper()))
            {
                //function
                DisableModel objButtonActionDisableModel = new DisableModel();

                // A disabled button needs no data, so the assignment string is ignored here.
                GetSetObjIBaseModel = objButtonActionDisableModel;
                oldButtonActionBaseModel = objButtonActionDisableModel;
            }
            else if (cChoice.ToUpper().Equals(Application.Current.TryFindResource("Function_IXTELIN_HYPERSHIFT").ToString().ToUpper()))
            {
                //function
                HypershiftModel objIxtelinHypershiftModel = new HypershiftModel();
                GetSetObjIBaseModel = objIxtelinHypershiftModel;
                oldButtonActionBaseModel = objIxtelinHypershiftModel;
                // Besides setting the model, this branch makes the razerhypershift element
                // visible. No branch in this method hides it again.
                razerhypershift.Visibility = Visibility.Visible;
            }
          
            else
            {
                //function

                GetSetObjIBaseModel = new DefaultModel();
                // An unrecognized choice gets two separate DefaultModel instances, unlike the
                // other default branch, which shares a single instance.
                oldButtonActionBaseModel = new DefaultModel();
            }
        }

        /// <summary>
        /// Only a change to SelectedFunction enables the buttons; other property changes on the
        /// mouse model are ignored.
        /// </summary>
        private void MouseModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedFunction")
            {
                EnableCancelSaveButton();
            }
        }

        /// <summary>
        /// Fires even when SelectedLightpac changes to null, so clearing the selection also enables
        /// Save and Cancel.
        /// </summary>
        private void SwitchLightingModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedLightpac")
            {
                EnableCancelSaveButton();
            }
        }
        /// <summary>
        /// Any of three macro settings enables the buttons. The macro branch above hands its work
        /// to UpdateMacroSettings instead of subscribing here itself.
        /// </summary>
        private void MacrosConfigurationModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedMacro" || e.PropertyName == "SelectedPlybackOption" || e.PropertyName == "RepeatCount")
            {
                EnableCancelSaveButton();
            }
        }
        /// <summary>
        /// Subscribed in the profile-switch branch. It reacts to SelectedProfile only, including a
        /// change to null.
        /// </summary>
        private void SwitchProfileModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedProfile")
            {
                EnableCancelSaveButton();
            }
        }

  
        /// <summary>
        /// Same filter as the mouse handler, applied to the multimedia model's SelectedFunction.
        /// </summary>
        private void MultimediaModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedFunction")
            {
                EnableCancelSaveButton();
            }
        }

        /// <summary>
        /// This only ever turns the two buttons on; nothing in these handlers turns them off again.
        /// </summary>
        private void EnableCancelSaveButton()
        {
            btnSave.IsEnabled = true;
            btnButtonAssignmentCancel.IsEnabled = true;
        }

        /// <summary>
        /// Reacts only to SelectedCharm on the Windows 8 charms model.
        /// </summary>
        private void Window8CharmsModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedCharm")
            {
                EnableCancelSaveButton();
            }
        }
        /// <summary>
        /// Reacts only to SelectedShortcut on the shortcuts model.
        /// </summary>
        private void WindowShortcutsModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedShortcut")
            {
                EnableCancelSaveButton();
            }
        }
    }
}
