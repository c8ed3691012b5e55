/*
 * Loads a JSON list of button groups for the current device layout and rebuilds the selected
 * profile's button groups from it, filling in default labels from the default mappings. It also
 * drives the plugin tab strip (Customize, Lighting, Performance) and the button list and
 * assignment panels. Mouse down/up flags on the tab headers work with PluginMenu_SelectionChanged,
 * so a pending press, or an unsaved remap, can block or revert a tab change. Picking a button in
 * the list marks it focused and binds its function list. It then calls DisplayUI with a
 * pipe-joined value, and CheckInputAssignments enables or disables Cancel/Save according to the
 * assignment screen type and its model's content. Shared state includes btnGroupListJson, the
 * edited model versus oldButtonActionBaseModel, lastSelectedButtonModel, the bXxxTab first-visit
 * flags and the visibility flags on GetCharlotte.
 */
using Gma.System.MouseKeyHook;
using Newtonsoft.Json;
using Ixtelin.Welbevia.ButtonAssignment;
using Ixtelin.Welbevia.ButtonAssignmentFunctionHelper;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModel;
using MouseFunction = Ixtelin.Welbevia.ButtonAssignment.MouseFunction;
using Windows8Charms = Ixtelin.Welbevia.ButtonAssignment.Windows8Charms;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Timer = System.Timers.Timer;

