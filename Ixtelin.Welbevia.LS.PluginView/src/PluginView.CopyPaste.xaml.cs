/*
 * Handles copying and pasting lighting effects between selected LEDs, the LED context menu, and
 * scrolling, zooming and panning of the plugin canvas inside the scvPluginItems scroll viewer.
 * CopySingleEffect stores one effect in objCopiedEffect for PasteSingleEffect. CopyMultipleEffects
 * fills listCopiedEffects, one slot per entry of the profile's LightingEffectsList, for
 * PasteMultipleEffects, so each copy must run before its paste. SetEffectDevicesOnInitialLoad
 * builds each effect's objDevices from its RegionsList, and the multi-effect copy and paste then
 * read and edit those device lists. Every view-model access casts DataContext to ChromaStudioVM.
 */
namespace Ixtelin.Welbevia.LS.PluginView
{
    #region references
    using Contract.Common;
    using Contract.LightingEffectsLib;
    using Ixtelin.Welbevia.ChromaStudio.ChromaUtilities;
    using Ixtelin.Welbevia.ChromaStudio.ControlInterface;
    using Ixtelin.Welbevia.ChromaStudio.PluginFactory;
    using Ixtelin.Welbevia.Common;
    using Ixtelin.Welbevia.EffectPropertiesBase;
    using Ixtelin.Welbevia.LightingEffectsModel;
    using Ixtelin.Welbevia.Logging;
    using Ixtelin.Welbevia.PreviewEffectUtilities;
    using Ixtelin.Synpase3.ReactiveEffectProperties;
    using Ixtelin.Synpase3.BreathingEffectProperties;
    using Ixtelin.Synpase3.FireEffectProperties;
    using Ixtelin.Synpase3.RippleEffectProperties;
    using Ixtelin.Synpase3.SpectrumEffectProperties;
    using Ixtelin.Synpase3.StarlightEffectProperties;
    using Ixtelin.Synpase3.StaticEffectProperties;
    using Ixtelin.Synpase3.WaveEffectProperties;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Ixtelin.Welbevia.ChromaStudioViewModel;
    using System.Xml.Serialization;
    using LightingEffects = Ixtelin.Welbevia.LightingEffectsModel.LightingEffects;

    #endregion references

    public partial class PluginView : UserControl
    {
        /// <summary>
        /// Scrolls the item viewer sideways by delta pixels and clamps the result to the range 0 to
        /// ScrollableWidth. For example, with offset 300, ScrollableWidth 350 and delta 120, the
        /// target 420 is clamped to 350. With offset 50 and delta -120, the target -70 is clamped
        /// to 0.
        /// </summary>
        public void ScrollHorizontal(double delta = 120)
        {
            double value = 0;
            // A delta of zero takes the else branch, and the target stays equal to the current
            // offset.
            if (delta > 0)
            {
                value = this.scvPluginItems.HorizontalOffset + delta;
                if (value > this.scvPluginItems.ScrollableWidth)
                {
                    value = this.scvPluginItems.ScrollableWidth;
                }
            }
            else
            {
                value = this.scvPluginItems.HorizontalOffset + delta;
                if (value < 0)
                {
                    value = 0;
                }

            }
            // The viewer jumps to the left end and runs a layout pass, then scrolls to the
            // computed absolute offset and runs layout again, so the new offset is in place when
            // the method returns.
            this.scvPluginItems.ScrollToLeftEnd();
            this.scvPluginItems.UpdateLayout();
            this.scvPluginItems.ScrollToHorizontalOffset(value);
            this.scvPluginItems.UpdateLayout();
        }

