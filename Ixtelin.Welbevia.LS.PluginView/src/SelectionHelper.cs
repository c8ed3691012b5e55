/*
 * Hit-tests the plugin controls placed on a canvas against a mouse point or a selection rectangle,
 * and tells each control to select or clear its LEDs. Each method walks parentCanvas.Children and
 * casts every child to UserControl and ControlInterface, so any other child type throws
 * InvalidCastException. CheckPluginSelection calls RemoveSelectionOfDevices when no control was
 * hit, while CheckClickOnPlugin only tests overlap and changes nothing.
 */
using Ixtelin.Welbevia.ChromaStudio.ControlInterface;
using Ixtelin.Welbevia.CS.Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Ixtelin.Welbevia.LS.PluginView
{
    public class SelectionHelper
    {
        /// <summary>
        /// This function create selection area in sequence of click and drag of mouse button.
        /// </summary>
        public void CheckPluginSelection(Canvas parentCanvas, Rectangle selectionRectangle, Point mousePoint, ToolBarState option)
        {
            // The selection bounds come from the rectangle's Canvas.Left and Canvas.Top with its
            // Width and Height, so the rectangle must be positioned on a Canvas.
            Rect selectRect = new Rect(Canvas.GetLeft(selectionRectangle), Canvas.GetTop(selectionRectangle), selectionRectangle.Width, selectionRectangle.Height);
            var isNoneSelected = true;
            foreach (UserControl control in parentCanvas.Children)
            {
                Rect area = new Rect(Canvas.GetLeft(control), Canvas.GetTop(control), control.ActualWidth, control.ActualHeight);
                // Pen and Paint hit-test only the mouse point against each control's bounds, while
                // every other tool uses rectangle overlap; in all cases a control that is not hit
                // is told to remove its selection.
                if (option == ToolBarState.Pen)
                {
                    if (area.Contains(mousePoint))
                    {
                        isNoneSelected = false;
                        ((ControlInterface)control).SelectLEDForPenTool(Canvas.GetLeft(control), Canvas.GetTop(control), mousePoint);
                    }
                    else
                    {
                        ((ControlInterface)control).RemoveSelection();
                    }
                }
                else if (option == ToolBarState.Paint)
                {
                    if (area.Contains(mousePoint))
                    {
                        isNoneSelected = false;
                        ((ControlInterface)control).SelectLEDForPaintTool(Canvas.GetLeft(control), Canvas.GetTop(control), mousePoint);
                    }
                    else
                    {
                        ((ControlInterface)control).RemoveSelection();
                    }
                }
                else if (selectRect.IntersectsWith(area))
                {
                    isNoneSelected = false;
                    ((ControlInterface)control).SelectLED(Canvas.GetLeft(control), Canvas.GetTop(control), selectRect);
                }
                else
                {
                    ((ControlInterface)control).RemoveSelection();
                }
            }
            // When no control was hit, every control receives RemoveSelection a second time; for
            // example, a click on empty canvas with two controls clears each of them twice.
            if (isNoneSelected)
            {
                RemoveSelectionOfDevices(parentCanvas);
            }
        }

        /// <summary>
        /// This function is used to reset the control of All keyboards
        /// </summary>
        public List<Common.DeviceInfo> ResetKeyboardControl(Canvas parentCanvas)
        {
            // Controls that return null are skipped, so the list holds only the devices that
            // reported a reset and is empty when none do.
            List<Common.DeviceInfo> listDevInfos = new List<Common.DeviceInfo>();
            foreach (UserControl control in parentCanvas.Children)
            {
                Common.DeviceInfo device = ((ControlInterface)control).ResetKeyboardControl();
                if (device != null)
                    listDevInfos.Add(device);
            }
            return listDevInfos;
        }

        /// <summary>
        /// Returns true when the rectangle overlaps none of the controls, and false as soon as one
        /// overlaps, because the loop stops at the first hit; no selection is changed.
        /// </summary>
        public bool CheckClickOnPlugin(Canvas parentCanvas, Rectangle selectionRectangle)
        {
            Rect selectRect = new Rect(Canvas.GetLeft(selectionRectangle), Canvas.GetTop(selectionRectangle), selectionRectangle.Width, selectionRectangle.Height);

            bool isNoneSelected = true;
            foreach (UserControl control in parentCanvas.Children)
            {
                Rect area = new Rect(Canvas.GetLeft(control), Canvas.GetTop(control), control.ActualWidth, control.ActualHeight);

                if (selectRect.IntersectsWith(area))
                {
                    isNoneSelected = false;
                    break;
                }
            }

            return isNoneSelected;
        }

        /// <summary>
        /// Clears every control on the canvas regardless of position; CheckPluginSelection uses
        /// this when nothing was hit.
        /// </summary>
        public void RemoveSelectionOfDevices(Canvas parentCanvas)
        {
            foreach (UserControl control in parentCanvas.Children)
            {
                ((ControlInterface)control).RemoveSelection();
            }
        }
    }
}
