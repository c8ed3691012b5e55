/*
 * Handles loading of the plugin view and pointer-driven editing of which effect each device LED
 * carries. On load it restores the lighting profile matching the saved setting, or else the first
 * one. It also subscribes to model, device, positioning and Hue status events, removing each
 * handler before adding it so a repeated load keeps one subscription. When the selected profile
 * changes, StudioModel_PropertyChanged resets effect selection, re-arranges device plugins, resets
 * zoom and rewires undo/redo with empty stacks. Canvas toolbar actions go through
 * SelectToolbarOperation, which updates selection via objSelectionHelper and writes effects via
 * objEffectMapping, recording an undo snapshot first and marking the profile uncommitted.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;
using Ixtelin.Welbevia.Common;
using Ixtelin.Synpase3.StaticEffectProperties;
using Ixtelin.Synpase3.FireEffectProperties;
using Ixtelin.Synpase3.ReactiveEffectProperties;
using Contract.Common;
using Ixtelin.Synpase3.BreathingEffectProperties;
using Ixtelin.Synpase3.SpectrumEffectProperties;
using Ixtelin.Synpase3.AudioMeterEffectProperties;
using Ixtelin.Synpase3.StarlightEffectProperties;
using Ixtelin.Synpase3.RippleEffectProperties;
using Ixtelin.Synpase3.WaveEffectProperties;
using Ixtelin.Welbevia.ChromaStudio.ControlInterface;
using Contract.LightingEffectsLib;
using System.Collections.Specialized;
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Welbevia.CS.Common;
using System.ComponentModel;
using Ixtelin.Welbevia.CustomProperties;
using System.Windows.Controls.Primitives;
using Ixtelin.Welbevia.LigthingStudioModel;
using Ixtelin.Welbevia.Logging;
using UndoMethods;

namespace Ixtelin.Welbevia.LS.PluginView 

{
    public partial class PluginView : UserControl
    {
        #region Helper Methods

        /// <summary>
        /// Dispatches a canvas pointer event according to the view model's ToolBarState. Every
        /// branch does nothing unless a profile is selected and its selected effect exists and is
        /// not the main group.
        /// </summary>
        private void SelectToolbarOperation(Point mousePos)
        {
            RadioButton objChecked = stcToolbar.Children.OfType<RadioButton>().FirstOrDefault(r => r.IsChecked == true);
            // DataContext must be a ChromaStudioVM; otherwise the cast yields null and the member
            // access throws.
            ToolBarState _toolBarState = (this.DataContext as ChromaStudioVM).ToolBarState;
            switch (_toolBarState)
            {
                case ToolBarState.Select:
                    if ((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile != null && (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect != null && !(this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.IsMainGroup)
                    {
                        // Selection is updated first so that LoadEffectsFromLED reads the LEDs now
                        // selected, and the effect's Properties then reflect that selection.
                        objSelectionHelper.CheckPluginSelection(canvasItems, rectSelection, mousePos, ToolBarState.Select);
                        (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = objEffectMapping.LoadEffectsFromLED(canvasItems, this.DataContext);
                        // Properties was just replaced, so the change handler is attached to the
                        // new object; removing before adding keeps a single subscription.
                        if ((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties != null)
                        {
                            (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged -= new PropertyChangedEventHandler(SelectedEffect_PropertyChanged);
                            (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged += new PropertyChangedEventHandler(SelectedEffect_PropertyChanged);
                        }
                        // Only an exact SpectrumEffectProperties type matches here, not a
                        // subclass.
                        if ((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties != null && (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.GetType() == typeof(SpectrumEffectProperties))
                        {
                            List<DeviceInfo> allSelectedLEDs = GetAllSelectedLeds();
                            // Skips the loop entirely when no selected device has any LED.
                            if (allSelectedLEDs.Any(q => q.LEDs.Any()))
                                foreach (DeviceInfo dv in allSelectedLEDs)
                                {
                                    foreach (DeviceLED dl in dv.LEDs)
                                    {
                                        // A string AssignedEffect is treated as an LED with no
                                        // effect properties; any other value is cast to
                                        // EffectPropertiesBase and compared with the current
                                        // Properties. The update runs once for each LED that fails
                                        // the check, not once overall.
                                        if (dl.AssignedEffect.GetType() == typeof(string) || dl.AssignedEffect == string.Empty || !((Ixtelin.Welbevia.EffectPropertiesBase.EffectPropertiesBase)dl.AssignedEffect).Compare((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties, false))
                                        {
                                            // Each mismatch pushes the current effect onto the
                                            // selected plugins and marks the profile as having
                                            // unsaved changes.
                                            objEffectMapping.UpdateEffectOnSelectedPlugin(canvasItems, this.DataContext);
                                            (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = false;
                                        }
                                    }
                                }
                        }
                    }
                    break;

                // With the button held, Pen records undo, extends the selection under the pointer,
                // then applies the effect; without it, Pen only updates selection.
                case ToolBarState.Pen:
                    if (mouseDown)
                    {
                        if ((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile != null && (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect != null && !(this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.IsMainGroup)
                        {
                            // The snapshot is taken before selection and effect change so that it
                            // holds the prior state for undo.
                            AddUndoRedoEntryForRegionListChange();
                            objSelectionHelper.CheckPluginSelection(canvasItems, rectSelection, mousePos, ToolBarState.Pen);
                            objEffectMapping.UpdateEffectOnSelectedPlugin(canvasItems, this.DataContext);
                            (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = false;
                        }
                    }
                    else
                    {
                        if ((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile != null && (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect != null && !(this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.IsMainGroup)
                            objSelectionHelper.CheckPluginSelection(canvasItems, rectSelection, mousePos, ToolBarState.Pen);
                    }
                    break;

                // Paint applies the effect to the existing selection without first updating it
                // from the pointer position; without the button held it only updates selection.
                case ToolBarState.Paint:
                    if (mouseDown)
                    {
                        if ((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile != null && (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect != null && !(this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.IsMainGroup)
                        {
                            // Recorded before UpdateEffectOnSelectedPlugin so the undo entry
                            // captures the assignments as they were.
                            AddUndoRedoEntryForRegionListChange();
                            objEffectMapping.UpdateEffectOnSelectedPlugin(canvasItems, this.DataContext);
                            (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = false;
                        }
                    }
                    else
                    {
                        if ((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile != null && (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect != null && !(this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.IsMainGroup)
                            objSelectionHelper.CheckPluginSelection(canvasItems, rectSelection, mousePos, _toolBarState);
                    }
                    break;
            }
        }

        /// <summary>
        /// For each region of the selected effect, resolves that region's effect object once. It
        /// then hands every device/cell pair to every canvas control, so each control receives all
        /// pairs. Work grows as regions × devices × controls. Every canvas child must be a
        /// UserControl implementing ControlInterface, or the loop cast or the call fails.
        /// </summary>
        private void AssignColorstoLeds()
        {
            if ((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile != null && (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect != null)
            {
                foreach (EffectRegion region in (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList)
                {
                    Object _eff = objEffectMapping.GetEffectFromRegion(region, (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect);
                    foreach (KeyValuePair<Device, List<DeviceCell>> kvp in region.Cells)
                    {
                        foreach (UserControl ctrl in canvasItems.Children)
                        {
                            (ctrl as ControlInterface).AssignEffectToLED(kvp, region, (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.EffectType, (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.DefaultLEDColor, _eff);
                        }
                    }
                }
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Runs on each Loaded event; every subscription below is removed before being added, so
        /// reloading the control does not attach duplicate handlers.
        /// </summary>
        private void PluginView_Loaded(object sender, RoutedEventArgs e)
        {
            // The view starts in the Select tool, so the cursor matches that state.
            mainGridLS.Cursor = GetCursor(ToolBarState.Select);
            //on LightingStudioModel property change.
            (this.DataContext as ChromaStudioVM).StudioModel.PropertyChanged -= new PropertyChangedEventHandler(StudioModel_PropertyChanged);
            (this.DataContext as ChromaStudioVM).StudioModel.PropertyChanged += new PropertyChangedEventHandler(StudioModel_PropertyChanged);
            (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile = null;
            // Prefers the profile whose Id equals the saved SelectedLightingPac; if none matches,
            // falls back to the first profile. That fallback is null when the list is empty.
            // Clearing SelectedLightingProfile just above means the assignment differs from the
            // current value even when the same profile is chosen again.
            if ((from p in (this.DataContext as ChromaStudioVM).StudioModel.LightingProfiles where p.Id == ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac select p).Count() > 0)
               (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile = (from p in (this.DataContext as ChromaStudioVM).StudioModel.LightingProfiles where p.Id == ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac select p).First();
            else
                (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile = ((this.DataContext as ChromaStudioVM).StudioModel.LightingProfiles).FirstOrDefault();

            // Light pac switches reported by the device events client are routed to
            // _client_OnLightPacSwitched.
            _client = DeviceEventsClient.getInstance();
            _client.OnLightPacSwitched -= _client_OnLightPacSwitched;
            _client.OnLightPacSwitched += _client_OnLightPacSwitched;
            // PlugedDevices is a shared collection on the settings instance; changes to it reach
            // PlugedDevices_CollectionChanged.
            ApplicationSetting._instance.PlugedDevices.CollectionChanged -= new NotifyCollectionChangedEventHandler(PlugedDevices_CollectionChanged);
            ApplicationSetting._instance.PlugedDevices.CollectionChanged += new NotifyCollectionChangedEventHandler(PlugedDevices_CollectionChanged);

            // Positioning signals both completion of the whole device load and each single device
            // being ready; the latter attaches mouse handlers per device.
            objPositioning.LoadChromaDevicesDone -= new Action(ObjPositioning_LoadChromaDevicesDone);
            objPositioning.LoadChromaDevicesDone += new Action(ObjPositioning_LoadChromaDevicesDone);
            objPositioning.DeviceFullyLoaded -= new EventHandler<DeviceInfo>(ObjPositioning_DeviceFullyLoaded);
            objPositioning.DeviceFullyLoaded += new EventHandler<DeviceInfo>(ObjPositioning_DeviceFullyLoaded);
            Ixtelin.Welbevia.HueModel.ZentevikHueClient.Instance().OnStatusChanged -= PluginView_OnStatusChanged;
            Ixtelin.Welbevia.HueModel.ZentevikHueClient.Instance().OnStatusChanged += PluginView_OnStatusChanged;

            // When studio tools are disabled, Pen and Paint are hidden and the toolbar border is
            // narrowed to a fixed width.
            if (!ApplicationSetting.GetApplicationSettingInstance().ShowChromaStudioTools)
            {
                btnLS_Pen.Visibility = System.Windows.Visibility.Collapsed;
                btnLS_Paint.Visibility = System.Windows.Visibility.Collapsed;
                brdToolbar.Width = 106;
            }
        }

        /// <summary>
        /// Matches canvas controls to the loaded device by Handle and hooks mouse-enter only on
        /// those, leaving other devices' controls untouched.
        /// </summary>
        private void ObjPositioning_DeviceFullyLoaded(object sender, DeviceInfo e)
        {
            foreach (UserControl cotrl in canvasItems.Children.OfType<UserControl>().Where(q => (q as ControlInterface).objDeviceInfo.Handle == e.Handle))
            {
                SubscribeMouseEnterEvent(cotrl);
            }
        }

        /// <summary>
        /// Reacts to an external pac switch by locating the pac's position in the freshly loaded
        /// list and selecting that index in cmbLightPac. FindIndex returns -1 when the Guid is
        /// absent, and a SelectedIndex of -1 leaves the combo with no selection. Nothing happens if
        /// the load returns null or an empty list.
        /// </summary>
        async private void _client_OnLightPacSwitched(Guid pac)
        {
            List<LightingEffects> objLightPacs = await _lightingClient.LoadLightPacs();
            if (objLightPacs != null && objLightPacs.Any())
            {
                int value = objLightPacs.FindIndex(x => x.Guid.Equals(pac));
                // UI elements and the window list are touched, so the work is marshalled to the
                // application dispatcher. The lambda is an async Action, so the awaited operation
                // completes when the lambda first yields, not when the save finishes.
                await Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
                {
                    // With no window named SaveRemappedButton open, only the setting and the combo
                    // index change.
                    if (!Application.Current.Windows.OfType<Window>().Any(p => p.Name == "SaveRemappedButton"))
                    {
                        ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac = pac;
                        this.cmbLightPac.SelectedIndex = value;
                    }
                    else
                    {
                        // The flag is raised only around the programmatic combo change and lowered
                        // afterwards, so code reading it can tell this switch apart from a user
                        // selection. The current model is saved and marked committed before the
                        // switch.
                        callFromAutomaticSelectionChange = true;
                        await (this.DataContext as ChromaStudioVM).SaveLightingModel(false);
                        (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = true;
                        Ixtelin.Welbevia.Common.ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac = pac;
                        this.cmbLightPac.SelectedIndex = value;
                        callFromAutomaticSelectionChange = false;

                        // The SaveRemappedButton window is looked up again after the awaits and
                        // closed only if it is still open.
                        Window _window = Application.Current.Windows.OfType<Window>().FirstOrDefault(p => p.Name == "SaveRemappedButton");
                        if (_window != null)
                        {
                            _window.Close();
                        }
                    }
                }));
            }
        }
        /// <summary>
        /// Binds Ctrl+Z to undo and Ctrl+Y to redo through new RoutedCommands. Each call adds
        /// further bindings, so it is meant to run once per control.
        /// </summary>
        private void AddHotKeys()
        {
            RoutedCommand _undoCommand = new RoutedCommand();
            _undoCommand.InputGestures.Add(new KeyGesture(System.Windows.Input.Key.Z, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(_undoCommand, UndoShortcutEventHandler));

            RoutedCommand _redoCommand = new RoutedCommand();
            _redoCommand.InputGestures.Add(new KeyGesture(System.Windows.Input.Key.Y, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(_redoCommand, RedoShortcutEventHandler));
        }

        /// <summary>
        /// Forwards positioning's completion to LoadChromaDeviceCompleted; the null check means the
        /// event is skipped when nobody subscribes.
        /// </summary>
        private void ObjPositioning_LoadChromaDevicesDone()
        {
            if (LoadChromaDeviceCompleted != null)
            {
                LoadChromaDeviceCompleted();
            }
        }

        /// <summary>
        /// Responds to two model notifications: a new SelectedLightingProfile, which rebuilds the
        /// view state, and ResetCount, which reapplies the current effect.
        /// </summary>
        private void StudioModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedLightingProfile")
            {
                // A null profile leaves the view unchanged.
                if ((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile != null)
                {
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.PropertyChanged -= new PropertyChangedEventHandler(SelectedLightingProfile_PropertyChanged);
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.PropertyChanged += new PropertyChangedEventHandler(SelectedLightingProfile_PropertyChanged);
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsEffectAddCalled = true;
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = true;
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect = null;
                    // After clearing, the last effect in the list becomes selected. With an empty
                    // list SelectedEffect stays null, and the IsSelected step below is skipped.
                    if ((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Count > 0)
                    {
                        (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect = (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Last();
                    }
                    // All effects are unselected before plugins are arranged, and only the chosen
                    // effect is marked selected again afterwards.
                    UnSelectAllEffects();
                    objPositioning.ArrangePlugins(deviceCollection, canvasItems, this.DataContext);
                    // The zoom combo is found by name; when present it returns to its first entry
                    // and the fit-all zoom is applied.
                    ComboBox zoomerCombo = Ixtelin.Welbevia.Common.UtilityFunctions.FindElementByName<ComboBox>(this, "cmbZoomer");
                    if (zoomerCombo != null)
                    {
                        zoomerCombo.SelectedIndex = 0;
                        SetFitAllZoomLevel();
                    }
                    if ((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect != null)
                    {
                        (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.IsSelected = true;
                    }
                    UpdateQuickSelections();

                    // Undo history is capped at 20 entries. The stack-status handlers drive the
                    // back and forward buttons, and the stacks are cleared so undo never crosses
                    // into a previous profile.
                    UndoRedoManager.Instance().MaxItems = 20;
                    UndoRedoManager.Instance().RedoStackStatusChanged -= new UndoRedoManager.OnStackStatusChanged(RedoStackChanged);
                    UndoRedoManager.Instance().UndoStackStatusChanged -= new UndoRedoManager.OnStackStatusChanged(UndoStackChanged);
                    UndoRedoManager.Instance().RedoStackStatusChanged += new UndoRedoManager.OnStackStatusChanged(RedoStackChanged);
                    UndoRedoManager.Instance().UndoStackStatusChanged += new UndoRedoManager.OnStackStatusChanged(UndoStackChanged);
                    ClearUndoRedoStacks();

                    // Only when Chroma devices are connected, the model is saved in the background
                    // with the negation of the studio setting fetched from the lighting client.
                    // Task.Run returns at once, so this handler does not wait for the save.
                    if ((this.DataContext as ChromaStudioVM).ChromaConnectedDevices.Any())
                    {
                        Task.Run(() => this.Dispatcher.Invoke(async () =>
                        {
                            var ch = await _lightingClient.GetChromaStudioSetting();
                            {
                                await (this.DataContext as ChromaStudioVM).SaveLightingModel(!ch);
                            }
                        }));
                    }
                }
            }
            else if (e.PropertyName == "ResetCount")
            {
                // Assumes a selected profile and effect exist. The undo entry is recorded before
                // the effect is applied, the Properties handler is re-attached, and the profile is
                // marked uncommitted.
                AddUndoRedoEntryForRegionListChange();
                objEffectMapping.UpdateEffectOnSelectedPlugin(canvasItems, this.DataContext);
                if ((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties != null)
                {
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged -= new PropertyChangedEventHandler(SelectedEffect_PropertyChanged);
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged += new PropertyChangedEventHandler(SelectedEffect_PropertyChanged);
                }
                // Repeating the remove-then-add still leaves exactly one subscription on
                // Properties.
                if ((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties != null)
                {
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged -= new PropertyChangedEventHandler(SelectedEffect_PropertyChanged);
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged += new PropertyChangedEventHandler(SelectedEffect_PropertyChanged);
                }
                (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = false;
            }
        }

        #endregion
        #region Undo Redo Methods
        /// <summary>
        /// Adds entry to undo-redo list
        /// </summary>
        private void AddUndoRedoEntryForRegionListChange()
        {
            // Pushes a snapshot only when at least one LED is selected and applying the current
            // effect would change some assignment. Example: with two selected LEDs where one holds
            // a string, doesAssignChanged is true and a snapshot is stored. If both already
            // compare equal to Properties, no entry is added.
            try
            {
                bool doesAssignChanged = false;
                List<DeviceInfo> allSelectedLEDs = GetAllSelectedLeds();

                bool atLeastOneLedSelected = allSelectedLEDs.Any(q => q.LEDs.Count > 0);
                // Any string-typed assignment counts as a change without comparing properties.
                if (allSelectedLEDs.Any(p => p.LEDs.Any(q => q.AssignedEffect.GetType() == typeof(string))))
                {
                    doesAssignChanged = true;
                }
                else
                {
                    // All is true for devices without LEDs, so only LEDs actually present can mark
                    // a change.
                    doesAssignChanged = !allSelectedLEDs.All(p => p.LEDs.All(q => (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.Compare(q.AssignedEffect, false)));
                }
                // Devices are copied with DeepCopy and regions with XMLDeepCopy, so the stored
                // state is independent of later edits to the live lists.
                if (atLeastOneLedSelected && doesAssignChanged)
                    AssignDeviceRegionsForUndoRedo(
                    Ixtelin.Welbevia.Common.UtilityFunctions.DeepCopy<List<DeviceInfo>>((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.objDevices),
                    Ixtelin.Welbevia.Common.UtilityFunctions.XMLDeepCopy<List<EffectRegion>>((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList), false);

            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a failed snapshot never blocks the edit
                // that follows.
                RzLogger.WriteLine("Exception in AddUndoRedoEntryForResetEffect" + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// To manage undo stack status
        /// </summary>
        /// <param name="hasItems"></param>
        private void UndoStackChanged(bool hasItems)
        {
            // The back button is enabled exactly while the undo stack holds items.
            btnBack.IsEnabled = hasItems;
        }

        /// <summary>
        /// To manage redo stack status
        /// </summary>
        /// <param name="hasItems"></param>
        private void RedoStackChanged(bool hasItems)
        {
            // The forward button is enabled exactly while the redo stack holds items.
            btnForward.IsEnabled = hasItems;
        }
        #endregion
    }
}
