/*
 * Handles the profile-actions popup, inline renaming of a profile, and the "quick selections"
 * check boxes that select preset LED regions on the devices shown in canvasItems. When the user
 * resolves a profile with pending changes, SaveRemappedResultOnUnloaded reads the dialog's result
 * string and then restores the old profile, reverts it from the saved list, or saves it. A
 * check-box press goes to CheckEverything or CheckPreset, which push the choice into each
 * ControlInterface child of canvasItems. The selected effect's properties are then rebuilt from
 * the LED state through objEffectMapping. UpdateQuickSelections works in the other direction,
 * deriving each preset's IsSelected and the AllPresetsSelected flag from the LED controls.
 */
using Ixtelin.Welbevia.ChromaStudio.ControlInterface;
using Ixtelin.Welbevia.ChromaStudio.PluginFactory;
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.CustomProperties;
using Ixtelin.Welbevia.LigthingStudioModel;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.SaveRemappedButton;
using Ixtelin.Synpase3.BreathingEffectProperties;
using Ixtelin.Synpase3.FireEffectProperties;
using Ixtelin.Synpase3.ReactiveEffectProperties;
using Ixtelin.Synpase3.RippleEffectProperties;
using Ixtelin.Synpase3.SpectrumEffectProperties;
using Ixtelin.Synpase3.StaticEffectProperties;
using Ixtelin.Synpase3.WaveEffectProperties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Contract.Common;
using Ixtelin.Welbevia.ChromaStudio.LayoutInterface;
using Ixtelin.Welbevia.LightingEffectsModel;
using Ixtelin.Welbevia.EffectPropertiesBase;
using Ixtelin.Synpase3.AudioMeterEffectProperties;
using Ixtelin.Synpase3.StarlightEffectProperties;
using UndoMethods;
using Ixtelin.Welbevia.PresetGroups;
using Ixtelin.Welbevia.ButtonPresets;
using System.Windows.Markup;

namespace Ixtelin.Welbevia.LS.PluginView {
    /// <summary>
    /// Interaction logic for PluginView.xaml
    /// </summary>
    public partial class PluginView : UserControl {
        #region Events