        /// <summary>
        /// Returns the next zoom percentage from the cmbZoomer combo box, or -1 when the box is not
        /// found or no item lies past the current value. When the "Fitall" entry is selected, it
        /// returns 100 whatever the direction.
        /// </summary>
        public int GetNewZoomLevel(bool isPositive)
        {
            int zoomValue = -1, currentZoomValue = 0;

            ComboBox cmbZoomComboBox = Ixtelin.Welbevia.Common.UtilityFunctions.FindElementByName<ComboBox>(this, "cmbZoomer");

            if (cmbZoomComboBox != null)
            {
                if (cmbZoomComboBox.SelectionBoxItem.ToString() != TryFindResource("Fitall").ToString())
                {
                    // Strips the percent sign from the selected value, so "150%" becomes 150. The
                    // conversion to Int16 throws if the text is not a number in that range.
                    currentZoomValue = Convert.ToInt16(cmbZoomComboBox.SelectedValue.ToString().Replace("%", ""));

                    if (isPositive)
                    {

                        // The forward loop overwrites zoomValue for every item above the current
                        // value, so the last such item in list order wins. With items 25%, 50%,
                        // 100%, 200% and current 50, the value becomes 100 and then 200, and 200
                        // is returned.
                        for (int i = 0; i < cmbZoomComboBox.Items.Count; i++)
                        {
                            ComboBoxItem objInt = (ComboBoxItem)cmbZoomComboBox.Items[i];
                            if (objInt.Content.ToString() != TryFindResource("Fitall").ToString())
                            {
                                // The Separator test comes before the parse, and && stops
                                // evaluation early, so separator items are never converted to a
                                // number.
                                if (objInt.Content.GetType() != typeof(Separator) && Convert.ToInt16(objInt.Content.ToString().Replace("%", "")) > currentZoomValue)
                                {
                                    zoomValue = Convert.ToInt16(objInt.Content.ToString().Replace("%", ""));
                                }
                            }
                        }

                    }
                    else
                    {
                        // The backward loop overwrites zoomValue for every item below the current
                        // value, so the earliest such item in list order wins.
                        for (int i = cmbZoomComboBox.Items.Count - 1; i >= 0; i--)
                        {
                            ComboBoxItem objInt = (ComboBoxItem)cmbZoomComboBox.Items[i];
                            if (objInt.Content.ToString() != TryFindResource("Fitall").ToString())
                            {
                                if (objInt.Content.GetType() != typeof(Separator) && Convert.ToInt16(objInt.Content.ToString().Replace("%", "")) < currentZoomValue)
                                {
                                    zoomValue = Convert.ToInt16(objInt.Content.ToString().Replace("%", ""));
                                }
                            }
                        }
                    }
                }
                else
                {
                    zoomValue = 100;
                }
            }

            return zoomValue;
        }

        /// <summary>
        /// Returns false at the first LED, on any device, whose assigned effect does not pass
        /// objEffect.Compare. An empty device list, or devices with no LEDs, returns true.
        /// </summary>
        private bool IsSameEffectInAllLEDs(List<DeviceInfo> objDeviceList, EffectPropertiesBase objEffect)
        {
            bool isSame = true;
            foreach (var device in objDeviceList)
            {
                foreach (var led in device.LEDs)
                {
                    if (!objEffect.Compare(led.AssignedEffect))
                    {
                        isSame = false;
                        // This break leaves only the LED loop. The isSame check below then leaves
                        // the device loop too.
                        break;
                    }

                }

                if (!isSame)
                {
                    break;
                }


            }

            return isSame;
        }

        /// <summary>
        /// Copies the effect of the current LED selection into objCopiedEffect, but only when every
        /// selected LED carries an effect equal to it. When nothing is selected or no canvas
        /// control reports an effect, the earlier copy is kept unchanged.
        /// </summary>
        public void CopySingleEffect()
        {
            List<DeviceInfo> objSelectedDevices = GetAllSelectedLeds();

            if (objSelectedDevices.Count > 0)
            {
                EffectPropertiesBase objEffect = null;
                // Each canvas child is cast to ControlInterface, and the first non-null
                // selected-LED effect is used. A child that does not implement the interface makes
                // the cast throw.
                foreach (UserControl ch in canvasItems.Children)
                {
                    objEffect = ((ControlInterface)ch).getSelectedLEDEffect();
                    if (objEffect != null)
                    {
                        break;
                    }
                }

                if (objEffect != null)
                {
                    if (IsSameEffectInAllLEDs(objSelectedDevices, objEffect))
                    {
                        // Stores the reference returned by the canvas control, not a copy.
                        // PasteSingleEffect later assigns this same object as the target effect's
                        // properties.
                        objCopiedEffect = objEffect;
                    }
                    else
                    {
                        // A one-shot timer opens the copy-error popup after 300 ms. The tick
                        // handler stops the timer, so it fires only once.
                        DispatcherTimer _popupTimer = new DispatcherTimer(DispatcherPriority.Normal);
                        _popupTimer.Interval = TimeSpan.FromMilliseconds(300);
                        _popupTimer.Tick += (object obj, EventArgs evtArgs) =>
                        {
                            this.popupCopyError.IsOpen = true;
                            _popupTimer.Stop();
                        };
                        _popupTimer.Start();
                    }
                }
            }
        }