namespace Ixtelin.Charlotte.UI
{
    /// <summary>
    /// Interaction logic for MainControl.xaml
    /// </summary>
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface, IMacro
    {
        /// <summary>
        /// Reads the whole button-group file into btnGroupListJson, which RefresButtonGroup later
        /// deserializes. The path is the executing assembly's folder plus
        /// "ButtonAssignmentList_Charlotte_" + layout + ".txt", so layout "L1" reads
        /// ButtonAssignmentList_Charlotte_L1.txt. There is no try here, so a missing file surfaces
        /// as a StreamReader exception in the caller.
        /// </summary>
        private void LoadButtonGroups()
        {
            // The using block disposes the reader even if ReadToEnd throws.
            using (StreamReader buttonGroup = new StreamReader(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"/ButtonAssignmentList_Charlotte_" + ApplicationSetting._instance.CurrentDevice.Layout + ".txt"))
            {
                btnGroupListJson = buttonGroup.ReadToEnd();
            }
        }

        /// <summary>
        /// Each call with btnGroupListJson set deserializes a brand-new collection, so any state
        /// held on the previous ButtonModel objects is replaced, not merged. When btnGroupListJson
        /// is null, the existing groups are kept and only the hiding and default steps run on them.
        /// </summary>
        private void RefresButtonGroup(bool isHyperShift)
        {
            if (btnGroupListJson != null)
            {
                objCharlotteVM.SelectedProfile.GetSetButtonGroup = JsonConvert.DeserializeObject<System.Collections.ObjectModel.ObservableCollection<ButtonGroup>>(btnGroupListJson);
            }
            // Runs on whichever collection is current, whether freshly deserialized or kept.
            ButtonAssignmentFunctionHelper.HideFunctionBasedOnModulesInstalled(objCharlotteVM.SelectedProfile.GetSetButtonGroup);
            // Only the first group gets visibility and default values, so the collection must hold
            // at least one group.
            foreach (ButtonModel objbtn in objCharlotteVM.SelectedProfile.GetSetButtonGroup[0].ButtonList)
            {
                int index = -1;
                // The culture's TextInfo decides the title-casing rules used below.
                TextInfo ti = Thread.CurrentThread.CurrentCulture.TextInfo;
                // Function keys and the Windows key are hidden and get no default label.
                if (objbtn.ButtonKey == "Key_Left_Function" || objbtn.ButtonKey == "Key_Right_Function")
                {
                    objbtn.IsVisible = false;
                }
                else if (objbtn.ButtonKey == "Key_Window")
                {
                    objbtn.IsVisible = false;
                }
                else
                {
                    // Matches on HID id and page, compared as strings, so ButtonModel.HID and
                    // PageID must use the same decimal text. For example, HID_Id 4 and HID_Page 7
                    // match HID "4" and PageID "7". When nothing matches, FindIndex gives -1 and
                    // the button keeps the values it had from the JSON.
                    index = _defaultMappings.MappingList.FindIndex(x => Convert.ToString(x.KeyInput.HID_Id) == objbtn.HID && Convert.ToString(x.KeyInput.HID_Page) == objbtn.PageID);
                    if (index >= 0)
                    {
                        // Lowercasing first matters because ToTitleCase leaves all-caps words
                        // unchanged: "LEFT CLICK" becomes "left click" and then "Left Click".
                        objbtn.DefaultValue = ti.ToTitleCase(_keyHelper.GetAssignmentText((_defaultMappings.MappingList[index])).ToLower());
                        // After a refresh, the shown assignment equals the default.
                        objbtn.AssignmentValue = objbtn.DefaultValue;
                    }
                }

            }
            // In Hypershift mode, every button in every group gets its function named with the
            // upper-cased DEFAULT string disabled, so Default cannot be chosen there.
            if (isHyperShift == true)
            {
                objCharlotteVM.SelectedProfile.GetSetButtonGroup.ToList().ForEach(p => p.ButtonList.ForEach(q => q.FunctionList.Where(r => r.FunctionName == UtilityFunctions.GetStringValue(HyperShiftAssignmentType.DEFAULT).ToUpper()).FirstOrDefault().IsDisabled = true));
            }
        }

        /// <summary>
        /// An async void event handler, so the try/catch is where its exceptions end up; they are
        /// logged with the device name. Work happens only when the event comes from a TabControl
        /// and selectedTabIndexInitialized is false.
        /// </summary>
        private async void PluginMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged is a routed event that also bubbles up from selectors inside
                // the tab content, such as list boxes; the Source check screens those out.
                if (e.Source is TabControl && !selectedTabIndexInitialized)
                {
                    // With no press pending, the new tab is accepted and set up. Otherwise the
                    // else branch moves the selection back to the recorded navigation entry.
                    if (!IsMouseDown)
                    {
                        // Restyles the first tab item through updateTabStyle when IsMouseUp is
                        // false.
                        if (!IsMouseUp)
                        {
                            TabItem prevItem = tbPluginSubMenu.Items[0] as TabItem;
                            updateTabStyle(prevItem, false);
                        }
                        // Records the navigation history before the panels and content are
                        // changed.
                        UpdatePluginHistory();

                        var selectedItem = (TabItem)((TabControl)sender).SelectedItem;
                        updateTabStyle(selectedItem, false);
                        isMouseUp = true;
                        // Both side panels close on any tab change. Each flag is cleared before
                        // ShowHideButtonMapping so that the call receives the new state.
                        if (((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible)
                        {
                            ((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible = false;
                            UtilityFunctions.ShowHideButtonMapping(pnlButtonListing, false, ((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible, ((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible, null, 227);
                        }

                        if (((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible)
                        {
                            ((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible = false;
                            UtilityFunctions.ShowHideButtonMapping(pnlButtonAssignments, false, ((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible, ((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible, null, 227);
                        }

                        // Dismisses the Hypershift intro popup and its animation, and persists
                        // IsHypershiftFirstLoad = false through UpdateSetting.
                        if (this.popUpIxtelinHypershift.Visibility == Visibility.Visible)
                        {
                            popUpIxtelinHypershift.Visibility = Visibility.Hidden;
                            animationIxtelinHypershift.Visibility = Visibility.Hidden;
                            ApplicationSetting.GetApplicationSettingInstance().IsHypershiftFirstLoad = false;
                            UtilityFunctions.UpdateSetting();
                        }

                        // Window.GetWindow returns null when the control is not hosted in a
                        // window, so the application's main window is used instead. The
                        // pluginContent margin is reset to zero here, and only the Lighting tab
                        // changes it below.
                        var window = Window.GetWindow(this) ?? Application.Current.MainWindow;
                        ContentControl ObjPluginContent = (ContentControl)window.FindName("pluginContent");
                        Thickness marginPlugin = new Thickness(0, 0, 0, 0);
                        ObjPluginContent.Margin = marginPlugin;

                        // The bCustomizeTab, bLightingTab and bPerformanceTab flags make each
                        // tab's load work run only while its flag is true, which is then cleared.
                        switch (selectedItem.Name)
                        {
                            case "tabCustomize":
                                if (bCustomizeTab)
                                {
                                    // Awaiting the DispatcherOperation waits until
                                    // CustomizeScreenActionOnProfileChanged has run before
                                    // bCustomizeTab is cleared.
                                    await this.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        CustomizeScreenActionOnProfileChanged(sender);

                                    }));
                                    bCustomizeTab = false;
                                }
                                break;
                            case "tabLighting":
                                // Leaving for Lighting drops the remembered button selection.
                                lastSelectedButtonModel = null;
                                if (bLightingTab)
                                {
                                    BrightnessControl.OnLoad();
                                    LightingControl.OnLoad();
                                    bLightingTab = false;
                                }
                                // Thickness is a struct, so changing marginPlugin has no effect
                                // until it is assigned back to Margin. Lighting ends up with a
                                // bottom margin of 25.
                                marginPlugin.Bottom = 25;
                                ObjPluginContent.Margin = marginPlugin;
                                break;
                            case "tabPerformance":
                                if (bPerformanceTab)
                                {
                                    PerformanceCtl.OnLoad();
                                    bPerformanceTab = false;
                                }
                                break;
                        }
                        // Off the Customize tab, the product cover margin goes to zero. On
                        // Customize, the product name is positioned from the current visibility of
                        // the two panels.
                        if (selectedItem.Name != "tabCustomize")
                        {
                            Grid bottomProductCover = UtilityFunctions.FindElementByName<Grid>(Application.Current.MainWindow, "bottomProductCover");
                            bottomProductCover.Margin = new Thickness(0, 0, 0, 0);
                        }
                        else
                        {
                            UtilityFunctions.UpdateProductNamePosition(((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible, ((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible);
                        }
                    }
                    //if press bring mouse to pick other tab item
                    else
                    {
                        // A press is still pending, so the selection is set back to
                        // SubMenuItemIndex of the history entry with IsCurrent true.
                        e.Handled = false;
                        var previousUserNavigationHistory = UserNavigationHistory.GetInstance().UserNavigation.Where(p => p.IsCurrent.Equals(true)).FirstOrDefault();
                        tbPluginSubMenu.SelectedIndex = previousUserNavigationHistory.SubMenuItemIndex;
                    }
                    // Marking the event handled stops it from bubbling to ancestor handlers.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Acts only after TabItem_MouseLeftButtonDown has set isMouseDown. If the edited model
        /// differs from oldButtonActionBaseModel (Compare false), the save prompt is shown and the
        /// handler returns without selecting the clicked tab. A "Cancel" result also clears the
        /// press flags and reselects the first tab.
        /// </summary>
        private void TabItem_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
        {
            if (isMouseDown)
            {
                if (getSetObjIBaseModel != null && !getSetObjIBaseModel.Compare(oldButtonActionBaseModel))
                {
                    String result = ShowSaveRemappedWindow();
                    if (result == "Cancel")
                    {
                        isMouseDown = false;
                        isMouseUp = true;
                        TabItem customizeTab = tbPluginSubMenu.Items[0] as TabItem;
                        customizeTab.IsSelected = true;
                    }
                    e.Handled = false;
                    return;
                }
                // The sender can be the TabItem or its header Label. Only the TabItem path clears
                // isMouseDown, restores the header opacity dimmed on press and selects the tab;
                // the Label path restores opacity alone.
                if (sender is TabItem)
                {
                    isMouseDown = false;
                    isMouseUp = true;
                    TabItem customizeTab = (TabItem)sender;
                    (customizeTab.Header as Label).Opacity = 1;
                    updateTabStyle(customizeTab, false);
                    ((TabItem)sender).IsSelected = true;
                    tbPluginSubMenu.SelectedItem = ((TabItem)sender);

                }
                else if (sender is Label)
                {
                    ((Label)sender).Opacity = 1;
                }
            }
        }

        /// <summary>
        /// Records the press and, when the pressed header is not the active tab's header (compared
        /// by Name), dims the element of that name in tbPluginSubMenu to 0.5. The sender is cast to
        /// Label, so this handler must be attached to header labels.
        /// </summary>
        private void TabItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = true;
            Label activeTab = (Label)((TabItem)tbPluginSubMenu.SelectedItem).Header;
            Label thistab = (Label)sender;
            if (thistab.Name.ToString() != activeTab.Name.ToString())
            {

                Control c = (Control)tbPluginSubMenu.FindName(thistab.Name.ToString());
                if (c != null)
                {
                    c.Opacity = 0.5;
                }
            }
        }

        /// <summary>
        /// Looks up the element by the header's content text, not its Name, and turns its
        /// foreground white when one is found.
        /// </summary>
        private void TabItem_MouseEnter(Object sender, MouseEventArgs e)
        {
            Label thistab = (Label)sender;
            Control c = (Control)tbPluginSubMenu.FindName(thistab.Content.ToString());
            if (c != null)
            {
                c.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            }
        }


        /// <summary>
        /// Non-active headers go back to #4CFFFFFF, white with alpha 0x4C (about 30%), and full
        /// opacity. This undoes both the hover highlight and the press dimming. The active tab's
        /// header is left as it is.
        /// </summary>
        private void TabItem_MouseLeave(object sender, MouseEventArgs e)
        {
            Label activeTab = (Label)((TabItem)tbPluginSubMenu.SelectedItem).Header;
            Label thistab = (Label)sender;

            if (thistab.Name.ToString() != activeTab.Name.ToString())
            {
                Control c = (Control)tbPluginSubMenu.FindName(thistab.Name.ToString());
                if (c != null)
                {
                    c.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4CFFFFFF"));
                    c.Opacity = 1;

                }
            }

        }

        //show hide button mapping
        private void btnLeftMenuShow_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the button list panel, flipping IsButtonListVisible first so
            // ShowHideButtonMapping gets the new state.
            if (!((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible)
            {
                ((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible = true;
                UtilityFunctions.ShowHideButtonMapping(pnlButtonListing, true, ((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible, ((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible, null, 227);
            }
            else
            {
                ((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible = false;
                UtilityFunctions.ShowHideButtonMapping(pnlButtonListing, false, ((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible, ((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible, null, 227);
            }
        }

        /// <summary>
        /// A Preview (tunneling) handler, so it runs before the ListBoxItem handles the press. When
        /// the edited model differs from oldButtonActionBaseModel, only the save prompt is shown
        /// and the new button is not selected.
        /// </summary>
        private void listBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (getSetObjIBaseModel != null)
            {
                if (!getSetObjIBaseModel.Compare(oldButtonActionBaseModel))
                {
                    ShowSaveRemappedWindow();
                    return;
                }
            }


            // The sender is the ListBoxItem, and its DataContext is the ButtonModel it shows.
            ButtonModel objSelectedBtn = (ButtonModel)((ListBoxItem)sender).DataContext;
            if (objSelectedBtn != null)
            {
                // Clears IsFocused on every button in every group so that only the chosen one is
                // marked.
                foreach (ButtonGroup obj in objCharlotteVM.SelectedProfile.GetSetButtonGroup)
                {
                    obj.ButtonList.ToList().ForEach(c => c.IsFocused = false);
                }
                objSelectedBtn.IsFocused = true;
                lastSelectedButtonModel = objSelectedBtn;
                // Exceptions from AssignmentBinding are swallowed so that the selection, list
                // binding and panel steps still run.
                try
                {
                    CharlotteCustomizeViewControl.AssignmentBinding();
                }
                catch (Exception)
                {

                }

                ((CharlotteVM)DataContext).GetCharlotte.SelectedProfile.IsTopViewActive = true;
                // The function list of the chosen button becomes the source of the
                // assignment-functions list.
                ButtonAssignmentFunctions.ItemsSource = objSelectedBtn.FunctionList;

                // A keyboard assignment highlights the Default function entry; any other
                // assignment highlights the function whose name equals the Assignment string.
                // Every function with that name is selected and all others are cleared.
                string compareValue = "";
                if (objSelectedBtn.Assignment == Application.Current.TryFindResource("assignmentTypeKeyboard").ToString().ToUpper())
                {
                    compareValue = Application.Current.TryFindResource("Function_DEFAULT").ToString().ToUpper();
                }
                else
                {
                    compareValue = objSelectedBtn.Assignment;
                }

                foreach (AssignmentFunctions obj in objSelectedBtn.FunctionList)
                {
                    if (obj.FunctionName == compareValue)
                    {
                        obj.IsSelected = true;
                    }
                    else
                    {
                        obj.IsSelected = false;
                    }
                }

            }

            // Opens the assignment panel if it is hidden. Unlike the list toggle, this path never
            // closes it.
            if (!((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible)
            {
                ((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible = true;
                UtilityFunctions.ShowHideButtonMapping(pnlButtonAssignments, true, ((CharlotteVM)DataContext).GetCharlotte.IsButtonListVisible, ((CharlotteVM)DataContext).GetCharlotte.IsButtonActionVisible, null, 227);
            }
            // The onthefly element is shown only for a SensitivityModel whose value exactly equals
            // the localized on-the-fly text.
            if (objSelectedBtn.ButtonAssignmentModel != null)
            {
                if (objSelectedBtn.ButtonAssignmentModel.GetType() == typeof(SensitivityModel) && objSelectedBtn.AssignmentValue == UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.ONTHEFLYSENSITIVITY))
                {
                    onthefly.Visibility = Visibility.Visible;
                }
                else
                {
                    onthefly.Visibility = System.Windows.Visibility.Collapsed;
                }
                // This check ignores case. DisplayUI gets
                // "value|IsXYSensitivityEnabled|XValue|YValue", for example "S|True|800|1600".
                if (objSelectedBtn.ButtonAssignmentModel.GetType() == typeof(SensitivityModel) && objSelectedBtn.AssignmentValue.ToUpper() == UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.DEFAULTSENSITIVITY).ToUpper())
                {
                    String value = objSelectedBtn.AssignmentValue;
                    value = value + "|" + ((SensitivityModel)objSelectedBtn.ButtonAssignmentModel).Stage.IsXYSensitivityEnabled.ToString();
                    value = value + "|" + ((SensitivityModel)objSelectedBtn.ButtonAssignmentModel).Stage.XValue.ToString();
                    value = value + "|" + ((SensitivityModel)objSelectedBtn.ButtonAssignmentModel).Stage.YValue.ToString();
                    DisplayUI(objSelectedBtn.Assignment, value);
                }
                else if (objSelectedBtn.ButtonAssignmentModel.GetType() == typeof(MacrosConfigrationModel))
                {
                    // Macro assignments pass "value|playback Id|playback Option|RepeatCount" to
                    // DisplayUI.
                    String value = objSelectedBtn.AssignmentValue;
                    value = value + "|" + ((MacrosConfigrationModel)objSelectedBtn.ButtonAssignmentModel).SelectedPlybackOption.Id;
                    value = value + "|" + ((MacrosConfigrationModel)objSelectedBtn.ButtonAssignmentModel).SelectedPlybackOption.Option;
                    value = value + "|" + ((MacrosConfigrationModel)objSelectedBtn.ButtonAssignmentModel).RepeatCount.ToString();
                    DisplayUI(objSelectedBtn.Assignment, value);
                }
                else if (objSelectedBtn.ButtonAssignmentModel.GetType() == typeof(InterdeviceModel))
                {
                    // Inter-device assignments pass "value|Product_ID|ProfileId" to DisplayUI.
                    String value = objSelectedBtn.AssignmentValue;
                    value = value + "|" + ((InterdeviceModel)(objSelectedBtn.ButtonAssignmentModel)).SelectedDevice.Product_ID;
                    value = value + "|" + ((InterdeviceModel)(objSelectedBtn.ButtonAssignmentModel)).SelectedProfile.ProfileId;
                    DisplayUI(objSelectedBtn.Assignment, value);
                }
                else
                {
                    // Any other model type passes the plain AssignmentValue.
                    DisplayUI(objSelectedBtn.Assignment, objSelectedBtn.AssignmentValue);
                }
            }
            else
            {
                // Buttons without an assignment model also pass the plain AssignmentValue.
                DisplayUI(objSelectedBtn.Assignment, objSelectedBtn.AssignmentValue);
            }
        }

        /// <summary>
        /// Sets Cancel/Save for the assignment screen now shown. Both helper links are hidden
        /// first; only the SwitchLighting and TextFunction branches show one again. The first
        /// branches use "is", so subclasses match too. Later branches compare exact types, so a
        /// subclass of those screens falls through to the final else and is disabled. Each branch
        /// casts GetSetObjIBaseModel to the model of its screen, which must therefore match.
        /// </summary>
        private void CheckInputAssignments(BtnAssignmentScreenInterface ObjInterface, string assignment)
        {
            configureLightpacs.Visibility = Visibility.Collapsed;
            launchCharacterMap.Visibility = Visibility.Collapsed;
            // These screens need no further input, so Cancel/Save is always enabled.
            if (ObjInterface is DefaultButtonAssignment || ObjInterface is HypershiftControl || ObjInterface is DisableControl)
            {
                EnableCancelSaveButton();
            }
            else if (ObjInterface is MouseFunction)
            {
                // Throughout this method, an empty assignment enables the buttons only when the
                // model's option list has entries; a non-empty assignment enables them directly.
                if (assignment == string.Empty)
                {
                    if (((MouseFunctionModel)GetSetObjIBaseModel).Functions.Count == 0)
                    {
                        DisableCancelSaveButton();
                    }
                    else
                    {
                        EnableCancelSaveButton();
                    }
                }
                else
                {
                    EnableCancelSaveButton();
                }
            }
            else if (ObjInterface is MultiMedia)
            {
                if (assignment == string.Empty)
                {
                    if (((MultimediaModel)GetSetObjIBaseModel).MultimediaFunctions.Count == 0)
                    {
                        DisableCancelSaveButton();
                    }
                    else
                    {
                        EnableCancelSaveButton();
                    }
                }
                else
                {
                    EnableCancelSaveButton();
                }
            }
            else if (ObjInterface is Windows8Charms)
            {
                if (assignment == string.Empty)
                {
                    if (((Windows8CharmsModel)GetSetObjIBaseModel).CharmsList.Count == 0)
                    {
                        DisableCancelSaveButton();
                    }
                    else
                    {
                        EnableCancelSaveButton();
                    }
                }
                else
                {
                    EnableCancelSaveButton();
                }
            }
            else if (ObjInterface is WindowsShortCuts)
            {
                if (assignment == string.Empty)
                {
                    if (((WindowsShortcutsModel)GetSetObjIBaseModel).ShortcutsList.Count == 0)
                    {
                        DisableCancelSaveButton();
                    }
                    else
                    {
                        EnableCancelSaveButton();
                    }
                }
                else
                {
                    EnableCancelSaveButton();
                }
            }
            else if (ObjInterface.GetType() == typeof(KeyboardFunction))
            {
                // A keyboard remap needs a captured key, so an empty assignment disables
                // Cancel/Save.
                if (assignment == string.Empty)
                {
                    DisableCancelSaveButton();
                }
                else
                {
                    EnableCancelSaveButton();
                }

                // Moves keyboard and logical focus into the KeyboardFunction screen and onto its
                // txtKeyCode block, reached through the content presenter's inner StackPanel, so
                // key presses go to the capture field.
                Keyboard.Focus(((KeyboardFunction)ButtonAssignmentContent.Content));
                ((KeyboardFunction)ButtonAssignmentContent.Content).SetFocus();
                ContentPresenter contentPresenter = UtilityFunctions.FindVisualChild<ContentPresenter>(ButtonAssignmentContent);
                StackPanel myText = (StackPanel)((ContentControl)contentPresenter.Content).Content;
                TextBlock myTextBlock = (TextBlock)myText.FindName("txtKeyCode");
                Keyboard.Focus(myTextBlock);
                FocusManager.SetFocusedElement(myText, myTextBlock);

                // Walks each group's inner ListBox through the item container generators and gives
                // focus to every item whose assignment is the keyboard function.
                foreach (ButtonGroup obj in ButtonAssignmentList.Items)
                {
                    ListBox myListBox = UtilityFunctions.FindVisualChild<ListBox>(ButtonAssignmentList.ItemContainerGenerator.ContainerFromItem(obj) as ListBoxItem);
                    foreach (ButtonModel item in myListBox.Items)
                    {
                        ListBoxItem myListBoxItem =
                            (myListBox.ItemContainerGenerator.ContainerFromItem(item)) as ListBoxItem;

                        if (((ButtonModel)(myListBoxItem.Content)).Assignment == UtilityFunctions.GetStringValue(AssignmentType.KEYBOARDFUNCTION))
                        {
                            myListBoxItem.Focus();
                            Keyboard.Focus(myListBoxItem);
                            FocusManager.SetFocusedElement(myListBox, myListBoxItem);
                        }
                    }
                }
            }
            else if (ObjInterface.GetType() == typeof(AssignMacro))
            {
                if (assignment == string.Empty)
                {
                    if (((MacrosConfigrationModel)GetSetObjIBaseModel).AvailableMacros.Count == 0)
                    {
                        DisableCancelSaveButton();
                    }
                    else
                    {
                        EnableCancelSaveButton();
                    }
                }
                else
                {
                    EnableCancelSaveButton();
                }
            }
            else if (ObjInterface.GetType() == typeof(SwitchProfile))
            {
                if (assignment == string.Empty)
                {
                    if (((SwitchProfileModel)GetSetObjIBaseModel).AllProfiles.Count == 0)
                    {
                        DisableCancelSaveButton();
                    }
                    else
                    {
                        EnableCancelSaveButton();
                    }
                }
                else
                {
                    EnableCancelSaveButton();
                }
            }
            else if (ObjInterface.GetType() == typeof(SwitchLighting))
            {
                // Lighting switching shows the configureLightpacs link, and its option list is
                // AllLightpacs.
                configureLightpacs.Visibility = Visibility.Visible;
                if (assignment == string.Empty)
                {
                    if (((SwitchLightingModel)GetSetObjIBaseModel).AllLightpacs.Count == 0)
                    {
                        DisableCancelSaveButton();
                    }
                    else
                    {
                        EnableCancelSaveButton();
                    }
                }
                else
                {
                    EnableCancelSaveButton();
                }
            }
            else if (ObjInterface.GetType() == typeof(InterDevice))
            {
                if (assignment == string.Empty)
                {
                    if (((InterdeviceModel)GetSetObjIBaseModel).ConnectedDevices.Count == 0)
                    {
                        DisableCancelSaveButton();
                    }
                }
                else
                {
                    EnableCancelSaveButton();
                }
            }
            else if (ObjInterface.GetType() == typeof(LaunchProgram))
            {
                if (assignment == string.Empty)
                {
                    ((LaunchProgramsModel)GetSetObjIBaseModel).PropertyChanged += MainControl_PropertyChanged;
                    DisableCancelSaveButton();
                }
                else
                {
                    ((LaunchProgramsModel)GetSetObjIBaseModel).PropertyChanged += MainControl_PropertyChanged;
                    EnableCancelSaveButton();
                }
            }
            else if (ObjInterface.GetType() == typeof(TextFunction))
            {
                launchCharacterMap.Visibility = Visibility.Visible;
                if (assignment == string.Empty)
                {
                    ((TextFunctionModel)GetSetObjIBaseModel).PropertyChanged += TextFunction_PropertyChanged;
                    DisableCancelSaveButton();
                }
                else
                {
                    ((TextFunctionModel)GetSetObjIBaseModel).PropertyChanged += TextFunction_PropertyChanged;
                    EnableCancelSaveButton();
                }
            }
            else
            {
                DisableCancelSaveButton();

            }

        }
        /// <summary>
        /// Runs on any property change of the model. Enabled only while TextValue is non-null and
        /// non-empty; whitespace-only text counts as text.
        /// </summary>
        private void TextFunction_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (((TextFunctionModel)sender).TextValue != string.Empty && ((TextFunctionModel)sender).TextValue != null)
            {
                EnableCancelSaveButton();
            }
            else
            {
                DisableCancelSaveButton();
            }
        }

        /// <summary>
        /// Enabled when program mode is selected with a path, or website mode is selected with an
        /// address. The two modes are checked independently, so either one being complete is
        /// enough.
        /// </summary>
        private void MainControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            if ((((LaunchProgramsModel)sender).ProgramPath != string.Empty && ((LaunchProgramsModel)sender).ProgramPath != null && ((LaunchProgramsModel)sender).SelectedProgram) || (((LaunchProgramsModel)sender).SelectedWebsite && ((LaunchProgramsModel)sender).SiteAddress != string.Empty && ((LaunchProgramsModel)sender).SiteAddress != null))
            {
                EnableCancelSaveButton();
            }
            else
            {
                DisableCancelSaveButton();
            }
        }

        /// <summary>
        /// Reacts only to SelectedType changes. Cancel/Save is always enabled, and the onthefly
        /// element is shown only when the new type equals the localized on-the-fly text.
        /// </summary>
        void ObjSensitivityModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedType")
            {
                EnableCancelSaveButton();
                if (((SensitivityModel)GetSetObjIBaseModel).SelectedType.Type == UtilityFunctions.GetLocalizedValue(SensitivityAssignmentType.ONTHEFLYSENSITIVITY))
                {
                    onthefly.Visibility = Visibility.Visible;
                }
                else
                {
                    onthefly.Visibility = Visibility.Collapsed;
                }
            }
        }

    }
}