        /// <summary>
        /// Branches on objWindow.result. "Cancel" makes objOldProfile the selected profile again.
        /// "DontSave" either drops the profile or swaps in a fresh copy of its saved version, then
        /// saves. "Save" saves the current model as it is. Any other string, including null,
        /// changes nothing.
        /// </summary>
        private async Task SaveRemappedResultOnUnloaded(MainWindow objWindow, LightingStudioProfile objOldProfile) {
            switch (objWindow.result) {
                case "Cancel":
                    // callFromAutomaticSelectionChange is true only while the selected profile is
                    // reassigned here, and is lowered right after.
                    callFromAutomaticSelectionChange = true;
                    ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile = objOldProfile;
                    objOldProfile.IsCommitted = true;
                    callFromAutomaticSelectionChange = false;
                    break;
                case "DontSave":
                    // The saved entry is matched by ProfileName alone. With duplicate names, only
                    // the first match is used.
                    LightingStudioProfile objOriginalProfile = ((ChromaStudioVM)this.DataContext).StudioModel.SavedLightingProfiles.Where(p => p.ProfileName == objOldProfile.ProfileName).FirstOrDefault();
                    // With no saved entry, the method returns before saving, and objOldProfile is
                    // left uncommitted.
                    if (objOriginalProfile == null)
                        return;
                    // An empty Id on the saved entry means nothing is restored: the working
                    // profile and its saved entry are both removed from their lists.
                    if (objOriginalProfile.Id == Guid.Empty)
                    {
                        ((ChromaStudioVM)this.DataContext).StudioModel.LightingProfiles.Remove(objOldProfile);
                        ((ChromaStudioVM)this.DataContext).StudioModel.SavedLightingProfiles.Remove(objOriginalProfile);
                    }
                    else
                    {
                        // The profile that ends up in the working list is a copy made by
                        // GetProfileCopy, not the instance held in SavedLightingProfiles.
                        var afterClonedProfile = ((ChromaStudioVM)this.DataContext).GetProfileCopy(objOriginalProfile);
                        // The copy is marked committed before it goes into the working list, so it
                        // enters the list with no pending changes.
                        afterClonedProfile.IsCommitted = true;

                        // Undo/redo history is cleared because the state it was recorded against
                        // is about to be replaced by the saved copy.
                        ClearUndoRedoStacks();
                        // Precondition: a working profile with the same name exists. Otherwise
                        // IndexOf yields -1 and the indexed assignment below throws.
                        int profileIndex = ((ChromaStudioVM)this.DataContext).StudioModel.LightingProfiles.IndexOf(((ChromaStudioVM)this.DataContext).StudioModel.LightingProfiles.Where(p => p.ProfileName == objOldProfile.ProfileName).FirstOrDefault());
                        ((ChromaStudioVM)this.DataContext).StudioModel.LightingProfiles[profileIndex] = afterClonedProfile;
                    }
                    // The save runs after both the removal path and the replacement path, passing
                    // true, whereas the "Save" case passes false.
                    await ((ChromaStudioVM)this.DataContext).SaveLightingModel(true);
                    // objOldProfile is also marked committed, even when the list now holds the
                    // copy in its place.
                    objOldProfile.IsCommitted = true;

                    break;
                case "Save":
                    callFromAutomaticSelectionChange = true;
                    // The flag stays raised across the awaited save and is cleared only after the
                    // undo stacks are emptied.
                    await ((ChromaStudioVM)this.DataContext).SaveLightingModel(false);
                    objOldProfile.IsCommitted = true;
                    ClearUndoRedoStacks();
                    callFromAutomaticSelectionChange = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the delete confirmation panel in place of the delete item. btnActions_Checked and
        /// btnDeleteProfile_Click put both back.
        /// </summary>
        private void rzAvatarPopItem_DeleteProfile_Click(object sender, RoutedEventArgs e)
        {
            stcDeleteConfirmation.Visibility = Visibility.Visible;
            rzAvatarPopItem_DeleteProfile.Visibility = Visibility.Hidden;
        }
        
        /// <summary>
        /// Swaps the profile combo box for a text box prefilled with the current name. Focus and
        /// SelectAll make typing replace the whole name.
        /// </summary>
        private void rzAvatarPopItem_EditProfile_Click(object sender, RoutedEventArgs e) {
            rzProfileActionsPop.IsOpen = false;
            cmbLightPac.Visibility = Visibility.Hidden;
            txtEditProfile.Visibility = Visibility.Visible;
            txtEditProfile.Text = ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.ProfileName;
            txtEditProfile.Focus();
            txtEditProfile.SelectAll();
        }

        /// <summary>
        /// Escape and Return both restore the combo box and return focus to it. Only Return marks
        /// the key handled, and only Escape sets IsEscapeKey.
        /// </summary>
        private void txtEditProfile_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) {
                ((dynamic)DataContext).IsEscapeKey = true;
                cmbLightPac.Visibility = Visibility.Visible;
                txtEditProfile.Visibility = Visibility.Hidden;
                cmbLightPac.Focus();
            }

            if (e.Key == Key.Return) {
                cmbLightPac.Visibility = Visibility.Visible;
                txtEditProfile.Visibility = Visibility.Hidden;
                cmbLightPac.Focus();

                e.Handled = true;
            }
        }

        /// <summary>
        /// Escape and Return set the text box to Hidden, not Collapsed, so the focus move they
        /// cause runs this block again. That second run is harmless because it reapplies the same
        /// visibility and focus.
        /// </summary>
        private void txtEditProfile_LostFocus(object sender, RoutedEventArgs e) {
            if (txtEditProfile.Visibility != Visibility.Collapsed) {
                cmbLightPac.Visibility = Visibility.Visible;
                txtEditProfile.Visibility = Visibility.Hidden;
                cmbLightPac.Focus();
            }
        }

