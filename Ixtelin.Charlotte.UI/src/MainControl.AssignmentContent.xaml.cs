/*
 * Loads the current device's profiles into the view model and drives the button-assignment panel.
 * Picking a function in the assignment list finds the focused button across the selected profile's
 * button groups and builds an assignment string. Sensitivity-stage, macro and inter-device
 * settings are appended to that string with "|" separators. DisplayUI then swaps in the matching
 * view from ButtonAssignmentFactory and disposes any earlier global hook. For keyboard and mouse
 * functions it shows the turbo panel, bound to local copies of the button's turbo settings. Edits
 * in that panel or to the key code pass through MainControl_Checked, which enables Save and
 * Cancel, while SetMappingState sends a 1/0 mapping state around keyboard hook capture.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Gma.System.MouseKeyHook;
using Ixtelin.Welbevia.ButtonAssignment;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.TurboMode;
using Ixtelin.Welbevia.ViewModel;
using Contract.Common;
using Ixtelin.Welbevia.ProfileControl;
using MouseFunction = Ixtelin.Welbevia.ButtonAssignment.MouseFunction;

namespace Ixtelin.Charlotte.UI
{
    /// <summary>
    /// Interaction logic for MainControl.xaml
    /// </summary>
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface, IMacro
    {
        #region Methods

        /// <summary>
        /// This method will populate the UI
        /// </summary>
        private void LoadProfiles()
        {

            // In basic mode nothing is fetched and both profile lists keep whatever they already
            // hold.
            if (!ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
            {
                DeviceInfo objCurrentDevice = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;

                // Changes to both collections are run on the UI thread through Dispatcher.Invoke,
                // while the profile service calls below run on the calling thread.
                Dispatcher.Invoke(() => { objCharlotteVM.GetProfileList.Clear(); objCharlotteVM.GetCharlotte.GetProfileList.Clear(); });

                // The full profile list and the active profile are both looked up by the current
                // device's Handle.
                objProfileList = objProfileControllerClient.GetProfilesByDeviceHandle(objCurrentDevice.Handle);

                Profile oActiveProfile = objProfileControllerClient.GetActiveProfileByDeviceHandle(objCurrentDevice.Handle);

                foreach (Profile objProfile in objProfileList)
                {

                    // Each profile is wrapped with its local display name starting as the
                    // profile's Name.
                    CharlotteProfile objCharlotteProfile = new CharlotteProfile()
                    {
                        DeviceProfile = objProfile
                        ,
                        ProfileNameLocal = objProfile.Name
                    };

                    Dispatcher.Invoke(() => { objCharlotteVM.GetCharlotte.GetProfileList.Add(objCharlotteProfile); });

                    // The active profile is matched by ProfileId, not by reference or name.
                    if (objProfile.ProfileId == oActiveProfile.ProfileId)
                    {
                        // The selected-profile field and the view model's SelectedProfile are set
                        // directly, outside the dispatcher call that updates the dropdowns.
                        this.objCurrentSelectedProfile = objCharlotteProfile.DeviceProfile;
                        objCharlotteVM.GetCharlotte.SelectedProfile = objCharlotteProfile;

                        // Each of the three profile dropdowns is updated only if that control
                        // exists.
                        Dispatcher.Invoke(() =>
                        {
                            if (custProfile != null)
                            {
                                custProfile.SetProfile(objCharlotteProfile.ProfileNameLocal);
                            }
                            if (profileDropdownLighting != null)
                            {
                                profileDropdownLighting.SetProfile(objCharlotteProfile.ProfileNameLocal);
                            }
                            if (profileDropdownPerformance != null)
                            {
                                profileDropdownPerformance.SetProfile(objCharlotteProfile.ProfileNameLocal);
                            }
                        });
                        
                    }
                }

                // The view model's GetProfileList is replaced by a new collection sorted by
                // ProfileNameLocal, while GetCharlotte.GetProfileList keeps the service order;
                // fetched "Work", "Alpha" appears here as "Alpha", "Work".
                objCharlotteVM.GetProfileList = new ObservableCollection<CharlotteProfile>(objCharlotteVM.GetCharlotte.GetProfileList.OrderBy(o => o.ProfileNameLocal));
                
            }
            
        }

        /// <summary>
        /// Detaches the three hook handlers before disposing the hook; globalHook itself is not
        /// reset, and DisplayUI assigns a fresh hook when a keyboard view opens.
        /// </summary>
        private void RemoveHooks()
        {
            if (globalHook != null)
            {
                globalHook.KeyDownExt -= GlobalHook_KeyDownExt;
                globalHook.KeyUpExt -= GlobalHook_KeyUpExt;
                globalHook.MouseClick -= GlobalHook_MouseClick;
                globalHook.Dispose();
            }
        }

        /// <summary>
        /// This method will show the corresponding assignment content
        /// </summary>
        private void DisplayUI(string type, string assignment)
        {
            // A type equal to the keyboard top-bar resource, ignoring case, is treated as the
            // uppercased DEFAULT function; any other type passes through unchanged.
            string strType = "";
            if (type.ToUpper() == (Application.Current.TryFindResource("topBarKeyboard").ToString().ToUpper()))
            {
                strType = Application.Current.TryFindResource("Function_DEFAULT").ToString().ToUpper();
            }
            else
            {
                strType = type;
            }
            // Each call first collapses this panel, drops any earlier global hook and sends
            // mapping state 1, so only the keyboard branch below turns capture back on.
            razerhypershift.Visibility = Visibility.Collapsed;
            RemoveHooks();
            SetMappingState(true);

            // If the factory returns null for strType, the content is set to an empty string and
            // the focused-button, turbo and Save/Cancel steps are all skipped.
            BtnAssignmentScreenInterface objBaseModel = ButtonAssignmentFactory.CreateandReturnObj(strType);

            if (objBaseModel != null)
            {
                ButtonAssignmentContent.Content = objBaseModel;

                // UpdateAssignmentUI runs only after the new view is set as content.
                UpdateAssignmentUI(strType, assignment);
            }
            else
            {
                ButtonAssignmentContent.Content = "";
            }

            if (objBaseModel != null)
            {
                CheckInputAssignments(objBaseModel, assignment);
                
                ButtonModel _objButtonModel = new ButtonModel();

                // Takes the first focused button in group order from
                // objCharlotteVM.SelectedProfile; each group overwrites _objButtonModel, so if no
                // button is focused it ends as null.
                foreach (ButtonGroup objButtonGroup in objCharlotteVM.SelectedProfile.GetSetButtonGroup)
                {
                    _objButtonModel = objButtonGroup.ButtonList.Where(obj => obj.IsFocused).FirstOrDefault();

                    if (_objButtonModel != null)
                    {
                        break;
                    }
                }

                // Exact type comparison: a subclass of KeyboardFunction or MouseFunction falls
                // into the else branch and hides the turbo panel.
                if (objBaseModel.GetType() == typeof(KeyboardFunction))
                {

                    // A new global hook is made for each keyboard view and receives key down, key
                    // up and mouse clicks; any mouse click sends mapping state 1 through
                    // GlobalHook_MouseClick.
                    globalHook = Hook.GlobalEvents();
                    globalHook.KeyDownExt += GlobalHook_KeyDownExt;
                    globalHook.KeyUpExt += GlobalHook_KeyUpExt;
                    globalHook.MouseClick += GlobalHook_MouseClick;
                    // Mapping state 0 is sent while the keyboard view is capturing keys.
                    SetMappingState(false); ;
                    TurboModeControl.Visibility = System.Windows.Visibility.Visible;

                    // A missing turbo model is created on the button itself, so after this the
                    // button always has a TurboModeKeyboard.
                    if (_objButtonModel.TurboModeKeyboard == null)
                    {
                        _objButtonModel.TurboModeKeyboard = new TurboModeModel();
                    }

                    // The turbo panel is bound to objLocalKeyboardModel, which receives copies of
                    // IsEnabled and TurboSpeed rather than the button's own turbo model.
                    objLocalKeyboardModel.IsEnabled = _objButtonModel.TurboModeKeyboard.IsEnabled;
                    objLocalKeyboardModel.TurboSpeed = _objButtonModel.TurboModeKeyboard.TurboSpeed;
                    TurboModeControl.DataContext = objLocalKeyboardModel;

                    // The txtKeyCode text block is found inside the view's first ContentPresenter;
                    // key-up on it and every turbo control edit lead to MainControl_Checked.
                    if (ButtonAssignmentContent.Content.GetType() == typeof(KeyboardFunction))
                    {
                        ((TextBlock)((StackPanel)((KeyboardFunction)(Ixtelin.Welbevia.Common.UtilityFunctions.FindVisualChild<ContentPresenter>(ButtonAssignmentContent).Content)).Content).FindName("txtKeyCode")).KeyUp += MainControl_KeyUp;
                        ((CheckBox)TurboModeControl.FindName("chkEnableTurbo")).Checked += MainControl_Checked;
                        ((CheckBox)TurboModeControl.FindName("chkEnableTurbo")).Unchecked += MainControl_Checked;
                        ((TextBox)TurboModeControl.FindName("txtTurboSpeed")).TextChanged += MainControl_TextChanged;
                        ((Slider)TurboModeControl.FindName("singleTickSlider")).ValueChanged += MainControl_ValueChanged;
                    }
                }
                else if (objBaseModel.GetType() == typeof(MouseFunction))
                {
                    // The mouse branch mirrors the keyboard one but installs no global hook, so
                    // mapping state stays 1.
                    TurboModeControl.Visibility = System.Windows.Visibility.Visible;

                    if (_objButtonModel.TurboModeMouse == null)
                    {
                        _objButtonModel.TurboModeMouse = new TurboModeModel();
                    }

                    objLocalMouseModel.IsEnabled = _objButtonModel.TurboModeMouse.IsEnabled;
                    objLocalMouseModel.TurboSpeed = _objButtonModel.TurboModeMouse.TurboSpeed;
                    TurboModeControl.DataContext = objLocalMouseModel;

                    if (ButtonAssignmentContent.Content.GetType() == typeof(MouseFunction))
                    {
                        ((CheckBox)TurboModeControl.FindName("chkEnableTurbo")).Checked += MainControl_Checked;
                        ((CheckBox)TurboModeControl.FindName("chkEnableTurbo")).Unchecked += MainControl_Checked;
                        ((TextBox)TurboModeControl.FindName("txtTurboSpeed")).TextChanged += MainControl_TextChanged;
                        ((Slider)TurboModeControl.FindName("singleTickSlider")).ValueChanged += MainControl_ValueChanged;
                    }
                }
                else
                {
                    TurboModeControl.Visibility = System.Windows.Visibility.Collapsed;
                }

                // The button's stored assignment gets the same keyboard-to-DEFAULT mapping as
                // strType, but keeps the resource's case; the comparison below ignores case.
                string assignmentType = string.Empty;

                if (_objButtonModel.Assignment.ToUpper() == Application.Current.TryFindResource("topBarKeyboard").ToString().ToUpper())
                {
                    assignmentType = Application.Current.TryFindResource("Function_DEFAULT").ToString();
                }
                else
                {
                    assignmentType = _objButtonModel.Assignment;
                }

                // When the opened view is the button's current assignment type, Save and Cancel
                // start disabled until an edit handler turns them on.
                if (strType.ToUpper() == assignmentType.ToUpper())
                {
                    DisableCancelSaveButton();
                }
            }
        }

        /// <summary>
        /// This method will disable cancel save buttons.
        /// </summary>
        private void DisableCancelSaveButton()
        {
            // Either button may be absent, so each is checked before being disabled.
            if (this.btnSave != null)
            {
                this.btnSave.IsEnabled = false;
            }

            if (this.btnButtonAssignmentCancel != null)
            {
                this.btnButtonAssignmentCancel.IsEnabled = false;
            }
        }

        /// <summary>
        /// Slider moves are treated like a turbo checkbox change.
        /// </summary>
        void MainControl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            MainControl_Checked(null, null);
        }

        /// <summary>
        /// Typing a turbo speed is treated like a turbo checkbox change.
        /// </summary>
        void MainControl_TextChanged(object sender, TextChangedEventArgs e)
        {
            MainControl_Checked(null, null);
        }

        /// <summary>
        /// Keyboard views enable Save/Cancel only once txtKeyCode has text; mouse views always
        /// enable them; other content does nothing, and this method never disables the buttons.
        /// </summary>
        void MainControl_Checked(object sender, RoutedEventArgs e)
        {
            if (ButtonAssignmentContent.Content != null)
            {
                if (ButtonAssignmentContent.Content is KeyboardFunction)
                {
                    if (((TextBlock)((StackPanel)((KeyboardFunction)(Ixtelin.Welbevia.Common.UtilityFunctions.FindVisualChild<ContentPresenter>(ButtonAssignmentContent).Content)).Content).FindName("txtKeyCode")).Text != string.Empty)
                    {
                        EnableCancelSaveButton();
                    }
                }
                else if (ButtonAssignmentContent.Content is MouseFunction)
                {
                    EnableCancelSaveButton();
                }
            }
        }

        /// <summary>
        /// Releasing a key in the key-code field re-runs the Save/Cancel check.
        /// </summary>
        void MainControl_KeyUp(object sender, KeyEventArgs e)
        {
            MainControl_Checked(null, null);
        }

        /// <summary>
        /// Any mouse click seen by the global hook restores mapping state 1, ending the keyboard
        /// capture state sent in DisplayUI.
        /// </summary>
        void GlobalHook_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            SetMappingState(true);
        }

        /// <summary>
        /// Sends true as State 1 and false as State 0 through _mappingStateClient.
        /// </summary>
        private void SetMappingState(bool state)
        {
            Contract.MappingStateLib.MappingState obj = new Contract.MappingStateLib.MappingState();
            obj.State = (uint)(state ? 1 : 0);
            _mappingStateClient.Set(obj);
        }

        #endregion

        private void ButtonAssignmentSubList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly added item is used; pure deselections do nothing.
            if (e.AddedItems.Count > 0)
            {
                AssignmentFunctions objAssignment = e.AddedItems[0] as AssignmentFunctions;
                // The on-the-fly panel is hidden on every selection and shown again only for an
                // on-the-fly sensitivity assignment.
                onthefly.Visibility = Visibility.Collapsed;

                // FunctionName is compared as-is against the uppercased DEFAULT resource, so the
                // function name must already be uppercase to match.
                if (objAssignment.FunctionName == Application.Current.TryFindResource("Function_DEFAULT").ToString().ToUpper())
                {
                    // This branch reads the focused button from DataContext's
                    // GetCharlotte.SelectedProfile, while the other branch uses
                    // objCharlotteVM.SelectedProfile.
                    foreach (ButtonGroup objButtonGroup in ((CharlotteVM)this.DataContext).GetCharlotte.SelectedProfile.GetSetButtonGroup)
                    {
                        IEnumerable<ButtonModel> x = from P in objButtonGroup.ButtonList where P.IsFocused == true select P;

                        if (x.Count() > 0)
                        {
                            var currentModel = x.FirstOrDefault();
                            lastSelectedButtonModel = currentModel;
                            // DEFAULT always opens with the button's DefaultValue, not its current
                            // assignment value.
                            DisplayUI(objAssignment.FunctionName, currentModel.DefaultValue);
                            break;
                        }
                    }
                }
                else
                {
                    foreach (ButtonGroup objButtonGroup in objCharlotteVM.SelectedProfile.GetSetButtonGroup)
                    {
                        IEnumerable<ButtonModel> x = from P in objButtonGroup.ButtonList where P.IsFocused == true select P;

                        if (x.Count() > 0)
                        {
                            lastSelectedButtonModel = x.FirstOrDefault();

                            // When the chosen function differs from the button's current
                            // Assignment, ignoring case, the view opens with an empty value.
                            if (objAssignment.FunctionName.ToLower() == x.FirstOrDefault().Assignment.ToLower())
                            {
                                if (x.FirstOrDefault().ButtonAssignmentModel != null)
                                {
                                    // The on-the-fly check compares case-sensitively, while the
                                    // stage check below ignores case.
                                    if (x.FirstOrDefault().ButtonAssignmentModel.GetType() == typeof(SensitivityModel) && x.FirstOrDefault().AssignmentValue == UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.OnTheFly))
                                    {
                                        onthefly.Visibility = Visibility.Visible;
                                    }

                                    if (x.FirstOrDefault().ButtonAssignmentModel.GetType() == typeof(SensitivityModel) && x.FirstOrDefault().AssignmentValue.ToUpper() == UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.Stage).ToUpper())
                                    {
                                        // For a stage value S with XY sensitivity on, X 800 and Y
                                        // 1600, the string becomes "S|True|800|1600".
                                        string strAssignmentValue = x.FirstOrDefault().AssignmentValue;
                                        strAssignmentValue += "|" + (((SensitivityModel)x.FirstOrDefault().ButtonAssignmentModel).Stage.IsXYSensitivityEnabled).ToString();
                                        strAssignmentValue += "|" + (((SensitivityModel)x.FirstOrDefault().ButtonAssignmentModel).Stage.XValue).ToString();
                                        strAssignmentValue += "|" + (((SensitivityModel)x.FirstOrDefault().ButtonAssignmentModel).Stage.YValue).ToString();

                                        DisplayUI(objAssignment.FunctionName, strAssignmentValue);

                                        //SensitivityModel interaction
                                        break;
                                    }

                                    if (x.FirstOrDefault().ButtonAssignmentModel.GetType() == typeof(MacrosConfigrationModel))
                                    {
                                        // Builds value|Id|Option|RepeatCount, e.g. "M|2|Loop|5",
                                        // and passes the button's own Assignment as the type,
                                        // which equals FunctionName ignoring case.
                                        string strAssignmentValue = x.FirstOrDefault().AssignmentValue;
                                        strAssignmentValue += ("|" + ((MacrosConfigrationModel)x.FirstOrDefault().ButtonAssignmentModel).SelectedPlybackOption.Id);
                                        strAssignmentValue += ("|" + ((MacrosConfigrationModel)x.FirstOrDefault().ButtonAssignmentModel).SelectedPlybackOption.Option);
                                        strAssignmentValue += "|" + ((MacrosConfigrationModel)x.FirstOrDefault().ButtonAssignmentModel).RepeatCount;
                                        DisplayUI(x.FirstOrDefault().Assignment, strAssignmentValue);

                                        //MacrosConfigrationModel interaction
                                        break;
                                    }

                                    if (x.FirstOrDefault().ButtonAssignmentModel.GetType() == typeof(InterdeviceModel))
                                    {
                                        // Builds value|Product_ID|ProfileId from the selected
                                        // device and profile.
                                        string strAssignmentValue = x.FirstOrDefault().AssignmentValue;
                                        strAssignmentValue += "|" + ((InterdeviceModel)x.FirstOrDefault().ButtonAssignmentModel).SelectedDevice.Product_ID;
                                        strAssignmentValue += "|" + ((InterdeviceModel)x.FirstOrDefault().ButtonAssignmentModel).SelectedProfile.ProfileId;
                                        DisplayUI(x.FirstOrDefault().Assignment, strAssignmentValue);
                                        break;
                                    }

                                    // Other assignment model types open with the plain
                                    // AssignmentValue.
                                    DisplayUI(objAssignment.FunctionName, x.FirstOrDefault().AssignmentValue);
                                    break;
                                }
                                // Reached only when the button has no ButtonAssignmentModel.
                                DisplayUI(objAssignment.FunctionName, x.FirstOrDefault().AssignmentValue);
                            }
                            else
                            {
                                DisplayUI(objAssignment.FunctionName, string.Empty);
                            }

                            // Only the first group containing a focused button is handled.
                            break;
                        }
                    }

                }

                // Marks only items whose FunctionName equals the chosen one as selected; the
                // foreach casts every list item to AssignmentFunctions.
                foreach (AssignmentFunctions lo in ((ListBox)sender).Items)
                {
                    if (lo.FunctionName == objAssignment.FunctionName)
                    {
                        lo.IsSelected = true;
                    }
                    else
                    {
                        lo.IsSelected = false;
                    }
                }
            }
        }
    }
}
