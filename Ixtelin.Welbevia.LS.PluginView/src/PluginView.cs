/*
 * Handles keyboard and mouse input on the lighting editor surface: removing effects, rubber-band
 * and double-click LED selection, panning, and dragging device layout positions. MouseDown records
 * the press point and captures the mouse. MouseMove either pans, resizes the selection rectangle,
 * or hands off to positioning, depending on the ToolBarState read from the ChromaStudioVM
 * DataContext. MouseUp applies the selection to the selected effect, records an undo entry when a
 * positioning drag ended, and resets per-gesture state. The fields mouseDown, mouseDownPos and
 * lastDragPoint carry one gesture across these three handlers, and undo snapshots are deep copies
 * of the selected profile's DevicePositions list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.ChromaStudio.ControlInterface;
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.CS.Common;
using Ixtelin.Welbevia.CustomProperties;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.LS.PluginView
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;

    /// <summary>
    /// PluginView
    /// </summary>
    public partial class PluginView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        #region Control Events      
        /// <summary>
        /// Delete and Backspace remove the effect only when at least one selection group holds
        /// LEDs; in every other case the key is left unhandled.
        /// </summary>
        private void gridPluginDisplay_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if ((e.Key == System.Windows.Input.Key.Delete) || (e.Key == System.Windows.Input.Key.Back))
            {
                if (this.GetAllSelectedLeds().Any(q => q.LEDs.Any()))
                {
                    this.RemoveEffect();
                    e.Handled = true;
                }
            }
        }

        private void canvasItems_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a double click triggers quick selection here; single clicks are left unhandled.
            if (e.ClickCount == 2)
            {
                this.HighlightLEDs();
                e.Handled = true;
            }
        }

        private void mainGridLS_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.mouseDown = true;
            this.mouseDownPos = e.GetPosition(this.mainGridLS);
            this.lastDragPoint = new Nullable<System.Windows.Point>(mouseDownPos);
            // Capture keeps move and up events coming to mainGridLS even when the pointer leaves
            // it, so the gesture ends in mainGridLS_MouseUp, which releases the capture.
            this.mainGridLS.CaptureMouse();

            // The rectangle collapses to zero size at the press point and MouseMove grows it from
            // there, so a double click without dragging gives HighlightLEDs a point-sized area at
            // the click.
            System.Windows.Controls.Canvas.SetLeft(this.rectSelection, mouseDownPos.X);
            System.Windows.Controls.Canvas.SetTop(this.rectSelection, mouseDownPos.Y);
            this.rectSelection.Width = 0;
            this.rectSelection.Height = 0;

            // Move and Eyedropper still resize the rectangle in MouseMove but keep it hidden.
            if (((ChromaStudioVM)(this.DataContext)).ToolBarState != ToolBarState.Move && ((ChromaStudioVM)(this.DataContext)).ToolBarState != ToolBarState.Eyedropper)
                this.rectSelection.Visibility = Visibility.Visible;

            // Positioning mode records the layout of devices not yet listed in DevicePositions
            // before any drag can change it.
            if (((ChromaStudioVM)(this.DataContext)).ToolBarState == ToolBarState.Positioning)
                this.CalculateDevicePositions(canvasItems);

            if ((e.ClickCount == 2) && (((ChromaStudioVM)(this.DataContext)).ToolBarState == ToolBarState.Select))
            {
                HighlightLEDs();
            }
        }

        // Recursively find controls and set only layer0 positions
        private void CalculateDevicePositions(Canvas userControlItems)
        {
            // Every child must be a UserControl implementing ControlInterface, because both casts
            // in this loop are direct.
            foreach (System.Windows.Controls.UserControl child in userControlItems.Children)
            {
                // The key is the Product_ID and Edition_ID pair only; an existing entry is never
                // updated, so the first recorded position for a device stays. StripNumber is
                // stored but not compared.
                if (!((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.DevicePositions.Any(q => q.Product_ID == System.Convert.ToUInt16(child.GetValue(LED.ProductId)) && q.Edition_ID == System.Convert.ToUInt16(child.GetValue(Ixtelin.Welbevia.CustomProperties.LED.EditionID))))
                {
                    DeviceInfo strDeviceInfo = new DeviceInfo();

                    ushort Product_ID = System.Convert.ToUInt16(child.GetValue(Ixtelin.Welbevia.CustomProperties.LED.ProductId));
                    ushort Edition_ID = System.Convert.ToUInt16(child.GetValue(Ixtelin.Welbevia.CustomProperties.LED.EditionID));
                    ushort StripNum = System.Convert.ToUInt16(child.GetValue(Ixtelin.Welbevia.CustomProperties.LED.StripNumber));
                    DevPos point = new DevPos();
                    // The position stored is whatever the control reports through GetPositioning.
                    point = ((ControlInterface)child).GetPositioning();

                    strDeviceInfo.Product_ID = Product_ID;
                    strDeviceInfo.Edition_ID = Edition_ID;
                    strDeviceInfo.StripNumber = StripNum;
                    strDeviceInfo.DevicePosition = point;

                    ((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.DevicePositions.Add(strDeviceInfo);
                }

                // Product types 5 and 11 with a non-empty cnvMousePlacement canvas are walked
                // recursively, so a control nested inside them is recorded as well. Both branches
                // do the same work.
                if ((System.Convert.ToUInt32(child.GetValue(Ixtelin.Welbevia.CustomProperties.LED.ProductType)) == 5) && (((Canvas)(child.FindName("cnvMousePlacement")) != null) && ((Canvas)(child.FindName("cnvMousePlacement"))).Children != null) && (((Canvas)(child.FindName("cnvMousePlacement"))).Children.Count > 0))
                {
                    Canvas mousePlacementCanvas = (Canvas)child.FindName("cnvMousePlacement");
                    this.CalculateDevicePositions(mousePlacementCanvas);
                }
                else if ((System.Convert.ToUInt32(child.GetValue(Ixtelin.Welbevia.CustomProperties.LED.ProductType)) == 11) && (((Canvas)(child.FindName("cnvMousePlacement")) != null) && ((Canvas)(child.FindName("cnvMousePlacement"))).Children != null) && (((Canvas)(child.FindName("cnvMousePlacement"))).Children.Count > 0))
                {
                    Canvas mousePlacementCanvas = (Canvas)child.FindName("cnvMousePlacement");
                    this.CalculateDevicePositions(mousePlacementCanvas);
                }
            }
        }

        // Quick selection
        private void HighlightLEDs()
        {
            // The area is the current rectSelection bounds, which after a plain double click has
            // zero width and height at the click point.
            Rect rectSelectionArea = new Rect(System.Windows.Controls.Canvas.GetLeft(this.rectSelection), System.Windows.Controls.Canvas.GetTop(this.rectSelection), this.rectSelection.Width, this.rectSelection.Height);
            System.Windows.Shapes.Path clickedLED = null;
            foreach (System.Windows.Controls.UserControl ctrl in this.canvasItems.Children)
            {
                Rect rect = new Rect(System.Windows.Controls.Canvas.GetLeft(ctrl), System.Windows.Controls.Canvas.GetTop(ctrl), ctrl.ActualWidth, ctrl.ActualHeight);
                // A control's bounds are its Canvas Left/Top plus its ActualWidth and
                // ActualHeight.
                if (rectSelectionArea.IntersectsWith(rect))
                {
                    // CheckClickedLED receives the control's offset and the area and returns the
                    // LED path that was hit, or null, so the first control that reports a hit ends
                    // the search.
                    clickedLED = ((ControlInterface)ctrl).CheckClickedLED(System.Windows.Controls.Canvas.GetLeft(ctrl), System.Windows.Controls.Canvas.GetTop(ctrl), rectSelectionArea);
                    if (clickedLED != null) break; //No other control need to be checked
                }
            }

            // When no LED was hit, nothing is highlighted and the quick selections are not
            // refreshed.
            if (clickedLED != null)
            {
                //Check which devices have the same clicked effect
                foreach (System.Windows.Controls.UserControl ctrl in this.canvasItems.Children)
                {
                    ((ControlInterface)ctrl).HighlightSameEffectLED(clickedLED);
                }
                // Runs once, after every control has highlighted the LEDs that share the clicked
                // LED's effect.
                this.UpdateQuickSelections();
               
            }
        }

        private void mainGridLS_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.mouseDown = false;
            this.mainGridLS.ReleaseMouseCapture();
            // Clearing lastDragPoint stops MouseMove from panning until the next press.
            this.lastDragPoint = null;

            // The selection is applied only when a profile has a selected effect that is not the
            // main group.
            if (((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile != null && ((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect != null && (((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.IsMainGroup == false))
            {

                // In Select mode, a rectangle that hit a plugin updates the LED selection, and the
                // effect's Properties are then rebuilt from the LEDs on canvasItems.
                if (objSelectionHelper.CheckClickOnPlugin(canvasItems, rectSelection) &&
                   ((ChromaStudioVM)(this.DataContext)).ToolBarState == ToolBarState.Select
                    )
                {
                    objSelectionHelper.CheckPluginSelection(canvasItems, rectSelection, e.GetPosition(sender as Grid)
                                                            , ((ChromaStudioVM)(this.DataContext)).ToolBarState);

                    ((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = objEffectMapping.LoadEffectsFromLED(canvasItems, this.DataContext);
                }


                // With C# precedence this reads Move || (Eyedropper && Properties != null): in
                // Move mode it runs whatever Properties holds.
                if (((ChromaStudioVM)(this.DataContext)).ToolBarState == ToolBarState.Move || ((ChromaStudioVM)(this.DataContext)).ToolBarState == ToolBarState.Eyedropper
                    && ((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.Properties != null)
                {
                    CopyProperties(((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect, ((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect);
                }
            }

            // A right-button release in Select mode opens the LED context menu at the pointer
            // position relative to the grid.
            if (e.ChangedButton == MouseButton.Right && ((ChromaStudioVM)(this.DataContext)).ToolBarState == ToolBarState.Select)
            {
                // Right CLick Context Menu
                System.Windows.Point tempPoint = Mouse.GetPosition(sender as Grid);
                ShowLEDContextMenu(tempPoint);
            }

            this.rectSelection.Visibility = Visibility.Collapsed;
            System.Windows.Point mousePos = e.GetPosition(this.mainGridLS);

            // Per-gesture keyboard state is reset on canvasItems at every release, whichever tool
            // is active.
            objSelectionHelper.ResetKeyboardControl(canvasItems);
            // The gesture ends here, so lights toggled with Ctrl can be toggled again by the next
            // one.
            UtilityFunctions.FindVisualChildren<System.Windows.Shapes.Path>(canvasItems).ToList().ForEach(p => p.SetValue(LED.IsControlPressed, false));

            // isInDrag marks a positioning drag. The undo snapshot is taken before
            // UpdatePositioningAfterDrag runs, so undoing restores DevicePositions as it stood at
            // that moment.
            if (this.objPositioning.isInDrag == true)
            {
                try
                {
                    List<DeviceInfo> strDeviceInfo = this.GetDevicePositionsCopy();
                    this.UndoRedoPositioning(strDeviceInfo, false);
                }
                catch (Exception ex)
                {
                    // A failure is only logged; releasing resources, clearing IsCommitted and the
                    // position update still run.
                    Ixtelin.Welbevia.Logging.RzLogger.WriteLine("Exception in UndoRedoPositioning" + System.Environment.NewLine + ex.ToString());
                }
                objPositioning.ReleasinResourcesOnMouseUp();
                ((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.IsCommitted = false;
                objPositioning.UpdatePositioningAfterDrag(canvasItems, this.DataContext);
            }
            // Quick selections are refreshed after every mouse release, not only after a change.
            this.UpdateQuickSelections();
        }

        /// <summary>
        /// DeepCopy copies the list, then each DevicePosition is replaced by its Clone, matched by
        /// index; this relies on the copy having the same count as the source.
        /// </summary>
        private List<DeviceInfo> GetDevicePositionsCopy()
        {
            List<DeviceInfo> listClone = UtilityFunctions.DeepCopy<List<DeviceInfo>>(((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.DevicePositions);
            for (int i = 0; i < ((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.DevicePositions.Count; i++)
            {
                listClone[i].DevicePosition = ((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.DevicePositions[i].DevicePosition.Clone();
            }
            return listClone;
        }

        /// <summary>
        /// With apply false, pushes an action that later restores the given snapshot. With apply
        /// true, it first pushes an action that returns to the current state, so undo and redo keep
        /// alternating, then installs the snapshot, re-lays the canvas and repairs mouse nesting.
        /// </summary>
        private void UndoRedoPositioning(List<DeviceInfo> devicePositions, bool apply)
        {
            if (apply == true)
            {
                List<DeviceInfo> listClone = GetDevicePositionsCopy();
                // The copy must be taken before DevicePositions is replaced below, or the pushed
                // action would point back to the new state.
                UndoMethods.UndoRedoManager.Instance().Push<PluginView>((PluginView a) => UndoRedoPositioning(listClone, true), this, String.Empty);
                ((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.DevicePositions = devicePositions;
                // SetPositioning lays out controls from the new list, and SetMousePosition runs
                // after it so nesting matches the updated positions.
                objPositioning.SetPositioning(canvasItems, this.DataContext);

                SetMousePosition();
            }
            else
            {
                UndoMethods.UndoRedoManager.Instance().Push<PluginView>((PluginView a) => UndoRedoPositioning(devicePositions, true), this, string.Empty);
            }
        }

        /// <summary>
        /// With a mouse device (type 5 or 11) and a type 1 device at Z 1 in the profile, the type 1
        /// control is nested into the mouse's cnvMousePlacement canvas. Otherwise, a control nested
        /// there is moved back to canvasItems when the profile says Z 0.
        /// </summary>
        private void SetMousePosition()
        {
            if (((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.DevicePositions.Any(p => p.Type == 5) || ((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.DevicePositions.Any(p => p.Type == 11))
            {
                if (((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.DevicePositions.Any(p => p.Type == 1 && p.DevicePosition.Z == 1))
                {
                    // Only the first matching mouse entry and the first matching type 1 entry are
                    // used, even if the profile lists several.
                    DeviceInfo currentMouse = ((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.DevicePositions.First(p => p.Type == 5 || p.Type == 11);
                    DeviceInfo mousePad = ((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.DevicePositions.First(p => p.Type == 1 && p.DevicePosition.Z == 1);

                    System.Windows.Controls.UserControl layerZ0MousePad = null;
                    System.Windows.Controls.UserControl layerZ0MouseMat = null;

                    foreach (System.Windows.Controls.UserControl userControl in canvasItems.Children)
                    {
                        // Controls are matched by Product_ID and Edition_ID. layerZ0MouseMat
                        // receives the control of the mouse entry and layerZ0MousePad that of the
                        // type 1 entry; when several controls match, the last one wins.
                        if ((Convert.ToUInt16(userControl.GetValue(LED.ProductId)) == currentMouse.Product_ID && Convert.ToUInt16(userControl.GetValue(LED.EditionID)) == currentMouse.Edition_ID))
                        {
                            layerZ0MouseMat = userControl;
                        }
                        else if ((Convert.ToUInt16(userControl.GetValue(LED.ProductId)) == mousePad.Product_ID && Convert.ToUInt16(userControl.GetValue(LED.EditionID)) == mousePad.Edition_ID))
                        {
                            layerZ0MousePad = userControl;
                        }
                    }

                    if (layerZ0MouseMat != null && layerZ0MousePad != null)
                    {

                        System.Windows.Controls.Canvas layerCanvas = layerZ0MouseMat.FindName("cnvMousePlacement") as System.Windows.Controls.Canvas;
                        // The visual parent must be a Canvas; when it is not, nothing is moved.
                        System.Windows.Controls.Canvas layerZ0Canvas = VisualTreeHelper.GetParent(layerZ0MousePad) as System.Windows.Controls.Canvas;

                        if (layerZ0Canvas != null)
                        {
                            // Removing before adding is needed because a WPF element can have only
                            // one parent, and Add throws for an element that still has one.
                            layerZ0Canvas.Children.Remove(layerZ0MousePad);
                            layerCanvas.Children.Add(layerZ0MousePad);

                            // Left and Top of 0 place the nested control at the origin of the
                            // mouse's placement canvas, and ZIndex 3 draws it above the canvas's
                            // other children.
                            layerZ0MousePad.SetValue(System.Windows.Controls.Canvas.LeftProperty, Convert.ToDouble("0"));
                            layerZ0MousePad.SetValue(System.Windows.Controls.Canvas.TopProperty, Convert.ToDouble("0"));

                            layerZ0MouseMat.Opacity = 1;
                            layerZ0MousePad.Opacity = 1;

                            System.Windows.Controls.Panel.SetZIndex(layerZ0MousePad, 3);
                            return;
                        }
                    }
                    // Whenever a type 1 entry at Z 1 exists, the method ends here, even when
                    // nesting did not happen, and the unnesting path below is skipped.
                    return;
                }
            }

            // Unnesting path, reached when no mouse entry or no type 1 entry at Z 1 exists.
            System.Windows.Controls.UserControl Placed = null;
            System.Windows.Controls.UserControl layerZeroMouse = null;

            // Check next position of mouse
            foreach (System.Windows.Controls.UserControl userControl in canvasItems.Children)
            {
                // The last mouse control whose placement canvas has children is used. The direct
                // cast means type 5 and 11 controls must define cnvMousePlacement.
                if (Convert.ToUInt16(userControl.GetValue(LED.ProductType)) == 5 || Convert.ToUInt16(userControl.GetValue(LED.ProductType)) == 11)
                {
                    if (((System.Windows.Controls.Canvas)userControl.FindName("cnvMousePlacement")).Children.Count > 0)
                    {
                        Placed = userControl;
                    }
                }
            }

            if (Placed != null)
            {
                // Only the first nested child is considered, and it becomes null if it is not a
                // UserControl.
                layerZeroMouse = ((System.Windows.Controls.Canvas)Placed.FindName("cnvMousePlacement")).Children[0] as System.Windows.Controls.UserControl;
            }

            if (layerZeroMouse != null)
            {
                ushort Pid = Convert.ToUInt16(layerZeroMouse.GetValue(LED.ProductId));
                ushort Eid = Convert.ToUInt16(layerZeroMouse.GetValue(LED.EditionID));

                var mousePad = ((ChromaStudioVM)(this.DataContext)).StudioModel.SelectedLightingProfile.DevicePositions.FirstOrDefault(p => p.Type == 1 && p.Product_ID == Pid && p.Edition_ID == Eid);

                // The control moves back only when the profile says Z 0 while the control itself
                // still reports Z 1, that is, when the two disagree.
                if (mousePad != null && mousePad.DevicePosition.Z == 0 && ((ControlInterface)layerZeroMouse).GetPositioning().Z == 1)
                {
                    ((System.Windows.Controls.Canvas)Placed.FindName("cnvMousePlacement")).Children.RemoveAt(0);

                    if (canvasItems != null)
                    {
                        // After returning to canvasItems, the whole canvas is positioned again
                        // from the profile.
                        canvasItems.Children.Add(layerZeroMouse);
                        objPositioning.SetPositioning(canvasItems, this.DataContext);
                    }
                }
            }   
        }

        private void mainGridLS_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Point mousePosition = e.GetPosition(this.mainGridLS);

            if (this.mouseDown)
            {
                // Holding Space or H while pressed pans instead of selecting, using lastDragPoint
                // set by MouseDown.
                if (System.Windows.Input.Keyboard.IsKeyDown(Key.Space) || System.Windows.Input.Keyboard.IsKeyDown(Key.H))
                {
                    if (this.lastDragPoint.HasValue)
                    {
                        PanCanvas(mousePosition);
                        e.Handled = true;
                    }
                }
                else if (((ChromaStudioVM)(this.DataContext)).ToolBarState == ToolBarState.Select || ((ChromaStudioVM)(this.DataContext)).ToolBarState == ToolBarState.Move || ((ChromaStudioVM)(this.DataContext)).ToolBarState == ToolBarState.Eyedropper)
                {

                    // Keeps width and height positive for a drag in any direction. Pressing at
                    // (100,50) and moving to (40,80) gives Left 40 and Width 60, and Top 50 and
                    // Height 30.
                    if (this.mouseDownPos.X < mousePosition.X)
                    {
                        Canvas.SetLeft(this.rectSelection, this.mouseDownPos.X);
                        this.rectSelection.Width = mousePosition.X - mouseDownPos.X;
                    }
                    else
                    {
                        Canvas.SetLeft(this.rectSelection, mousePosition.X);
                        this.rectSelection.Width = mouseDownPos.X - mousePosition.X;
                    }

                    if (this.mouseDownPos.Y < mousePosition.Y)
                    {
                        Canvas.SetTop(this.rectSelection, this.mouseDownPos.Y);
                        this.rectSelection.Height = mousePosition.Y - mouseDownPos.Y;
                    }
                    else
                    {
                        Canvas.SetTop(this.rectSelection, mousePosition.Y);
                        this.rectSelection.Height = mouseDownPos.Y - mousePosition.Y;
                    }


                    // Each resize passes the pointer to the active tool's operation.
                    SelectToolbarOperation(mousePosition);
                    e.Handled = true;
                }
                else if (((ChromaStudioVM)(this.DataContext)).ToolBarState == ToolBarState.Positioning)
                {
                    // Positioning drags are handed entirely to objPositioning.
                    objPositioning.Control_MouseMove(sender, e);
                    e.Handled = true;
                }

            }
            else
            {
                // Without a pressed button, Move and Eyedropper still receive hover positions.
                if (((ChromaStudioVM)(this.DataContext)).ToolBarState == ToolBarState.Move || ((ChromaStudioVM)(this.DataContext)).ToolBarState == ToolBarState.Eyedropper)
                    SelectToolbarOperation(mousePosition);
            }
        }

        /// <summary>
        /// The same flag goes to all five targets, so true sets IsMoveToolDisabled to true while
        /// enabling the panel and the other three controls.
        /// </summary>
        private void ChangeControlsState(bool state)
        {
            // The view model flags are set only when the DataContext is a ChromaStudioVM, and the
            // three controls below are updated in every case.
            if (this.DataContext != null && this.DataContext is ChromaStudioVM)
            {
                ((ChromaStudioVM)DataContext).IsMoveToolDisabled = state;
                ((ChromaStudioVM)DataContext).PropertiesPanelEnabled = state;
            }
            this.cmbQuickSelections.IsEnabled = state;
            this.cmbLightPac.IsEnabled = state;
            this.btnActions.IsEnabled = state;
        }
        #endregion
    }
}
