/*
 * Checks whether the model in getSetObjIBaseModel differs from the assignment stored on a button,
 * and refreshes the customize view's assignment binding. ValidateChangeInAssignment picks a branch
 * by the model's exact runtime type and compares the button's Assignment and AssignmentValue
 * strings against that model's selected value. Some model types skip the comparison and always
 * count as changed. UpdateAssignmentBinding calls AssignmentBinding on
 * CharlotteCustomizeViewControl and drops any exception.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Charlotte.UI
{
    /// <summary>
    /// Interaction logic for MainControl.xaml
    /// </summary>
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface, IMacro
    {
        /// <summary>
        /// Returns true when the current model means a new assignment for the button. For example,
        /// a DefaultModel whose DefaultKey is "A" against a button whose AssignmentValue is "B"
        /// gives true.
        /// </summary>
        private bool ValidateChangeInAssignment(ButtonModel objButton)
        {
            // Starts false, so a null button, a null model or a model type with no branch below
            // all give false.
            bool valueToBeReturned = false;

            if (objButton != null && getSetObjIBaseModel != null)
            {
                // GetType equality matches only the exact class, so a subclass of any listed model
                // falls through every branch and gives false.
                if (getSetObjIBaseModel.GetType() == typeof(DefaultModel))
                {
                    // Assignment is compared with the model's full type name, so a button bound to
                    // another model type counts as changed even when its value already matches.
                    if (objButton.Assignment != getSetObjIBaseModel.GetType().ToString())
                        valueToBeReturned = true;
                    if (objButton.AssignmentValue != ((DefaultModel)getSetObjIBaseModel).DefaultKey)
                        valueToBeReturned = true;
                }
                else if (getSetObjIBaseModel.GetType() == typeof(MouseFunctionModel))
                {
                    // Mouse and keyboard function models are always treated as changed, with no
                    // comparison against the button.
                    valueToBeReturned = true;
                }
                else if (getSetObjIBaseModel.GetType() == typeof(KeyboardFunctionModel))
                {
                    valueToBeReturned = true;
                }
                else if (getSetObjIBaseModel.GetType() == typeof(InterdeviceModel))
                {
                    // With no selected profile the result stays false; only a differing profile
                    // name counts.
                    if (((InterdeviceModel)getSetObjIBaseModel).SelectedProfile != null)
                        if (objButton.AssignmentValue != ((InterdeviceModel)getSetObjIBaseModel).SelectedProfile.Name)
                            valueToBeReturned = true;
                }
                else if (getSetObjIBaseModel.GetType() == typeof(SensitivityModel))
                {
                    if (objButton.Assignment != getSetObjIBaseModel.GetType().ToString())
                        valueToBeReturned = true;
                    if (objButton.AssignmentValue != ((SensitivityModel)(getSetObjIBaseModel)).SelectedType.Type)
                        valueToBeReturned = true;
                }
                else if (getSetObjIBaseModel.GetType() == typeof(SwitchProfileModel))
                {
                    if (((SwitchProfileModel)getSetObjIBaseModel).SelectedProfile != null)
                        if (objButton.AssignmentValue != ((SwitchProfileModel)getSetObjIBaseModel).SelectedProfile.Name)
                            valueToBeReturned = true;
                }
                else if (getSetObjIBaseModel.GetType() == typeof(MacrosConfigrationModel))
                {
                    // Any selected macro counts as a change; the macro is not compared with the
                    // button's value.
                    if (((MacrosConfigrationModel)getSetObjIBaseModel).SelectedMacro != null)
                        valueToBeReturned = true;
                }
                else if (getSetObjIBaseModel.GetType() == typeof(SwitchLightingModel))
                {
                    if (((SwitchLightingModel)getSetObjIBaseModel).SelectedLightpac != null)
                        if (objButton.AssignmentValue != ((SwitchLightingModel)getSetObjIBaseModel).SelectedLightpac.Name)
                            valueToBeReturned = true;
                }
                else if (getSetObjIBaseModel.GetType() == typeof(LaunchProgramsModel))
                {
                    // True when the value differs from either field, so it stays false only when
                    // ProgramPath and SiteAddress both equal AssignmentValue. For example, path
                    // "x", address "y" and value "x" give true.
                    if (objButton.AssignmentValue != ((LaunchProgramsModel)getSetObjIBaseModel).ProgramPath
                        || objButton.AssignmentValue != ((LaunchProgramsModel)getSetObjIBaseModel).SiteAddress
                        )
                        valueToBeReturned = true;
                }
                else if (getSetObjIBaseModel.GetType() == typeof(MultimediaModel))
                {
                    if (objButton.AssignmentValue != ((MultimediaModel)getSetObjIBaseModel).SelectedFunction.Function)
                        valueToBeReturned = true;
                }
                else if (getSetObjIBaseModel.GetType() == typeof(Windows8CharmsModel))
                {
                    if (objButton.AssignmentValue != ((Windows8CharmsModel)getSetObjIBaseModel).SelectedCharm.Name)
                        valueToBeReturned = true;
                }
                else if (getSetObjIBaseModel.GetType() == typeof(WindowsShortcutsModel))
                {
                    if (objButton.AssignmentValue != ((WindowsShortcutsModel)getSetObjIBaseModel).SelectedShortcut.Shourtcut)
                        valueToBeReturned = true;
                }
                else if (getSetObjIBaseModel.GetType() == typeof(DisableModel))
                {
                    // Disable, like Hypershift below, always reports a change.
                    valueToBeReturned = true;
                }
                else if(getSetObjIBaseModel.GetType() == typeof(TextFunctionModel))
                {
                    if (objButton.AssignmentValue != ((TextFunctionModel) getSetObjIBaseModel).TextValue)
                        valueToBeReturned = true;
                }
                else if (getSetObjIBaseModel.GetType() == typeof(HypershiftModel))
                {
                    valueToBeReturned = true;
                }
            }
            return valueToBeReturned;
        }
        
        /// <summary>
        /// Re-runs AssignmentBinding on the customize view. The objButtonModel argument is not read
        /// here.
        /// </summary>
        private void UpdateAssignmentBinding(ButtonModel objButtonModel)
        {
                // Any exception from the binding refresh is caught and discarded, so the caller
                // carries on as if it succeeded.
                try
                {
                    CharlotteCustomizeViewControl.AssignmentBinding();
                }
                catch (Exception)
                {
                }
        }
    }

}
