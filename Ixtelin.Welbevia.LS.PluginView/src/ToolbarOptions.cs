/*
 * Maps a selection rectangle drawn over a centred device canvas onto individual LED shapes and
 * updates their selection flag, stroke and z-order. Devices are the visible Canvas elements
 * flagged IsParentCanvas under parentCanvas. Each method first tests the rectangle against a
 * device's bounds, shifted by the grid-to-canvas centring offset, and only then tests that
 * device's LED Paths, whose position is rebuilt through CalculateLeft and CalculateTop.
 * SelectItems calls the private CheckClickOnPlugin first and returns early when no device is
 * touched, and DoubleClickSelectItems hands the first LED hit to EffectsMapping. Selection is kept
 * in attached LED properties on each Path, so it persists between calls.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.CustomProperties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Contract.Common;
using Path = System.Windows.Shapes.Path;

namespace Ixtelin.Welbevia.LS.PluginView
{
    public class ToolbarOptions
    {
        /// <summary>
        /// Finds the first LED, in device order and then LED order, whose computed bounds overlap
        /// the rectangle or contain it, and passes it with the device list to
        /// HighlightSameEffectLED; if no LED is hit nothing happens. The geometry matches
        /// SelectItems, except that a non-region LED's top is centred directly from its parent
        /// canvas height instead of through CalculateTop.
        /// </summary>
        public void DoubleClickSelectItems(Grid objGrid, Canvas parentCanvas, Rectangle area, EffectsMapping objEffect)
        {
            Rect selectRect = new Rect(Canvas.GetLeft(area), Canvas.GetTop(area), area.Width, area.Height);
            // The query is deferred, so the visual tree is searched again each time devices is
            // enumerated.
            var devices = UtilityFunctions.FindVisualChildren<Canvas>(parentCanvas).Where(p => p.Visibility == Visibility.Visible && Convert.ToBoolean(p.GetValue(LED.IsParentCanvas)));

            // The device canvas is centred horizontally in the grid, so half the width difference
            // converts canvas X to grid X; for example, a grid 1000 wide and a canvas 800 wide
            // give offset 100, so a device at Left 50 starts at X 150. No vertical offset is added
            // to device rectangles.
            var offset = (objGrid.ActualWidth - parentCanvas.ActualWidth) / 2;
            foreach (Canvas control in devices)
            {
                var controlArea = new Rect();
                // A keypad's device canvas sits inside another positioned canvas, so that parent's
                // Left and Top are added; other devices use only their own Left and Top.
                if (Convert.ToInt16(((Canvas)control.Parent).GetValue(LED.ProductType)) != (int)DeviceType.Keypad)
                {
                    controlArea = new Rect(offset + Canvas.GetLeft(control), Canvas.GetTop(control), control.Width, control.Height);
                }
                else
                {
                    controlArea = new Rect(offset + Canvas.GetLeft(control) + Canvas.GetLeft((Canvas)control.Parent), Canvas.GetTop(control) + Canvas.GetTop((Canvas)control.Parent), control.Width, control.Height);
                }
                if (selectRect.IntersectsWith(controlArea))
                {
                    List<Path> allDeviceLED = new List<Path>();
                    DeviceInstance deviceInstance = GetDeviceInstance(Convert.ToUInt16(control.GetValue(LED.ProductId)));
                    // Region-based devices keep their LEDs inside WrapPanels, so Paths are
                    // gathered from every WrapPanel's visual tree; other devices take only the LED
                    // Paths that are direct children of the device canvas.
                    if (deviceInstance.IsRegionBased)
                    {
                        foreach (WrapPanel wrapPannel in UtilityFunctions.FindVisualChildren<WrapPanel>(control))
                        {
                            var wrapArea = new Rect(offset + Canvas.GetLeft(control), Canvas.GetTop(control) + Canvas.GetTop((Canvas)wrapPannel.Parent), control.Width + wrapPannel.ActualWidth, wrapPannel.ActualHeight);
                            UtilityFunctions.FindVisualChildren<Path>(wrapPannel).Where(c => Convert.ToBoolean(c.GetValue(LED.IsLEDProperty))).ToList().ForEach(p => allDeviceLED.Add(p));
                        }
                    }
                    else
                    {
                        allDeviceLED = control.Children.OfType<Path>().Where(c => Convert.ToBoolean(c.GetValue(LED.IsLEDProperty))).ToList();
                    }
                    foreach (Path objLED in allDeviceLED)
                    {
                        // The LED's X is the centring offset plus its own Canvas.Left plus the
                        // position of its containing canvas returned by CalculateLeft.
                        double actualLedLeft = offset + Canvas.GetLeft(objLED) + CalculateLeft(objLED.Parent as Canvas, objLED, devices, parentCanvas.ActualWidth);
                        double actualLedTop;
                        // For region-based devices the LED's own Top is not used; the top of the
                        // canvas holding its WrapPanel, plus the vertical centring gap, is taken
                        // instead.
                        if (deviceInstance.IsRegionBased)
                            actualLedTop = Canvas.GetTop((Canvas)((WrapPanel)((Canvas)objLED.Parent).Parent).Parent) + CalculateTop(parentCanvas, objLED.Parent as Canvas);
                        else
                            actualLedTop = Canvas.GetTop(objLED) + ((parentCanvas.ActualHeight - (objLED.Parent as Canvas).ActualHeight) / 2);

                        var ledArea = new Rect(actualLedLeft, actualLedTop, objLED.Width, objLED.Height);
                        if (selectRect.IntersectsWith(ledArea) || ledArea.Contains(selectRect))
                        {
                            objEffect.HighlightSameEffectLED(devices, objLED);
                            // Only the first LED hit is highlighted, because the return ends both
                            // loops.
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This funations selects all plugin control which are fully or partially inside the selection rectangle.
        /// </summary>
        public bool SelectItems(Grid objGrid, Canvas parentCanvas, Rectangle area, bool fromGrid)
        {
            // The result is false when the rectangle touches no device or when an exception is
            // caught, and true when the device loop runs to its end.
            var isNoneSelected = true;
            try
            {
                // This early exit leaves every LED as it was, so a click on empty space keeps the
                // current selection.
                if (CheckClickOnPlugin(objGrid, parentCanvas, area) == false)
                    return false;

                Rect selectRect = new Rect(Canvas.GetLeft(area), Canvas.GetTop(area), area.Width, area.Height);
                var devices = UtilityFunctions.FindVisualChildren<Canvas>(parentCanvas).Where(p => p.Visibility == Visibility.Visible && Convert.ToBoolean(p.GetValue(LED.IsParentCanvas)));

                var offset = (objGrid.ActualWidth - parentCanvas.ActualWidth) / 2;

                foreach (Canvas control in devices)
                {
                    var controlArea = new Rect();
                    if (Convert.ToInt16(((Canvas)control.Parent).GetValue(LED.ProductType)) != (int)DeviceType.Keypad)
                    {
                        controlArea = new Rect(offset + Canvas.GetLeft(control), Canvas.GetTop(control), control.Width, control.Height);
                    }
                    else
                    {
                        controlArea = new Rect(offset + Canvas.GetLeft(control) + Canvas.GetLeft((Canvas)control.Parent), Canvas.GetTop(control) + Canvas.GetTop((Canvas)control.Parent), control.Width, control.Height);
                    }

                    if (selectRect.IntersectsWith(controlArea))
                    {
                        List<Path> allDeviceLED = new List<Path>();
                        DeviceInstance deviceInstance = GetDeviceInstance(Convert.ToUInt16(control.GetValue(LED.ProductId)));
                        if (deviceInstance.IsRegionBased)
                        {
                            foreach (WrapPanel wrapPannel in UtilityFunctions.FindVisualChildren<WrapPanel>(control))
                            {
                                var wrapArea = new Rect(offset + Canvas.GetLeft(control), Canvas.GetTop(control) + Canvas.GetTop((Canvas)wrapPannel.Parent), control.Width + wrapPannel.ActualWidth, wrapPannel.ActualHeight);
                                UtilityFunctions.FindVisualChildren<Path>(wrapPannel).Where(c => Convert.ToBoolean(c.GetValue(LED.IsLEDProperty))).ToList().ForEach(p => allDeviceLED.Add(p));
                            }
                        }
                        else
                        {
                            allDeviceLED = control.Children.OfType<Path>().Where(c => Convert.ToBoolean(c.GetValue(LED.IsLEDProperty))).ToList();
                        }
                        // Each LED of a touched device is tested on its own: a hit selects it, or
                        // toggles it under Ctrl, and a miss clears it unless Ctrl is held.
                        foreach (Path objLED in allDeviceLED)
                        {
                            double actualLedLeft = offset + Canvas.GetLeft(objLED) + CalculateLeft(objLED.Parent as Canvas, objLED, devices, parentCanvas.ActualWidth);
                            double actualLedTop = 0;
                            if (deviceInstance.IsRegionBased)
                                actualLedTop = Canvas.GetTop((Canvas)((WrapPanel)((Canvas)objLED.Parent).Parent).Parent) + CalculateTop(parentCanvas, objLED.Parent as Canvas);
                            else
                                actualLedTop = Canvas.GetTop(objLED) + CalculateTop(parentCanvas, objLED.Parent as Canvas);

                            var ledArea = new Rect(actualLedLeft, actualLedTop, objLED.Width, objLED.Height);
                            if (selectRect.IntersectsWith(ledArea) || ledArea.Contains(selectRect))
                            {
                                // With Ctrl held, a light is toggled. IsControlPressed marks that
                                // the light was already toggled in this gesture, so repeated calls
                                // while dragging don't flip it back. The flag is cleared by a
                                // selection made without Ctrl and when the mouse is released.
                                if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                                {
                                    if (!Convert.ToBoolean(objLED.GetValue(LED.IsControlPressed)))
                                    {
                                        // In the toggle, a selected LED is cleared and its mapped
                                        // or unmapped stroke and z-order are restored, while an
                                        // unselected LED is selected, raised to z-index 2 and
                                        // given the selection stroke.
                                        if (Convert.ToBoolean(objLED.GetValue(LED.IsSelectedProperty)))
                                        {
                                            objLED.SetValue(LED.IsSelectedProperty, false);
                                            UpdateZIndex(objLED);
                                            // Keyboards treat external LEDs, whose stroke follows
                                            // IsMapped, differently from built-in keys, which get
                                            // one fixed stroke; keypads and addressable devices
                                            // follow IsMapped, and other product types keep their
                                            // stroke. The (uint) casts unbox, so ProductType on
                                            // the device canvas must hold a uint.
                                            if ((uint)control.GetValue(LED.ProductType) == (uint)DeviceType.Keyboard)
                                            {
                                                if ((bool)objLED.GetValue(LED.IsExternalLED))
                                                    objLED.Stroke = Convert.ToBoolean(objLED.GetValue(LED.IsMapped)) ? new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#415b00")) : new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#1E1E1E"));
                                                else
                                                    objLED.Stroke = new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#3B3B3B"));
                                            }
                                            else if ((uint)control.GetValue(LED.ProductType) == (uint)DeviceType.Keypad || (uint)control.GetValue(LED.ProductType) == (uint)DeviceType.ChromaAddressableDevice)
                                                objLED.Stroke = Convert.ToBoolean(objLED.GetValue(LED.IsMapped)) ? new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#415b00")) : new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#1E1E1E"));
                                        }
                                        else
                                        {
                                            objLED.SetValue(LED.IsSelectedProperty, true);
                                            Panel.SetZIndex(objLED, 2);
                                            if ((uint)control.GetValue(LED.ProductType) == (uint)DeviceType.Keyboard ||
                                               (uint)control.GetValue(LED.ProductType) == (uint)DeviceType.Keypad ||
                                               (uint)control.GetValue(LED.ProductType) == (uint)DeviceType.ChromaAddressableDevice)
                                                objLED.Stroke = new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#99E505"));
                                        }
                                        objLED.SetValue(LED.IsControlPressed, true);
                                    }
                                }
                                else
                                {
                                    // Without Ctrl, a hit selects the LED even if it was already
                                    // selected, so nothing is toggled.
                                    objLED.SetValue(LED.IsControlPressed, false);
                                    objLED.SetValue(LED.IsSelectedProperty, true);
                                    Panel.SetZIndex(objLED, 2);
                                    if ((uint)control.GetValue(LED.ProductType) == (uint)DeviceType.Keyboard ||
                                      (uint)control.GetValue(LED.ProductType) == (uint)DeviceType.Keypad ||
                                      (uint)control.GetValue(LED.ProductType) == (uint)DeviceType.ChromaAddressableDevice)
                                        objLED.Stroke = new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#99E505"));
                                }
                            }
                            else if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                            {
                                // A missed LED is cleared only when Ctrl is not held, so a Ctrl
                                // drag adds to the existing selection instead of replacing it.
                                objLED.SetValue(LED.IsSelectedProperty, false);
                                UpdateZIndex(objLED);
                                if ((uint)control.GetValue(LED.ProductType) == (uint)DeviceType.Keyboard)
                                {
                                    if ((bool)objLED.GetValue(LED.IsExternalLED))
                                        objLED.Stroke = Convert.ToBoolean(objLED.GetValue(LED.IsMapped)) ? new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#415b00")) : new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#1E1E1E"));
                                    else
                                        objLED.Stroke = new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#3B3B3B"));
                                }
                                else if ((uint)control.GetValue(LED.ProductType) == (uint)DeviceType.Keypad || (uint)control.GetValue(LED.ProductType) == (uint)DeviceType.ChromaAddressableDevice)
                                    objLED.Stroke = Convert.ToBoolean(objLED.GetValue(LED.IsMapped)) ? new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#415b00")) : new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#1E1E1E"));
                            }
                        }
                    }
                    else
                    {
                        // A device the rectangle does not touch has all its LEDs cleared, searched
                        // through the whole visual tree so that WrapPanel LEDs are included; with
                        // Ctrl held, selected LEDs are skipped and kept.
                        foreach (Path objLED in UtilityFunctions.FindVisualChildren<Path>(control).Where(c => Convert.ToBoolean(c.GetValue(LED.IsLEDProperty))))
                        {
                            if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                            {
                                if (Convert.ToBoolean(objLED.GetValue(LED.IsSelectedProperty)))
                                {
                                    continue;
                                }
                            }

                            // Under Ctrl this line is reached only by unselected LEDs, for which
                            // it just resets stroke and z-order.
                            objLED.SetValue(LED.IsSelectedProperty, false);
                            UpdateZIndex(objLED);

                            if ((uint)control.GetValue(LED.ProductType) == (uint)DeviceType.Keyboard)
                            {
                                if ((bool)objLED.GetValue(LED.IsExternalLED))
                                    objLED.Stroke = Convert.ToBoolean(objLED.GetValue(LED.IsMapped)) ? new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#415b00")) : new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#1E1E1E"));
                                else
                                    objLED.Stroke = new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#3B3B3B"));
                            }
                            if ((uint)control.GetValue(LED.ProductType) == (uint)DeviceType.Keypad || (uint)control.GetValue(LED.ProductType) == (uint)DeviceType.ChromaAddressableDevice)
                                objLED.Stroke = Convert.ToBoolean(objLED.GetValue(LED.IsMapped)) ? new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#415b00")) : new SolidColorBrush(UtilityFunctions.ConvertStringToColor("#1E1E1E"));
                        }
                    }
                }
                return isNoneSelected;
            }
            catch (Exception e)
            {
                // Any exception is shown in full in a message box and reported as false; LEDs
                // handled before the failure keep their new state.
                MessageBox.Show(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// This function update the Zindex of Path based on if it is Mapped or Unmapped.
        /// </summary>
        private void UpdateZIndex(Path objSingleLED)
        {
            // Unselected LEDs are layered by mapping, mapped at 1 and unmapped at 0, both below
            // the z-index 2 given to selected LEDs, so selected outlines draw over their
            // neighbours.
            if (Convert.ToBoolean(objSingleLED.GetValue(LED.IsMapped)))
            {
                Panel.SetZIndex(objSingleLED, 1);
            }
            else
            {
                Panel.SetZIndex(objSingleLED, 0);
            }
        }

        /// <summary>
        /// This function only for the Keyboard layout in canvas to adjust the LED left position.
        /// </summary>
        private double CalculateLeft(Canvas objCanvas, Path objPath, IEnumerable<Canvas> AllDevices, double parentCanvasWidth)
        {
            // An LED whose canvas is not a device canvas sits inside a WrapPanel. Its X is the
            // Left of the canvas holding the WrapPanel, plus that canvas's parent's Left, plus the
            // canvas's position inside the WrapPanel.
            if (Convert.ToBoolean(objCanvas.GetValue(LED.IsParentCanvas)) == false)
            {
                var translatedPoint = objCanvas.TransformToAncestor((WrapPanel)objCanvas.Parent).Transform(new Point(0, 0));//This transforms the canvas coordinate to the wrap panel so we can know exactly how far the canvas is from the left of that wrap panel.
                
                // With right-to-left flow the position is mirrored across the panel width; for
                // example, a panel 300 wide, a translated X of 40 and a path 20 wide give 300 - 40
                // - 20 = 240.
                if (((WrapPanel)objCanvas.Parent).FlowDirection == FlowDirection.RightToLeft)
                {
                    return Canvas.GetLeft((Canvas)((Canvas)((WrapPanel)objCanvas.Parent).Parent).Parent) + Canvas.GetLeft((Canvas)((WrapPanel)objCanvas.Parent).Parent) + (((WrapPanel)objCanvas.Parent).ActualWidth - translatedPoint.X - objPath.Width);
                }
                else
                {
                    return Canvas.GetLeft((Canvas)((Canvas)((WrapPanel)objCanvas.Parent).Parent).Parent) + Canvas.GetLeft((Canvas)((WrapPanel)objCanvas.Parent).Parent) + translatedPoint.X;
                }
            }
            else
            {
                // LEDs placed directly on a device canvas use that canvas's Left, plus its
                // parent's Left for a keypad, matching the device rectangles the callers build.
                if (Convert.ToInt16(((Canvas)objCanvas.Parent).GetValue(LED.ProductType)) != (int)DeviceType.Keypad)
                {
                    return Canvas.GetLeft(objCanvas);
                }
                return Canvas.GetLeft(objCanvas) + Canvas.GetLeft((Canvas)objCanvas.Parent);
            }
        }

        /// <summary>
        /// This function only for the Keyboard layout in canvas to adjust the LED Top position.
        /// </summary>
        private double CalculateTop(Canvas parentCanvas, Canvas objCanvas)
        {
            // Returns the vertical centring gap between parentCanvas and the device. For LEDs in a
            // WrapPanel the device is the WrapPanel's grandparent canvas; otherwise it is the
            // LED's own canvas. For example, a canvas 600 high and a device 400 high give 100.
            if (Convert.ToBoolean(objCanvas.GetValue(LED.IsParentCanvas)) == false)
            {
                return (parentCanvas.ActualHeight - ((Canvas)((Canvas)((WrapPanel)objCanvas.Parent).Parent).Parent).ActualHeight) / 2;
            }
            else
            {
                return (parentCanvas.ActualHeight - objCanvas.ActualHeight) / 2;
            }
        }

        /// <summary>
        /// This function check if the selection area is overlaped with any device area. If so then return true.
        /// </summary>
        /// <param name="area">It can be selection area or point for just mouse click/swipe.</param>
        private bool CheckClickOnPlugin(Grid objGrid, Canvas parentCanvas, Rectangle area)
        {
            // Returns true at the first device whose rectangle, built with the same offset and
            // keypad rules as SelectItems, overlaps the selection, and false when none does or no
            // visible device canvas exists.
            bool isAnyPluginSelected = false;
            Rect selectRect = new Rect(Canvas.GetLeft(area), Canvas.GetTop(area), area.Width, area.Height);
            var devices = UtilityFunctions.FindVisualChildren<Canvas>(parentCanvas).Where(p => p.Visibility == Visibility.Visible && Convert.ToBoolean(p.GetValue(LED.IsParentCanvas)));
            var offset = (objGrid.ActualWidth - parentCanvas.ActualWidth) / 2;
            foreach (Canvas control in devices)
            {
                var controlArea = new Rect();
                if (Convert.ToInt16(((Canvas)control.Parent).GetValue(LED.ProductType)) != (int)DeviceType.Keypad)
                {
                    controlArea = new Rect(offset + Canvas.GetLeft(control), Canvas.GetTop(control), control.Width, control.Height);
                }
                else
                {
                    controlArea = new Rect(offset + Canvas.GetLeft(control) + Canvas.GetLeft((Canvas)control.Parent), Canvas.GetTop(control) + Canvas.GetTop((Canvas)control.Parent), control.Width, control.Height);
                }
                if (selectRect.IntersectsWith(controlArea))
                {
                    isAnyPluginSelected = true;
                    break;
                }
            }
            return isAnyPluginSelected;
        }
        /// <summary>
        /// Get Device by pass the product id.
        /// </summary>
        public DeviceInstance GetDeviceInstance(int productId)
        {
            // Looks up the first plugged device with a matching Product_ID and passes it, or null
            // when none matches, to DeviceHelper.GetDeviceInstance; callers pass the value read
            // from the LED.ProductId property.
            return DeviceHelper.GetDeviceInstance(ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.FirstOrDefault(t => t.Product_ID == productId));
        }
    }
}
