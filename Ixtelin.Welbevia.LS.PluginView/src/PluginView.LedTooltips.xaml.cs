/*
 * Handles the lighting view's interaction code: preset check boxes, undo and redo, zoom, LED hover
 * tooltips, and the profile import and export windows. The view's DataContext is the studio view
 * model, and each module on canvasItems is a UserControl that implements ControlInterface. Most
 * methods read the selected profile through that DataContext and reach the modules through
 * canvasItems. Tooltips work in two stages: SubscribeMouseEnterEvent picks a device's LED paths
 * and AddTooltipBorder lays a transparent, styled border over each one, tagged with the LED's ids.
 * OpenTooltip later reads those ids back to list the effects covering that LED. Undo, redo and
 * selection history all go through the singleton UndoRedoManager, and Ctrl+wheel zoom ends in
 * ChangeZoomLevel selecting a zoom combo box item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Contract.Common;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.ButtonPresets;
using Ixtelin.Welbevia.ChromaStudio.ControlInterface;
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.CS.Common;
using Ixtelin.Welbevia.CustomProperties;
using Ixtelin.Welbevia.LigthingStudioModel;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.LightingEffectsModel;
using System.Windows.Data;
using UndoMethods;
using System.Diagnostics;

namespace Ixtelin.Welbevia.LS.PluginView
{
    using LightingEffects = Ixtelin.Welbevia.LightingEffectsModel.LightingEffects;
    /// <summary>
    /// Interaction logic for PluginView.xaml
    /// </summary>
    public partial class PluginView : UserControl
    {
        private void QuickSelections_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Starts true and is cleared when any enabled preset is found unselected; disabled
            // presets are ignored either way.
            bool isallchecked = true;
            // Counts the enabled but unselected presets across every preset group, so the
            // single-missing case below can be told apart.
            int count = 0;
            //any check box unselected return;
            foreach (var item in (this.DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.PresetsGroup)
            {
                foreach (Presets preset in item.PresetsList)
                {
                    if (!preset.IsSelected && preset.IsCheckBoxEnabled)
                    {
                        //not all selected 
                        isallchecked = false;
                        count++;
                    }
                }
            }
            if (isallchecked)
            {
                // With the default release click mode, a CheckBox toggles only after this preview
                // mouse-up event, so IsChecked still holds its state from before the click.
                if ((sender as CheckBox).IsChecked == false)
                {
                    //all presets are selected, but we clicked on an allpresets cb. uncheck all presets.
                    (this.DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.AllPresetsSelected = true;
                    return;
                }
                else
                {
                    (this.DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.AllPresetsSelected = false;
                    return;
                }

            }
            else //all presets not selected
            {
                // Example: four enabled presets with three selected gives count 1; if the clicked
                // box was unchecked, this click completes the set, so AllPresetsSelected becomes
                // true.
                if (count == 1)//only one enabled preset isn't selected
                {
                    if ((sender as CheckBox).IsChecked == false)
                    {
                        //all presets are selected, but we clicked on an allpresets cb. uncheck all presets.
                        (this.DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.AllPresetsSelected = true;
                        return;
                    }
                }
            }
            (this.DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.AllPresetsSelected = false;
            return;
        }

        private void cmbZoomer_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marks the S key as handled so the zoom combo box never receives it.
            if (e.Key == Key.S)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Called when undo button is pressed.
        /// </summary>
        public void Undo()
        {
            // Does nothing when the history is empty, so the buttons and shortcuts can call this
            // freely.
            if (UndoRedoManager.Instance().HasUndoOperations)
            {
                    // The flag is true only while the manager replays the operation, so code
                    // reached from that call can tell an undo is running.
                    isUndoCalled = true;
                    // Takes the description of the top undo entry before the operation is popped.
                    message = UndoRedoManager.Instance().GetUndoStackInformation().FirstOrDefault();
                    UndoRedoManager.Instance().Undo();
                    isUndoCalled = false;
                    // Any undo marks the selected profile as uncommitted, so it is treated as
                    // changed again.
                    if ((DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted)
                    {
                        (DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = false;
                    }
            }
        }

        /// <summary>
        /// called on redo
        /// </summary>
        public void Redo()
        {
            if (UndoRedoManager.Instance().HasRedoOperations)
            {
                    // Mirrors Undo: the flag brackets the manager call and the top redo
                    // description is saved first.
                    isRedoCalled = true;
                    message = UndoRedoManager.Instance().GetRedoStackInformation().FirstOrDefault();
                    UndoRedoManager.Instance().Redo();
                    isRedoCalled = false;
                    // A redo also clears the committed state of the selected profile.
                    if ((DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted)
                    {
                        (DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = false;
                    }
            }
        }
        /// <summary>
        /// Changes the zoomer based on the zoomlevel sent.
        /// </summary>
        /// <param name="zoomLevel"></param>
        public void ChangeZoomLevel(int zoomLevel)
        {
            // -1 means no zoom step was taken, so the combo box is left untouched.
            if (zoomLevel != -1)//do not zoom when it's already at maxLimit/minLimit
            {
                // Builds the item text to match, for example 150 becomes "150%".
                string sZoomLevel = zoomLevel.ToString() + "%";
                // Zero stands for fit-all, whose item text is the localized "Fitall" resource
                // rather than a percentage.
                if (zoomLevel == 0)
                {
                    sZoomLevel = this.TryFindResource("Fitall").ToString();
                }
                ComboBox cmbZoomer = UtilityFunctions.FindElementByName<ComboBox>(this, "cmbZoomer");
                if (cmbZoomer != null)
                {
                    foreach (ComboBoxItem item in cmbZoomer.Items)
                    {
                        // Matching is by exact display text; if no item matches, the current zoom
                        // stays as it is.
                        if (item.Content.ToString() == sZoomLevel)
                        {
                            //Setting IsSelected for the zoom combobox item will change the Zoomlevel of LS
                            item.IsSelected = true;
                            break;
                        }
                    }
                }
            }
        }


        private void UndoRedoCtrlSelection(List<Ixtelin.Welbevia.Common.DeviceInfo> objDeviceList, bool revertSelection)
        {
            // The inverse action is pushed before the selection is applied. When replayed, it
            // re-enters this method with the inverse of the flag the manager supplies, so it
            // pushes its own counterpart in turn.
            UndoRedoManager.Instance().Push(p =>
            {
                UndoRedoCtrlSelection(objDeviceList, !p);
            }, false, "");
            // Each device's module is found by matching its ProductId and EditionID attached
            // values against the device record, and that module restores its own LED selection.
            foreach (Ixtelin.Welbevia.Common.DeviceInfo item in objDeviceList)
            {
                ((canvasItems.Children.OfType<UserControl>().Where(p => Convert.ToInt16(p.GetValue(LED.ProductId)) == item.Product_ID && Convert.ToInt16(p.GetValue(LED.EditionID)) == item.Edition_ID)).FirstOrDefault() as ControlInterface).UndoRedoSelection(item, revertSelection);
            }
        }
        private void gridPluginDisplay_PreviewKeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Get All Selected leds
        /// </summary>
        /// <returns></returns>
        public List<Ixtelin.Welbevia.Common.DeviceInfo> GetAllSelectedLeds()
        {
            // Collects at most two entries per module: its own selection and that of the first
            // control nested in its cnvMousePlacement canvas.
            List<Ixtelin.Welbevia.Common.DeviceInfo> deviceList = new List<Ixtelin.Welbevia.Common.DeviceInfo>();
            foreach (UserControl item in canvasItems.Children)
            {
                // Modules that report no selection return null and are skipped.
                var objInfo = (item as ControlInterface).GetSelectedLEDs();
                if (objInfo != null)
                {
                    deviceList.Add(objInfo);
                }
                var cnvMousePlacement = item.FindName("cnvMousePlacement") as Canvas;
                if (cnvMousePlacement != null && cnvMousePlacement.Children.Count > 0)
                {
                    // Only the first nested UserControl is queried for its selection.
                    var control = cnvMousePlacement.Children.OfType<UserControl>().First();
                    if (control != null)
                    {
                        var objInfoCollection = (control as ControlInterface).GetSelectedLEDs();
                        if (objInfoCollection != null)
                        {
                            deviceList.Add(objInfoCollection);
                        }
                    }
                }
            }
            return deviceList;
        }

        /// <summary>
        /// Assigns the current color to the leds
        /// </summary>
        /// <param name="regionsList">Regions list of the current effect</param>
        /// <param name="deviceList">Device list of the current effect</param>
        private void AssignColorstoLedsForUndoRedo(List<EffectRegion> regionsList,List<Ixtelin.Welbevia.Common.DeviceInfo> deviceList)
        {
            // Without a selected profile and effect there is nothing to restore, so the call is a
            // no-op.
            if ((DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.SelectedLightingProfile != null && (DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect != null)
            {
                (DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.objDevices = deviceList;
                (DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList = regionsList;
                // The stored device and region lists are replaced first, so the loop below paints
                // from the restored state.
                foreach (EffectRegion regionItem in (DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList)
                {
                    // The effect object is resolved once per region and shared by all that
                    // region's cells.
                    var objEffect = objEffectMapping.GetEffectFromRegion(regionItem, (DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect);
                    foreach (var item in regionItem.Cells)
                    {
                        // Every cell is offered to every module, so the work grows as regions
                        // times cells times modules.
                        foreach (UserControl item1 in canvasItems.Children)//all modules in grid
                        {
                            (item1 as ControlInterface).AssignEffectToLED(item, regionItem, (DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.EffectType,(DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.DefaultLEDColor, objEffect);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles undo click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            Undo();
        }

        /// <summary>
        /// Handles redo click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnForward_Click(object sender, RoutedEventArgs e)
        {
            Redo();
        }

        /// <summary>
        /// To handle Undo Keyboard Shortcut 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UndoShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            Undo();
            // Marked handled so the shortcut does not also reach other command handlers.
            e.Handled = true;
        }

        /// <summary>
        /// To handle Redo Keyboard Shortcut 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RedoShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            Redo();
            // Marked handled so the shortcut does not also reach other command handlers.
            e.Handled = true;
        }

        /// <summary>
        /// To clear the undo and redo stacks
        /// </summary>
        public void ClearUndoRedoStacks()
        {
            // Clearing history also resets LastPropertyName and UndoRedoCount, so change tracking
            // restarts from nothing.
            UndoRedoManager.Instance().Clear();
            LastPropertyName = string.Empty;
            UndoRedoCount = 0;
        }

        /// <summary>
        /// Add a tooltip border for the led
        /// </summary>
        /// <param name="objDeviceControl"></param>
        private void SubscribeMouseEnterEvent(UserControl objDeviceControl)
        {
            try
            {
                // By default the whole content of the device control is searched for LED paths.
                UIElement objDevice = (UIElement)objDeviceControl.Content;
                // The plugged device is found by the control's ProductId, and its Type decides
                // where the LED paths are looked for.
                var device = ApplicationSetting._instance.PlugedDevices.Where(p => p.Product_ID == ((uint)objDeviceControl.GetValue(LED.ProductId))).FirstOrDefault();
                // For type 2, the LEDs are searched in the canvas whose name ends with the
                // device's layout value; the whole content is used when no canvas matches.
                if(device != null && (device.Type == 2))
                {
                    //handling keyboard-tkl
                    var objCanvases = UtilityFunctions.FindVisualChildren<Canvas>(((UIElement)objDeviceControl.Content));
                    if (objCanvases.Count() > 0)
                    {
                        objDevice = objCanvases.FirstOrDefault(q => q.Name.EndsWith(device.Layout.ToString()));
                    }

                    if (objDevice == null)
                    {
                        // Other cases
                        objDevice = (UIElement)objDeviceControl.Content;
                    }
                }
                else if (device != null && (device.Type == 5) && (objDevice.GetType() == typeof(Canvas)))
                {
                    Canvas objCanvas = ((Canvas)objDevice).Children.OfType<Canvas>().Where(p => p.Name == "cnvMousePlacement").FirstOrDefault();
                    if (objCanvas != null && objCanvas.Children.Count > 0)
                    {
                        // LEDs are the paths whose TagNumber is not -1 and whose IsLEDProperty is
                        // true; other paths get no tooltip border.
                        AddTooltipBorder((objCanvas.Children[0] as UserControl), UtilityFunctions.FindVisualChildren<Path>(objCanvas.Children[0]).Where(p => ((int)p.GetValue(LED.TagNumber) != -1) && ((bool)p.GetValue(LED.IsLEDProperty))), device.Type);
                    }
                    AddTooltipBorder(objDeviceControl, ((Canvas)objDevice).Children.OfType<Path>().Where(p => ((int)p.GetValue(LED.TagNumber) != -1) && ((bool)p.GetValue(LED.IsLEDProperty))), device.Type);
                    return;
                }

                // For every other device, all LED paths in the visual tree under the chosen
                // element get a border.
                var LEDS = UtilityFunctions.FindVisualChildren<Path>(objDevice).Where(p => ((int)p.GetValue(LED.TagNumber) != -1) && ((bool)p.GetValue(LED.IsLEDProperty)));
                AddTooltipBorder(objDeviceControl, LEDS, device.Type);
            }
            catch (Exception e)
            {
                // Any failure while building tooltips is logged and swallowed, so the device still
                // shows without hover tooltips.
                RzLogger.WriteLine("Excception in SubscribeMouseEnterEvent method" + Environment.NewLine + e.ToString());
            }
        }

        private void AddTooltipBorder(UserControl objDeviceControl, IEnumerable<Path> LEDS, uint deviceType)
        {
            // The borders are built first and attached afterwards, in the same order as the LEDS
            // sequence.
            List<Border> borders = new List<Border>();
            Canvas objParentCanvas = null;
            foreach (var item in LEDS)
            {
                Border objBorder = new Border();
                objBorder.Width = item.Width;
                objBorder.Height = item.Height;
                // A transparent background still takes part in hit testing, so the border can
                // receive hover and tooltip events over the LED.
                objBorder.Background = new SolidColorBrush(Colors.Transparent);

                objBorder.SetValue(Canvas.LeftProperty, item.GetValue(Canvas.LeftProperty));
                objBorder.SetValue(Canvas.TopProperty, item.GetValue(Canvas.TopProperty));
                // Row and column come from the LED, while the product, edition and region ids come
                // from the device control; OpenTooltip reads all five to find matching effect
                // cells.
                objBorder.SetValue(LED.Column, item.GetValue(LED.Column));
                objBorder.SetValue(LED.Row, item.GetValue(LED.Row));
                objBorder.SetValue(LED.ProductId, objDeviceControl.GetValue(LED.ProductId));
                objBorder.SetValue(LED.EditionID, objDeviceControl.GetValue(LED.EditionID));
                objBorder.SetValue(LED.ChromaRegionId, objDeviceControl.GetValue(LED.ChromaRegionId));
                objBorder.SetValue(LED.IsVisible, item.Visibility == Visibility.Visible);
                // The visibility value is set first and then bound two-way to the LED's
                // Visibility, so hiding the LED also hides its border.
                objBorder.SetValue(Border.VisibilityProperty, item.Visibility);
                var visibilityBinding = new Binding()
                {
                    Source = item,
                    Path = new PropertyPath("Visibility"),
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                BindingOperations.SetBinding(objBorder, Border.VisibilityProperty, visibilityBinding);
                var objBinding = new Binding()
                {
                    Source = item,
                    Path = new PropertyPath(LED.IsVisible),
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                // IsVisible is bound to the LED as well; OpenTooltip suppresses the tooltip when
                // this value is false.
                BindingOperations.SetBinding(objBorder, LED.IsVisible, objBinding);
                // A z-index of 10 raises the border above siblings on the same canvas that have a
                // lower z-index.
                objBorder.SetValue(Panel.ZIndexProperty, 10);
                // The style comes from the TooltipBorderStyle resource; FindResource throws if
                // that key cannot be found.
                objBorder.Style = this.FindResource("TooltipBorderStyle") as Style;
                borders.Add(objBorder);
            }

            //for sister device handling isRegionBased
            if (objPositioning.GetDeviceInstance(Convert.ToInt32(objDeviceControl.GetValue(LED.ProductId))).IsRegionBased)
            {
                // LEDS is a lazy query, so Count and ToList run it again on every pass; the
                // borders list lines up by index because both follow the same enumeration order.
                for (int intCounter = 0; intCounter < LEDS.Count(); intCounter++)
                {
                    var listLEDS = LEDS.ToList();
                    if (listLEDS[intCounter].Parent.GetType() == typeof(Canvas))
                    {
                        ((Canvas)listLEDS[intCounter].Parent).Children.Add(borders[intCounter]);
                    }
                }
                return;
            }

            // For other devices, every border is added to the first LED's parent canvas; nothing
            // is added if there are no LEDs or that parent is not a Canvas.
            if (LEDS.Any() && LEDS.First().Parent.GetType() == typeof(Canvas))
            {
                //Adding only the first parent
                objParentCanvas = LEDS.First().Parent as Canvas;
            }
            if (objParentCanvas != null)
            {
                foreach (var item in borders)
                {
                    objParentCanvas.Children.Add(item);
                }
            }
        }

        /// <summary>
        /// Handles mouse enter for leds in effects like fire/reactive
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenTooltip(object sender, ToolTipEventArgs e)
        {
            // Effect tooltips appear only in the Play toolbar state; in any other state the
            // opening is cancelled.
            if ((this.DataContext as ChromaStudioViewModel.ChromaStudioVM).ToolBarState == CS.Common.ToolBarState.Play)
            {
                Border objBorder = (sender as Border);
                // These attached values were copied onto the border by AddTooltipBorder.
                uint productID = (uint)objBorder.GetValue(LED.ProductId);
                uint editionID = (uint)objBorder.GetValue(LED.EditionID);
                int row = (int)objBorder.GetValue(LED.Row);
                int col = (int)objBorder.GetValue(LED.Column);
                uint chromaRegionID = (uint)objBorder.GetValue(LED.ChromaRegionId);
                bool isVisible = (bool)objBorder.GetValue(LED.IsVisible);
                var itemCollection = new ObservableCollection<EffectGroup>();
                var pressEffects = new EffectGroup((string)Application.Current.FindResource("CHROMASTUDIO_TOOLTIP_ONPRESS")) { };
                var autoEffects = new EffectGroup((string)Application.Current.FindResource("CHROMASTUDIO_TOOLTIP_AUTO")) { };
                // Setting Handled in a ToolTipOpening handler cancels the tooltip, so a hidden LED
                // shows nothing.
                if (isVisible == false)
                {
                    e.Handled = true;
                    return;
                }
                int count = 0;
                var effectList = new List<LightingEffects>();
                if ((DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.SelectedLightingProfile == null)
                {
                    return;
                }
                // Main groups are flattened into their visible child effects, and hidden effects
                // are left out.
                foreach (LightingEffects item in (DataContext as ChromaStudioViewModel.ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList)
                {
                    if (item.IsMainGroup)
                    {
                        foreach (LightingEffects eff2 in item.Groupeffects)
                        {
                            if (eff2.IsVisible)
                            {
                                effectList.Add(eff2);
                            }
                        }
                    }
                    else if (item.IsVisible)
                    {
                        effectList.Add(item);
                    }       
                }
                // Reversing the list puts the last listed effect first, so the tooltip starts from
                // the end of the effect list.
                effectList.Reverse();
                foreach (LightingEffects item in effectList)
                {
                    foreach (EffectRegion regionItem in item.RegionsList)
                    {
                        foreach (KeyValuePair<Device, List<DeviceCell>> pair in regionItem.Cells)
                        {
                            // A region cell matches this LED only when edition, product, chroma
                            // region, row and column all agree.
                            if (pair.Key.Edition_ID == editionID)
                            {
                                if (pair.Key.Product_ID == productID)
                                {
                                    if (pair.Key.RegionId == chromaRegionID)
                                    {
                                        if (pair.Value.Any(p => p.Col == col && p.Row == row))
                                        {
                                            var eff = new TooltipEffect();
                                            eff.Region = regionItem;
                                            eff.EffectName = item.EffectName;
                                            eff.Effect = item.EffectType.ToString();
                                            // Only matches with count 0 to 5 are listed, so at
                                            // most six effects show before the overflow handling
                                            // below.
                                            if (count <= 5)
                                            {
                                                // Reactive effects always go under "on press". Other
                                                // effects go under "auto" only when their region
                                                // starts automatically; the rest also go under "on
                                                // press".
                                                if (eff.Effect == "Reactive")
                                                {
                                                    pressEffects.EffectList.Add(eff);
                                                }
                                                else if (regionItem.Start == "auto")
                                                {
                                                    autoEffects.EffectList.Add(eff);
                                                }
                                                else
                                                {
                                                    pressEffects.EffectList.Add(eff);
                                                }
                                            }
                                            count++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Empty groups are left out; when both groups are present, "on press" comes first.
                if (pressEffects.EffectList.Any())
                {
                    itemCollection.Add(pressEffects);
                }
                if (autoEffects.EffectList.Any())
                {
                    itemCollection.Add(autoEffects);
                }
                // When no effect covers this LED, the tooltip is cancelled.
                if (count == 0)
                {
                    e.Handled = true;
                }
                else if(count>6)
                {
                    if (autoEffects.EffectList.Count == 1)
                    {
                        // When auto holds a single entry, that group is dropped from the
                        // collection and the "more" line is appended to the on-press list instead.
                        itemCollection.RemoveAt(1);
                        pressEffects.EffectList.Add(new TooltipEffect { RemainingEffects = string.Format("{0} {1}", (count - 5), (string)Application.Current.FindResource("CHROMASTUDIO_TOOLTIP_MORE_EFFECTS")) ,ShowRemainig = true});
                    }
                    else if (autoEffects.EffectList.Count > 1)
                    {
                        TooltipEffect objEff= autoEffects.EffectList.Last();
                        autoEffects.EffectList.Remove(objEff);
                        autoEffects.EffectList.Add(new TooltipEffect { RemainingEffects = string.Format("{0} {1}", (count - 5), (string)Application.Current.FindResource("CHROMASTUDIO_TOOLTIP_MORE_EFFECTS")) ,ShowRemainig=true });
                    }
                    else if(autoEffects.EffectList.Count ==0)
                    {
                        TooltipEffect objEff = pressEffects.EffectList.Last();
                        pressEffects.EffectList.Remove(objEff);
                        pressEffects.EffectList.Add(new TooltipEffect { RemainingEffects = string.Format("{0} {1}", (count - 5), (string)Application.Current.FindResource("CHROMASTUDIO_TOOLTIP_MORE_EFFECTS")) ,ShowRemainig=true});
                    }
                }
                // The tooltip's content comes from the shared KeyToolTipPanel resource, and the
                // first child of its STPanel must be the ListBox that shows the groups.
                var objStackPanel = (StackPanel)UtilityFunctions.FindChild(((StackPanel)this.FindResource("KeyToolTipPanel")), "STPanel");
                if (objStackPanel != null)
                {
                    var itemListbox = objStackPanel.Children[0] as ListBox;
                    if (itemListbox != null)
                    {
                        itemListbox.ItemsSource = itemCollection;
                    }
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Opens a window that allows user to Import profiles from ChromaVision
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rzAvatarPopItem_ImportProfile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The profile actions popup is closed before the window opens.
                rzProfileActionsPop.IsOpen = false;
                LightpacImportWindow.MainWindow objImportWindow = new LightpacImportWindow.MainWindow();
                objImportWindow.Owner = System.Windows.Application.Current.MainWindow;
                // The lambda reads IsProfilesImported only when the window closes, so it sees the
                // result of the user's session.
                objImportWindow.Closed += (s, args) => ObjImportWindow_Closed(s, args, objImportWindow.IsProfilesImported);
                SetPositionOnScreenAndDisplayOverlay(objImportWindow);
                // Show is non-modal, so this handler returns at once and the reload happens later
                // in the Closed handler.
                objImportWindow.Show();
            }
            catch (Exception ex)
            {
                // Failures are logged with the current device name, preferring the inner exception
                // when one exists.
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + (ex.InnerException ?? ex).ToString());
            }
        }

        private async void ObjImportWindow_Closed(object sender, EventArgs e, bool isProfilesImported)
        {
            if (isProfilesImported)
            {
                // The light packs are reloaded only after a successful import; the async void
                // handler does not block the UI thread while it waits.
                await (DataContext as ChromaStudioViewModel.ChromaStudioVM).ReloadLightPacsIntoModel();
            }
        }

        /// <summary>
        /// Opens a window that allows user to Export profiles to ChromaVision
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rzAvatarPopItem_ExportProfile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                rzProfileActionsPop.IsOpen = false;
                var objWindow = new LightpacExportWindow.MainWindow();
                // The profile to export travels in the clicked Button's Tag.
                objWindow.ActiveProfile = (sender as Button).Tag as LightingStudioProfile;
                objWindow.Owner = System.Windows.Application.Current.MainWindow;
                SetPositionOnScreenAndDisplayOverlay(objWindow);
                objWindow.Show();
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + (ex.InnerException ?? ex).ToString());
            }
        }

        private void SetPositionOnScreenAndDisplayOverlay(Window window)
        {
            // PointToScreen returns device pixels; TransformFromDevice converts them to the
            // device-independent units that Window.Top and Left use.
            Point MainWindowScreenCoordinates = Application.Current.MainWindow.PointToScreen(new Point(0, 0));
            Point PresentationsSourceScreenCoordinates = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformFromDevice.Transform(MainWindowScreenCoordinates);

            //Locating the exportwindow / importwindow on center of the screen
            window.Top = (Application.Current.MainWindow.ActualHeight / 2) - (window.Height / 2) + PresentationsSourceScreenCoordinates.Y;
            // Example: main window at (100, 50) and 800 by 600, dialog 400 by 300, gives Top 300 -
            // 150 + 50 = 200 and Left 400 - 200 + 100 = 300.
            window.Left = (Application.Current.MainWindow.ActualWidth / 2) - (window.Width / 2) + PresentationsSourceScreenCoordinates.X;

            //Showing overlay
            Border overlayBorder = (Border)Application.Current.MainWindow.FindName("profilesOverlayBorder");
            // The overlay is shown only if the main window has an element named
            // profilesOverlayBorder.
            if (overlayBorder != null)
            {
                overlayBorder.Visibility = Visibility.Visible;
            }
        }

        private void KeyboardIcon_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //e.Handled so that the device doesn't flicker when hovered upon this.
            e.Handled = true;
        }

        /// <summary>
        /// Handle ctrl + mouse wheel to zoom
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainGridLS_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Ctrl with the wheel zooms; wheel-up asks GetNewZoomLevel for the next level in, and
            // wheel-down for the next level out.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                int zoomLeveltoSet = 100;
                if (e.Delta > 0)
                {
                    zoomLeveltoSet = GetNewZoomLevel(true);
                }
                else
                {
                    zoomLeveltoSet = GetNewZoomLevel(false);
                }
                // A -1 from GetNewZoomLevel passes through here and is ignored by ChangeZoomLevel.
                ChangeZoomLevel(zoomLeveltoSet);
                // Marked handled so the wheel does not also scroll the view.
                e.Handled = true;
                return;
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))//shift for horizontal scroll
            {
                // Shift turns the vertical wheel delta into horizontal scrolling; with no modifier
                // key the event is left unhandled for normal scrolling.
                ScrollHorizontal(e.Delta);
                e.Handled = true;
            }
        }
    }
}