        public void PasteSingleEffect()
        {
            // Pastes only when something has been copied and its runtime type exactly matches the
            // selected effect's properties type. Otherwise nothing changes.
            if (objCopiedEffect != null && objCopiedEffect.GetType() == ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.GetType())
            {
                ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = objCopiedEffect;

                // Removing the handler before adding it again means the pasted properties object
                // never carries more than one SelectedEffect_PropertyChanged subscription, even if
                // the same object is pasted repeatedly.
                if (((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties != null)
                {
                    ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged -= SelectedEffect_PropertyChanged;
                    ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged += SelectedEffect_PropertyChanged;
                }

                // Passes copies of the selected effect's devices, made by DeepCopy, and of its
                // regions, made by XMLDeepCopy, to the undo/redo recorder. This happens before the
                // canvas is updated.
                AssignDeviceRegionsForUndoRedo(
                        UtilityFunctions.DeepCopy(((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.objDevices),
                        UtilityFunctions.XMLDeepCopy(((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList), false);
                 
                // Pushes the new properties to the canvas controls. The profile is then flagged as
                // having uncommitted changes.
                objEffectMapping.UpdateEffectOnSelectedPlugin(canvasItems, this.DataContext);
                ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.IsCommitted = false;
            }
        }

        /// <summary>
        /// The undo entry is added first, so it captures the effect before ClearEffects removes it.
        /// The quick selections, the uncommitted flag and the preview are then refreshed in that
        /// order.
        /// </summary>
        private void RemoveEffect()
        {
            AddUndoRedoEntryForDeleteEffect();
            objEffectMapping.ClearEffects(canvasItems, this.DataContext);
            UpdateQuickSelections();
            ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.IsCommitted = false;
            PreviewDelegate.SetPreview();
        }

        /// <summary>
        /// Opens the LED context menu. Paste is enabled only when a copied effect exists and its
        /// type matches the selected effect's properties type, the same test PasteSingleEffect
        /// applies.
        /// </summary>
        private void ShowLEDContextMenu(Point objPoint)
        {
            this.popup_LED_ContextMenu.IsOpen = true;

            if (objCopiedEffect == null)
            {
                this.txtLED_ContextMenu_Paste.IsEnabled = false;
            }
            else if (objCopiedEffect != null && objCopiedEffect.GetType() != ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.GetType())
            {
                this.txtLED_ContextMenu_Paste.IsEnabled = false;
            }
            else
            {
                this.txtLED_ContextMenu_Paste.IsEnabled = true;
            }

            bool showRefresh = false;

            // The Refresh entry is shown when any connected device has Type 7u, and hidden
            // otherwise.
            foreach (var device in ((ChromaStudioVM)this.DataContext).ChromaConnectedDevices)
            {
                if (device.Type == 7u)
                {
                    showRefresh = true;
                    break;
                }
            }

            if (showRefresh)
            {
                this.stkRefreshMenu.Visibility = Visibility.Visible;
            }
            else
            {
                this.stkRefreshMenu.Visibility = Visibility.Collapsed;
            }
        }

        private void btnLED_ContextMenu_Refresh_Click(object sender, RoutedEventArgs e)
        {
            // The menu is closed before the device refresh. Any exception from either step is
            // caught and discarded, so it never leaves the click handler.
            try
            {
                popup_LED_ContextMenu.IsOpen = false;
                RefreshChromaDevices();
            }
            catch (Exception)
            {
            }

        }

        private void btnLED_ContextMenu_Delete_Click(object sender, RoutedEventArgs e)
        {
            popup_LED_ContextMenu.IsOpen = false;
            RemoveEffect();
        }

        private void btnLED_ContextMenu_Copy_Click(object sender, RoutedEventArgs e)
        {
            popup_LED_ContextMenu.IsOpen = false;
            CopySingleEffect();
        }

        private void btnLED_ContextMenu_Paste_Click(object sender, RoutedEventArgs e)
        {
            // With nothing copied, the click does nothing and the menu stays open.
            if (objCopiedEffect != null)
            {
                popup_LED_ContextMenu.IsOpen = false;
                PasteSingleEffect();
            }
        }

        private void btnLED_ContextMenu_Move_Click(object sender, RoutedEventArgs e)
        {
            popup_LED_ContextMenu.IsOpen = false;
            SelectMoveTool();
        }

        /// <summary>
        /// Clicking the copy-error border closes the popup after the same 300 ms one-shot delay
        /// used to open it.
        /// </summary>
        private void brdCopyError_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DispatcherTimer _popupTimer = new DispatcherTimer(DispatcherPriority.Normal);
            _popupTimer.Interval = TimeSpan.FromMilliseconds(300);
            _popupTimer.Tick += (object obj, EventArgs evtArgs) =>
            {
                this.popupCopyError.IsOpen = false;
                _popupTimer.Stop();
            };
            _popupTimer.Start();
        }

        /// <summary>
        /// Replaces the selected effect's properties with the defaults ChromaUtilities returns for
        /// its EffectType, then increments StudioModel.ResetCount.
        /// </summary>
        private void btnLED_ContextMenu_Reset_Click(object sender, RoutedEventArgs e)
        {
            popup_LED_ContextMenu.IsOpen = false;
            ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = ChromaUtilities.GetDefaultProperties(((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.EffectType);
            ((ChromaStudioVM)this.DataContext).StudioModel.ResetCount += 1;
        }

        /// <summary>
        /// Walks every effect in the profile and appends one entry per effect to listCopiedEffects,
        /// so slot i always belongs to LightingEffectsList[i]. The entry is the single distinct
        /// effect that the selected LEDs hold for that effect, or null when they hold none. If any
        /// effect has more than one distinct value among the selected LEDs, the list is cleared and
        /// false is returned. For example, with three effects where the selection touches only
        /// effects 0 and 2, each uniformly, the list becomes [e0, null, e2].
        /// </summary>
        private bool CheckIfSameEffectInSelectedLEDs(List<DeviceInfo> objSelectedDevices)
        {
            bool isSame = true;
            foreach (var objEffect in ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.LightingEffectsList)
            {
                // Existing entries are not cleared here, so the caller must reset
                // listCopiedEffects first, as CopyMultipleEffects does.
                List<DeviceLED> effectLEDRecords = new List<DeviceLED>();
                if (objEffect.objDevices.Count != 0)
                {
                    foreach (var effect in objEffect.objDevices)
                    {
                        // Devices are matched by Product_ID and Edition_ID only. If several
                        // selected entries share both, only the first is used.
                        Ixtelin.Welbevia.Common.DeviceInfo selectedDevice = objSelectedDevices.Where(p => p.Product_ID == effect.Product_ID && p.Edition_ID == effect.Edition_ID).FirstOrDefault();
                        if (selectedDevice != null)
                        {
                            // Keeps the effect's LEDs that sit at a selected row and column and
                            // have a non-null AssignedEffect.
                            var effectLEDs = effect.LEDs.Where(q => (selectedDevice.LEDs.Any(r => r.Row == q.Row && r.Column == q.Column) && q.AssignedEffect != null));
                            effectLEDRecords.AddRange(effectLEDs);
                        }
                    }
                }

                if (effectLEDRecords.Count > 0)
                {
                    // Reduces the collected LEDs to one record per distinct effect. More than one
                    // record left means the selection mixes settings for this effect.
                    effectLEDRecords = ChromaUtilities.GetDistinctEffect(effectLEDRecords, objEffect.EffectType);

                    if (effectLEDRecords.Count > 1)
                    {
                        isSame = false;
                        break;
                    }
                    else
                    {
                        listCopiedEffects.Add((EffectPropertiesBase)effectLEDRecords[0].AssignedEffect);
                    }
                }
                else
                {
                    // The null placeholder keeps the list index-aligned with LightingEffectsList
                    // for effects the selection does not touch.
                    listCopiedEffects.Add(null);
                }
            }
            if (!isSame)
            {
                listCopiedEffects.Clear();
            }

            return isSame;
        }

        /// <summary>
        /// Rebuilds each effect's objDevices from its RegionsList. Each cell is keyed by device
        /// identity, and its value lists LED coordinates. Each LED gets the effect object resolved
        /// for its region. The method does nothing when no profile is selected.
        /// </summary>
        public void SetEffectDevicesOnInitialLoad()
        {
            if (((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile != null)
            {
                foreach (var effect in ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.LightingEffectsList)
                {
                    List<DeviceInfo> objDeviceInfo = new List<DeviceInfo>();
                    foreach (var r in effect.RegionsList)
                    {
                        object objEffect = this.objEffectMapping.GetEffectFromRegion(r, effect);

                        foreach (var cell in r.Cells)
                        {
                            DeviceInfo objDevice = null;
                            // Device entries are grouped by Product_ID, Edition_ID and RegionId.
                            // The same product and edition can therefore appear once for each
                            // region.
                            objDevice = objDeviceInfo.Where(p => p.Product_ID == cell.Key.Product_ID && p.Edition_ID == cell.Key.Edition_ID && p.RegionId == cell.Key.RegionId).FirstOrDefault();

                            if (objDevice == null)
                            {
                                objDevice = new DeviceInfo();
                                objDevice = UtilityFunctions.ConvertToDeviceInfo(cell.Key);
                                // The LED list is replaced with an empty one before LEDs are
                                // added, so LEDs only come from the cells that follow.
                                objDevice.LEDs = new List<DeviceLED>();
                                objDeviceInfo.Add(objDevice);
                            }

                            foreach (var device in cell.Value)
                            {
                                objDevice.LEDs.Add(new DeviceLED
                                {
                                    Row = device.Row,
                                    Column = device.Col,
                                    AssignedEffect = objEffect
                                });
                            }
                        }
                    }

                    // The rebuilt list replaces the effect's previous objDevices entirely.
                    effect.objDevices = objDeviceInfo;
                }
            }
        }

        /// <summary>
        /// Starts each multi-copy with a fresh list. When nothing is selected, the list stays
        /// empty, and PasteMultipleEffects then does nothing unless the profile has no effects. On
        /// a mixed selection, the check has already cleared the list and the error popup is shown.
        /// </summary>
        public void CopyMultipleEffects()
        {
            listCopiedEffects = new List<EffectPropertiesBase>();
            List<DeviceInfo> objSelectedDevices = GetAllSelectedLeds();

            if (objSelectedDevices.Count > 0)
            {
                if (!CheckIfSameEffectInSelectedLEDs(objSelectedDevices))
                {
                    DispatcherTimer _popupTimer = new DispatcherTimer(DispatcherPriority.Normal);
                    _popupTimer.Interval = TimeSpan.FromMilliseconds(300);
                    _popupTimer.Tick += (object obj, EventArgs evtArgs) =>
                    {
                        this.popupCopyError.IsOpen = true;
                        _popupTimer.Stop();
                    };
                    _popupTimer.Start();
                    return;
                }
            }
        }

        public void PasteMultipleEffects()
        {
            // The count check makes sure the copied list lines up index-for-index with the current
            // profile's effects. A profile whose effect count changed since the copy is left
            // untouched.
            if (listCopiedEffects.Count == ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.LightingEffectsList.Count)
            {
                List<DeviceInfo> objSelectedDevices = GetAllSelectedLeds();
                if (objSelectedDevices.Count > 0)
                {
                    for (int i = 0; i < ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.LightingEffectsList.Count; i++)
                    {
                        LightingEffects objEffect = ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.LightingEffectsList[i];

                        foreach (var selectedDevice in objSelectedDevices)
                        {
                            // The target device in each effect is found by Product_ID and
                            // Edition_ID only, so the first entry with that pair receives the LEDs
                            // regardless of its RegionId.
                            DeviceInfo objDeviceInfo = objEffect.objDevices.Where(p => p.Product_ID == selectedDevice.Product_ID && p.Edition_ID == selectedDevice.Edition_ID).FirstOrDefault();

                            if (objDeviceInfo != null)
                            {
                                foreach (var selectedLED in selectedDevice.LEDs)
                                {
                                    var newLED = UtilityFunctions.DeepCopy(selectedLED);
                                    if (objDeviceInfo.LEDs.Where(p => p.Row == selectedLED.Row && p.Column == selectedLED.Column).FirstOrDefault() == null)
                                    {
                                        // An LED missing from the device is added only when the
                                        // slot holds an effect. For a null slot, the copy gets
                                        // string.Empty but is never added, so the device is
                                        // unchanged.
                                        if (listCopiedEffects[i] != null)
                                        {
                                            newLED.AssignedEffect = listCopiedEffects[i];
                                            objDeviceInfo.LEDs.Add(newLED);
                                        }
                                        else
                                        {
                                            newLED.AssignedEffect = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // For an LED already on the device, the copied effect is
                                        // assigned, or string.Empty when the slot is null. The
                                        // same effect object is shared by every LED it is pasted
                                        // to.
                                        if (listCopiedEffects[i] != null)
                                        {
                                            objDeviceInfo.LEDs.First(p => p.Row == selectedLED.Row && p.Column == selectedLED.Column).AssignedEffect = listCopiedEffects[i];
                                        }
                                        else
                                        {
                                            objDeviceInfo.LEDs.First(p => p.Row == selectedLED.Row && p.Column == selectedLED.Column).AssignedEffect = string.Empty;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A device the effect does not yet cover is deep-copied without
                                // its LEDs. It is then refilled with copies of every selected LED,
                                // each carrying the slot's effect or string.Empty, and appended.
                                var newDevice = UtilityFunctions.DeepCopy(selectedDevice);
                                newDevice.LEDs.Clear();
                                foreach (var led in selectedDevice.LEDs)
                                {
                                    var newLED = UtilityFunctions.DeepCopy(led);
                                    if (listCopiedEffects[i] != null)
                                    {
                                        newLED.AssignedEffect = listCopiedEffects[i];
                                    }
                                    else
                                    {
                                        newLED.AssignedEffect = string.Empty;
                                    }
                                    newDevice.LEDs.Add(newLED);
                                }

                                objEffect.objDevices.Add(newDevice);
                            }
                        }

                        // After each effect's devices change, RegionsList is regenerated from its
                        // properties and devices, so the two stay consistent.
                        objEffect.RegionsList = objEffectMapping.getDeviceRegions(objEffect.Properties, objEffect.objDevices);
                    }

                    ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.IsCommitted = false;
                }
            }
        }

        /// <summary>
        /// Pans the viewer by the mouse movement since lastDragPoint, which must have a value, or
        /// .Value throws. lastDragPoint is not updated here.
        /// </summary>
        private void PanCanvas(Point mousePos)
        {
            double horzDiff = mousePos.X - lastDragPoint.Value.X;
            double verticalDiff = mousePos.Y - lastDragPoint.Value.Y;

            ComboBox cmbZoomComboBox = Ixtelin.Welbevia.Common.UtilityFunctions.FindElementByName<ComboBox>(this, "cmbZoomer");
            if (cmbZoomComboBox != null)
            {
                // At 50% or 25% zoom, or at "Fitall" with fitAll_ZoomValue below 0.5, the movement
                // is divided by 5 to slow panning. For example, a 30 px drag becomes 6 px.
                if (cmbZoomComboBox.SelectedValue.ToString() == "50%" || cmbZoomComboBox.SelectedValue.ToString() == "25%")
                {
                    horzDiff = horzDiff / 5;
                    verticalDiff = verticalDiff / 5;
                }
                else if (cmbZoomComboBox.SelectedValue.ToString() == TryFindResource("Fitall").ToString() && fitAll_ZoomValue < 0.5)
                {
                    horzDiff = horzDiff / 5;
                    verticalDiff = verticalDiff / 5;
                }
            }

            if (horzDiff != 0)
            {
                // The drag delta is subtracted from the offset, so a move to the right lowers the
                // horizontal offset. With offset 100 and a +30 px move at 100%, the new offset is
                // 70.
                horzDiff = this.scvPluginItems.HorizontalOffset - horzDiff;
                // An offset at or beyond 0 or ScrollableWidth is ignored rather than clamped, so
                // the viewer does not move for that step.
                if (horzDiff > 0)
                {
                    if (horzDiff < this.scvPluginItems.ScrollableWidth)
                    {
                        this.scvPluginItems.ScrollToHorizontalOffset(horzDiff);
                    }
                }
            }

            if (verticalDiff != 0)
            {
                // The vertical axis follows the same rule: the delta is subtracted from the
                // offset, and the move is applied only when the result lies strictly between 0 and
                // ScrollableHeight.
                verticalDiff = this.scvPluginItems.VerticalOffset - verticalDiff;
                if (verticalDiff > 0)
                {
                    if (verticalDiff < this.scvPluginItems.ScrollableHeight)
                    {
                        this.scvPluginItems.ScrollToVerticalOffset(verticalDiff);
                    }
                }
            }

        }

        /// <summary>
        /// Replaces copiedeffect.Properties with a copy of effect.Properties for the eight property
        /// types listed. Breathing, Reactive, Static, Spectrum and Fire use
        /// UtilityFunctions.DeepCopy, while Starlight, Wave and Ripple use their own DeepCopy.
        /// Types are matched exactly with GetType, so any other type, including a subclass, leaves
        /// copiedeffect.Properties unchanged. A null effect.Properties throws at the first
        /// comparison.
        /// </summary>
        private static void CopyProperties(LightingEffects effect, LightingEffects copiedeffect)
        {
            if (effect.Properties.GetType() == typeof(BreathingEffectProperties))
            {
                copiedeffect.Properties = UtilityFunctions.DeepCopy((BreathingEffectProperties)effect.Properties);
            }
            else if (effect.Properties.GetType() == typeof(ReactiveEffectProperties))
            {
                copiedeffect.Properties = UtilityFunctions.DeepCopy((ReactiveEffectProperties)effect.Properties);
            }
            else if (effect.Properties.GetType() == typeof(StaticEffectProperties))
            {
                copiedeffect.Properties = UtilityFunctions.DeepCopy((StaticEffectProperties)effect.Properties);
            }
            else if (effect.Properties.GetType() == typeof(SpectrumEffectProperties))
            {
                copiedeffect.Properties = UtilityFunctions.DeepCopy((SpectrumEffectProperties)effect.Properties);
            }
            else if (effect.Properties.GetType() == typeof(FireEffectProperties))
            {
                copiedeffect.Properties = UtilityFunctions.DeepCopy((FireEffectProperties)effect.Properties);
            }
            else if (effect.Properties.GetType() == typeof(StarlightEffectProperties))
            {
                copiedeffect.Properties = ((StarlightEffectProperties)effect.Properties).DeepCopy();
            }
            else if (effect.Properties.GetType() == typeof(WaveEffectProperties))
            {
                copiedeffect.Properties = ((WaveEffectProperties)effect.Properties).DeepCopy();
            }
            else if (effect.Properties.GetType() == typeof(RippleEffectProperties))
            {
                copiedeffect.Properties = ((RippleEffectProperties)effect.Properties).DeepCopy();
            }
        }
    }
}