        /// <summary>
        /// Each time the actions toggle is checked, the delete confirmation is reset, so the popup
        /// always opens on the plain delete item.
        /// </summary>
        private void btnActions_Checked(object sender, RoutedEventArgs e)
        {
            stcDeleteConfirmation.Visibility = Visibility.Hidden;
            rzAvatarPopItem_DeleteProfile.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Only UI state changes in this handler: the confirmation is reset and the popup is
        /// closed.
        /// </summary>
        private void btnDeleteProfile_Click(object sender, RoutedEventArgs e)
        {
            stcDeleteConfirmation.Visibility = Visibility.Hidden;
            rzAvatarPopItem_DeleteProfile.Visibility = Visibility.Visible;
            rzProfileActionsPop.IsOpen = false;
        }

        /// <summary>
        /// The duplicate item only closes the popup in this handler.
        /// </summary>
        private void rzAvatarPopItem_Duplicate_Click(object sender, RoutedEventArgs e) {
            rzProfileActionsPop.IsOpen = false;
        }

        /// <summary>
        /// Method for adding new Profile
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rzAvatarPopItem_AddProfile_Click(object sender, RoutedEventArgs e) {
            // The canvas devices are reset before UpdateQuickSelections runs, so the preset check
            // boxes are derived from the reset LED state.
            rzProfileActionsPop.IsOpen = false;
            ResetCnavasDevices(true);
            UpdateQuickSelections();
        }

        /// <summary>
        /// Clears IsSelected on every effect of every working profile and on each effect's direct
        /// Groupeffects. Group effects nested deeper are not visited.
        /// </summary>
        private void UnSelectAllEffects() {
            foreach (LightingStudioProfile profile in ((ChromaStudioVM)this.DataContext).StudioModel.LightingProfiles) {
                foreach (LightingEffects effect in profile.LightingEffectsList) {
                    effect.IsSelected = false;
                    foreach (LightingEffects ongroup in effect.Groupeffects) {
                        ongroup.IsSelected = false;
                    }
                }
            }

        }

        /// <summary>
        /// Runs in the preview phase, before the check box toggles, so IsChecked still holds its
        /// old value here. With no selected effect, or a main-group effect, the press is marked
        /// handled, which stops the toggle and skips all updates.
        /// </summary>
        private void QuickSelections_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CheckBox objCheckBox = (CheckBox)sender;

            if (((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect == null ||
                ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.IsMainGroup)
            {
                e.Handled = true;
                return;
            }

            // The "select everything" box is recognised by its element name, not by its data.
            if (objCheckBox.Name == "chkEverything")
            {
                CheckEverything(objCheckBox);
            }
            else
            {
                // The preset is pushed to the LEDs first. Then the aggregate AllPresetsSelected
                // flag is recomputed from the preset list.
                CheckPreset(objCheckBox);
                VerifyCheckEverthing(objCheckBox);
            }

            
            ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = objEffectMapping.LoadEffectsFromLED(canvasItems, DataContext);
            // Properties has just been rebuilt from the LED state. Removing the handler before
            // adding it keeps it attached once, even when the same object comes back.
            if (((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties != null)
            {
                ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged -= SelectedEffect_PropertyChanged;
                ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged += SelectedEffect_PropertyChanged;

            }
            // Spectrum properties match only by exact runtime type. For them, the effect is also
            // pushed to the selected plugin.
            if (((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties != null &&
                ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.GetType() == typeof(SpectrumEffectProperties))
            {
                objEffectMapping.UpdateEffectOnSelectedPlugin(canvasItems, DataContext);
                return;
            }
        }

        /// <summary>
        /// Assign the respective effect properties in the given device
        /// </summary>
        /// <param name="propertyName">Selected Proeprty name</param>
        /// <param name="assignValues">Flag to check whether just selecting the property or unselecting the property</param>
        private void AssignEffectProperties(Ixtelin.Welbevia.EffectPropertiesBase.EffectPropertiesBase properties, string propertyName, bool assignValues, List<DeviceInfo> listOfDevices)
        {
            // Copies one named property from properties onto the selected effect's properties,
            // matched by exact runtime type, so subclasses fall through. It then recolours the
            // given devices. Any exception, including one from a device with no matching canvas
            // control, is swallowed and ends the loop for the remaining devices.
            try
            {
                // An undo entry that replays this method with assignValues true is pushed on every
                // call. That includes calls made by the replay itself, and it uses the same
                // properties and device list instances.
                UndoRedoManager.Instance().Push(
                    new UndoRedoOperation<PluginView>((a) =>
                        AssignEffectProperties(properties, propertyName, true, listOfDevices)), this, "");

                // With assignValues false, only the undo entry is pushed; no property or LED
                // changes.
                if (assignValues)
                {
                    // For static effects, SelectedColor is copied whatever propertyName holds.
                    if (properties.GetType() == typeof(StaticEffectProperties))
                    {
                        ((StaticEffectProperties)((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).SelectedColor =
                            ((StaticEffectProperties)properties).SelectedColor;
                    }
                    else if (properties.GetType() == typeof(BreathingEffectProperties))
                    {
                        // Breathing effects honour Color1, Color2, PlayBackStart and PlayBackEnd.
                        // Any other name copies nothing but still recolours the LEDs below.
                        if (propertyName == "Color1")
                        {
                            ((BreathingEffectProperties)((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).Color1 =
                                        ((BreathingEffectProperties)properties).Color1;
                        }
                        else if (propertyName == "Color2")
                        {
                            ((BreathingEffectProperties)((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).Color2 =
                                        ((BreathingEffectProperties)properties).Color2;
                        }
                        else if (propertyName == "PlayBackStart")
                        {
                            ((BreathingEffectProperties)((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).PlayBackStart =
                                        ((BreathingEffectProperties)properties).PlayBackStart;
                        }
                        else if (propertyName == "PlayBackEnd")
                        {
                            ((BreathingEffectProperties)((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).PlayBackEnd =
                                 ((BreathingEffectProperties)properties).PlayBackEnd;
                        }
                        
                    }
                    else if (properties.GetType() == typeof(ReactiveEffectProperties))
                    {
                        // For reactive effects, the name "Color" maps to the Color1 property.
                        if (propertyName == "Color")
                        {
                            ((ReactiveEffectProperties)((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).Color1 =
                                        ((ReactiveEffectProperties)properties).Color1;
                        }
                    }
                    else if (properties.GetType() == typeof(RippleEffectProperties))
                    {
                        // Ripple effects honour Speed, PlayBackStart and PlayBackEnd.
                        if (propertyName == "Speed")
                        {
                            ((RippleEffectProperties)((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).Speed =
                                        ((RippleEffectProperties)properties).Speed;
                        }
                        else if (propertyName == "PlayBackStart")
                        {
                            ((RippleEffectProperties)((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).PlayBackStart =
                                        ((RippleEffectProperties)properties).PlayBackStart;
                        }
                        else if (propertyName == "PlayBackEnd")
                        {
                            ((RippleEffectProperties)((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).PlayBackEnd =
                                 ((RippleEffectProperties)properties).PlayBackEnd;
                        }
                    }
                    else if (properties.GetType() == typeof(WaveEffectProperties))
                    {
                        // Wave effects honour the same three names as ripple.
                        if (propertyName == "Speed")
                        {
                            ((WaveEffectProperties)((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).Speed = ((WaveEffectProperties)properties).Speed;
                        }
                        else if (propertyName == "PlayBackStart")
                        {
                            ((WaveEffectProperties)((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).PlayBackStart =
                                    ((WaveEffectProperties)properties).PlayBackStart;
                        }
                        else if (propertyName == "PlayBackEnd")
                        {
                            ((WaveEffectProperties)((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).PlayBackEnd =
                                 ((WaveEffectProperties)properties).PlayBackEnd;
                        }
                    }
                    else if (properties.GetType() == typeof(FireEffectProperties))
                    {
                        // Fire effects honour TopColor and BottomColor. Other effect types reach
                        // the recolouring with nothing copied.
                        if (propertyName == "TopColor")
                        {
                            ((FireEffectProperties)((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).TopColor =
                                ((FireEffectProperties)properties).TopColor;
                        }
                        else if (propertyName == "BottomColor")
                        {
                            ((FireEffectProperties)((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties).BottomColor =
                                            ((FireEffectProperties)properties).BottomColor;
                        }
                    }

                    // The brush is computed once, after the copy, and shared by every device in
                    // the loop.
                    SolidColorBrush cloneColor = objEffectMapping.getColorForLED(((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties);
                    // Each device is matched to its canvas control by both ProductId and
                    // EditionID. A device with no such control yields null, so the call throws
                    // into the catch above.
                    foreach (DeviceInfo objDevice in listOfDevices)
                    {
                        (canvasItems.Children.OfType<UserControl>().Where(p => Convert.ToInt16(p.GetValue(LED.ProductId)) == objDevice.Product_ID &&
                        Convert.ToInt16(p.GetValue(LED.EditionID)) == objDevice.Edition_ID).FirstOrDefault() as ControlInterface).UpdateEffectOnLightZone_UndoRedo(objDevice, cloneColor, ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties);
                    }
                }
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Reads AllPresetsSelected before the click toggles, writes the same value back, and
        /// mirrors it onto the box. Every enabled preset is then set to the opposite. For example,
        /// a flag of true clears all enabled presets, and false selects them all.
        /// </summary>
        private void CheckEverything(CheckBox objChkEverything)
        {
            bool isAllSelected = ((ChromaStudioVM)this.DataContext).StudioModel.AllPresetsSelected;
            if (isAllSelected)
            {
                ((ChromaStudioVM)this.DataContext).StudioModel.AllPresetsSelected = true;
                objChkEverything.IsChecked = true;
            }
            else
            {
                ((ChromaStudioVM)this.DataContext).StudioModel.AllPresetsSelected = false;
                objChkEverything.IsChecked = false;
            }

            foreach (UserControl objLED in canvasItems.Children)
            {
                (objLED as ControlInterface).CheckEverything(isAllSelected);
                
                // Mouse and Nostromo controls host a nested control in cnvMousePlacement, and that
                // first child gets the same call.
                if (Convert.ToInt16(objLED.GetValue(LED.ProductType)) == (int)ProductType.MOUSE || Convert.ToInt16(objLED.GetValue(LED.ProductType)) == (int)ProductType.NOSTROMO)
                {
                    Canvas objCanvas = (Canvas)objLED.FindName("cnvMousePlacement");
                    if (objCanvas.Children.Count > 0)
                        (objCanvas.Children[0] as ControlInterface).CheckEverything(isAllSelected);
                }
            }

            foreach (PresetGroup objGroup in ((ChromaStudioVM)this.DataContext).StudioModel.PresetsGroup)
            {
                foreach (Presets objPreset in objGroup.PresetsList)
                {
                    // Presets whose check box is disabled keep their current IsSelected.
                    if (objPreset.IsCheckBoxEnabled)
                    {
                        if (isAllSelected)
                        {
                            objPreset.IsSelected = false;
                        }
                        else
                        {
                            objPreset.IsSelected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// isSelected is the inverse of IsChecked because the preview event fires before the
        /// toggle. The preset comes from the box's DataContext and its group from the nearest
        /// enclosing StackPanel. Only canvas controls, or nested mouse controls, whose ProductId
        /// equals the group device's Product_ID receive it.
        /// </summary>
        private void CheckPreset(CheckBox objCheckPreset)
        {
            bool isSelected = !objCheckPreset.IsChecked.Value;
            var objParent = Common.UtilityFunctions.FindParent<StackPanel>(objCheckPreset);
            Presets objSelectedPreset = (Presets)objCheckPreset.DataContext;
            PresetGroup objSelectedPreset1 = (PresetGroup)objParent.DataContext;
            foreach (UserControl objLED in canvasItems.Children)
            {
                if (System.Convert.ToUInt16(objLED.GetValue(LED.ProductId)) == objSelectedPreset1.PresetDevice.Product_ID)
                {
                    (objLED as ControlInterface).CheckPreset(objSelectedPreset, objSelectedPreset1, objCheckPreset.Content.ToString(), isSelected);
                }

                if (Convert.ToInt16(objLED.GetValue(LED.ProductType)) == (int)ProductType.MOUSE || Convert.ToInt16(objLED.GetValue(LED.ProductType)) == (int)ProductType.NOSTROMO)
                {
                    Canvas objCanvas = (Canvas)objLED.FindName("cnvMousePlacement");
                    if (objCanvas.Children.Count > 0 && Convert.ToUInt16(objCanvas.Children[0].GetValue(LED.ProductId)) == objSelectedPreset1.PresetDevice.Product_ID)
                        (objCanvas.Children[0] as ControlInterface).CheckPreset(objSelectedPreset, objSelectedPreset1, objCheckPreset.Content.ToString(), isSelected);
                }
            }
        }

        /// <summary>
        /// Sets AllPresetsSelected to true only when every preset in every group is selected,
        /// disabled ones included. With no groups at all, the result is true.
        /// </summary>
        private void VerifyCheckEverthing(CheckBox chkPreset)
        {
            
            var isAllSelected = true;
            foreach(PresetGroup objGroup in ((ChromaStudioVM)this.DataContext).StudioModel.PresetsGroup)
            {
                foreach (Presets objPreset in objGroup.PresetsList)
                {
                    if (!objPreset.IsSelected)
                        isAllSelected = false;
                }
            }
            if (isAllSelected)
            {
                ((ChromaStudioVM)this.DataContext).StudioModel.AllPresetsSelected = true;
                return;
            }
            else
            {
                ((ChromaStudioVM)this.DataContext).StudioModel.AllPresetsSelected = false;
            }
            
        }

        /// <summary>
        /// Runs in two passes. First, each preset's IsSelected is derived from the LED controls.
        /// Then AllPresetsSelected is set only if every preset ends up selected. With no preset
        /// groups the flag is false, unlike VerifyCheckEverthing, which yields true in that case.
        /// </summary>
        private void UpdateQuickSelections()
        {
            bool isAllSelected = true;
            if (((ChromaStudioVM)this.DataContext).StudioModel.PresetsGroup.Count > 0)
            {
                foreach (PresetGroup objGroup in ((ChromaStudioVM)this.DataContext).StudioModel.PresetsGroup)
                {
                    foreach (Presets objPreset in objGroup.PresetsList)
                    {
                        objPreset.IsSelected = CheckAllLEDSelected(objGroup.PresetDevice, objPreset);
                    }
                    // For region-based devices whose first preset is the upper-cased localised
                    // Scroll label, that preset mirrors the strip presets. For example, strips 1
                    // and 2 both selected gives true, and either one unselected gives false.
                    if (DeviceHelper.GetDeviceInstance(objGroup.PresetDevice).IsRegionBased && objGroup.PresetsList.First().Name == UtilityFunctions.GetLocalizedValue(MouseRegionsTypes.Scroll).ToUpper())
                    {
                        // All over an empty sequence is true, so a group with no strip presets
                        // marks Scroll selected.
                        objGroup.PresetsList.First().IsSelected = objGroup.PresetsList.Where(x => x.StripNumber != 0).All(x => x.IsSelected);
                    }
                }

                foreach (PresetGroup objGroup in ((ChromaStudioVM)this.DataContext).StudioModel.PresetsGroup)
                {
                    foreach (Presets objPreset in objGroup.PresetsList)
                    {
                        if (objPreset.IsSelected == false)
                        {
                            isAllSelected = false;
                            // break leaves only the inner loop. The outer loop keeps going, but
                            // the result is already false.
                            break;
                        }
                    }
                }
            }
            else
            {
                isAllSelected = false;
            }
            ((ChromaStudioVM)this.DataContext).StudioModel.AllPresetsSelected = isAllSelected;
        }

        /// <summary>
        /// Returns the answer of the first canvas control that qualifies, or false when none does.
        /// For mouse devices, the first control holding exactly one child in cnvMousePlacement
        /// decides, whatever its own ProductId is.
        /// </summary>
        private bool CheckAllLEDSelected(DeviceInfo objDevice,Presets objPreset)
        {
            bool isAllSelected = false;
            foreach(UserControl objLED in canvasItems.Children)
            {
                // This check compares against DeviceType, while the rest of the code compares
                // against ProductType.
                if(objDevice.Type==(uint)DeviceType.Mouse)
                {
                    Canvas objCanvas = (Canvas)objLED.FindName("cnvMousePlacement");
                    if(objCanvas!=null && objCanvas.Children.Count==1)
                    {
                        return (objCanvas.Children[0] as ControlInterface).checkAllSelected(objDevice.Product_ID, objPreset);

                    }
                }
                if (Convert.ToUInt16(objLED.GetValue(LED.ProductId)) == objDevice.Product_ID)
                {
                    if(!DeviceHelper.GetDeviceInstance(objDevice).IsRegionBased)
                    {
                        return (objLED as ControlInterface).checkAllSelected(objDevice.Product_ID, objPreset);
                    }
                    else
                    {
                        int stripNumber=Convert.ToInt16(objLED.GetValue(LED.StripNumber));
                        // On region-based devices, a control qualifies by strip number or when the
                        // preset is named Scroll. This compares with the localised label as is,
                        // not upper-cased as UpdateQuickSelections does.
                        if(objPreset.StripNumber==stripNumber || objPreset.Name==UtilityFunctions.GetLocalizedValue(MouseRegionsTypes.Scroll))
                        {
                            return (objLED as ControlInterface).checkAllSelected(objDevice.Product_ID, objPreset);
                        }
                    }
                }
            }
            return isAllSelected;
        }

        /// <summary>
        /// A single-preset group returns that preset's IsSelected. Mouse and Nostromo groups need
        /// every preset selected. Other groups ignore presets named Scroll, so a group of [A
        /// selected, Scroll unselected] returns true.
        /// </summary>
        private bool CheckIfAllSelected(PresetGroup objGroup)
        {
            bool isAllSelected = true;
            if(objGroup.PresetsList.Count==1)
            {
                return objGroup.PresetsList.First().IsSelected;
            }
            foreach (Presets preset in objGroup.PresetsList)
            {
                if (objGroup.PresetDevice.Type == (uint)ProductType.MOUSE || objGroup.PresetDevice.Type == (uint)ProductType.NOSTROMO)
                {
                    if (!preset.IsSelected)
                        return false;
                }
                else
                {
                    if (!preset.IsSelected && preset.Name!= UtilityFunctions.GetLocalizedValue(MouseRegionsTypes.Scroll))
                        return false;
                }
            }

            return isAllSelected;
        }

        #endregion
    }

}
