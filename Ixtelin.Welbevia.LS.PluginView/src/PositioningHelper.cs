/*
 * Places lighting device plugin controls on a WPF canvas, lays out those without saved positions
 * on a 40-unit grid, and runs drag-and-drop, including docking a mouse control into the
 * cnvMousePlacement slot of a mousemat or dock. LoadDevice adds single-control devices directly
 * and sends region-based ones to loaders that build one control per bulb or lit strip on the UI
 * dispatcher and then call ArrangePlugins. ArrangePlugins applies profile positions through
 * SetPositioning, then places the rest, using FindEmptyLocation to avoid overlaps. Each placement
 * is written to both ChromaConnectedDevices and the profile's DevicePositions. Dragging shares
 * fields across the mouse-down handler, Control_MouseMove and ReleasinResourcesOnMouseUp.
 */
using Contract.Common;
using Ixtelin.Welbevia.ChromaStudio.PluginFactory;
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.CustomProperties;
using Ixtelin.Welbevia.HueModel;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.PresetGroups;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Contract.LightingEffectsLib;

namespace Ixtelin.Welbevia.LS.PluginView
{
    /// <summary>
    /// Drag state lives in instance fields shared by the event handlers it attaches, so every
    /// control wired by one instance reports into the same anchor, original position and
    /// moving-control fields.
    /// </summary>
    public class PositioningHelper
    {
        /// <summary>
        /// Grid spacing in device-independent units: layout positions and the drop-zone rectangle
        /// are snapped to multiples of it, it is the gap left between controls placed side by side,
        /// and it is the margin kept when scrolling to the content.
        /// </summary>
        private const double GridCellSize = 40;
        /// <summary>
        /// Device type codes compared with DeviceInfo.Type and with each control's LED.ProductType
        /// attached value to choose placement, docking and overlap rules.
        /// </summary>
        private const uint MouseDeviceType = 1;
        private const uint AudioDeviceType = 3;
        private const uint MousematDeviceType = 5;
        private const uint ChromaBoxDeviceType = 7;
        private const uint MouseDockDeviceType = 11;

        /// <summary>
        /// Offset of the press point inside the dragged control, recorded on mouse down;
        /// subtracting it from the pointer position during a move keeps the grabbed point under the
        /// cursor instead of snapping the control's corner to it.
        /// </summary>
        Point anchorPoint;
        /// <summary>
        /// Canvas position of the dragged control when the drag started; DisplayDropZone_Irregular,
        /// DisplayVertical and DisplayHorizontal compare the current position with it to tell which
        /// way the control is moving.
        /// </summary>
        public Point originalPosition;
        /// <summary>
        /// Last pointer position during a drag, relative to the element raising MouseMove, after it
        /// has been clamped so the control stays inside that element.
        /// </summary>
        Point currentPoint;
        /// <summary>
        /// Raised when a region-based loader has finished; LoadHueDevice raises it even after a
        /// logged exception but not when the bridge is missing, while LoadAudioDevice and
        /// LoadChromaBoxDevice raise it only when no exception occurred.
        /// </summary>
        public event Action LoadChromaDevicesDone;
        /// <summary>
        /// Carries the DeviceInfo whose controls a region-based loader has just finished creating;
        /// it is raised right after LoadChromaDevicesDone on the same paths.
        /// </summary>
        public event EventHandler<DeviceInfo> DeviceFullyLoaded;
        /// <summary>
        /// Set by the mouse-down handler and cleared by ReleasinResourcesOnMouseUp;
        /// Control_MouseMove and the mouse-up handler act only while it is true.
        /// </summary>
        public bool isInDrag;
        /// <summary>
        /// Only the value btnLS_Move enables dragging and rotating; with the default selector value
        /// every press, move and release handler here does nothing.
        /// </summary>
        public string SelectedToolbarOption = "btnLS_Selector";
        /// <summary>
        /// The control being dragged; most drag helpers cast it to UserControl and read its Parent
        /// without a null check, so they expect a drag to be in progress.
        /// </summary>
        public object objMovingControl = null;
        /// <summary>
        /// Mousemat or dock the dragged mouse currently hovers over with a free slot; cleared on
        /// every move, set again by DisplayMouseInMouseMat and consumed on mouse up to dock the
        /// mouse.
        /// </summary>
        object objOverlappedMousemat;
        /// <summary>
        /// Instance of the device last passed to LoadDevice; ArrangePlugins reads it to choose
        /// between the two single-device layouts, so LoadDevice has to run before ArrangePlugins.
        /// </summary>
        DeviceInstance deviceInstance = null;
        public PositioningHelper()
        {

            this.objOverlappedMousemat = null;
        }

        /// <summary>
        /// function to connect to Device plugins and arrange the Device plugin control in respective possition and execute effect.
        /// </summary>
        /// <param name="objDevice"></param>
        /// <param name="parentCanvas"></param>
        /// <returns></returns>
        public async Task LoadDevice(DeviceInfo objDevice, Canvas parentCanvas, ObservableCollection<DeviceInfo> deviceCollection, object DataContext)
        {
            // Any exception while loading, including one from an awaited region-based loader, is
            // written to the log between separator lines and the method then returns normally, so
            // callers see no failure.
            try
            {

                FrameworkElement objPluginControl = new FrameworkElement();
                EffectsMapping effectMapping = new EffectsMapping();
                deviceInstance = DeviceHelper.GetDeviceInstance(objDevice);
                // A non-region-based device gets exactly one control; a region-based device is
                // handed to a loader that builds one control per bulb or strip.
                if (!deviceInstance.IsRegionBased)
                {
                    objPluginControl = getConnectedDeviceControl(objDevice, deviceInstance.IsRegionBased);
                    // A null plugin means the factory returned no control for this product; the
                    // device is then only logged and is not added to ChromaConnectedDevices.
                    if (objPluginControl != null)
                    {
                        ((ChromaStudioVM)DataContext).ChromaConnectedDevices.Add(objDevice);

                        // Drag handlers: the press goes through the tunneling preview event and
                        // the release through the bubbling MouseLeftButtonUp, both handled by this
                        // instance.
                        objPluginControl.PreviewMouseLeftButtonDown += ObjConnectedDevice_PreviewMouseLeftButtonDown;
                        objPluginControl.MouseLeftButtonUp += ObjConnectedDevice_PreviewMouseLeftButtonUp;

                        // A mouse goes straight onto the main canvas when the profile stores it
                        // free (Z 0 with positive X and Y) or has no entry for it; with any other
                        // stored entry, or with no profile, it looks for a mousemat or dock
                        // already on the canvas to dock into.
                        if (objDevice.Type == MouseDeviceType)
                        {
                            if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile != null)
                            {
                                DeviceInfo objDeviceInDeviceposition = ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.DevicePositions.Where(z => z.Product_ID == objDevice.Product_ID && z.Edition_ID == objDevice.Edition_ID).FirstOrDefault();
                                if (objDeviceInDeviceposition != null)
                                {
                                    // For example a stored position X 120, Y 80, Z 0 keeps the
                                    // mouse on the main canvas, while X 0, Y 0, or any Z above 0
                                    // falls through to the docking search below.
                                    if (objDeviceInDeviceposition.DevicePosition.Z == 0 && objDeviceInDeviceposition.DevicePosition.X > 0 && objDeviceInDeviceposition.DevicePosition.Y > 0)
                                    {
                                        parentCanvas.Children.Add(objPluginControl);
                                        effectMapping.AssignColorstoLeds(parentCanvas, DataContext);
                                        return;
                                    }
                                }
                                else
                                {
                                    parentCanvas.Children.Add(objPluginControl);
                                    effectMapping.AssignColorstoLeds(parentCanvas, DataContext);
                                    return;
                                }
                            }
                            //To place the mouse on a mousemat that is already on the canvas.
                            foreach (FrameworkElement objPluginItem in parentCanvas.Children)
                            {
                                // Each child's LED.ProductType attached value is turned into text
                                // and parsed, so every child of the canvas is expected to carry
                                // that property.
                                var devType = Convert.ToInt32(objPluginItem.GetValue(LED.ProductType).ToString());
                                if (devType == MousematDeviceType || devType == MouseDockDeviceType)
                                {
                                    // Only mats or docks sitting directly in a Canvas count, and
                                    // the first one decides: an empty slot takes the mouse, an
                                    // occupied slot sends the mouse to the main canvas.
                                    if (objPluginItem.Parent.GetType() == typeof(Canvas))
                                    {
                                        Canvas parent = (Canvas)objPluginItem.FindName("cnvMousePlacement");
                                        if (parent.Children.Count == 0)
                                        {
                                            parent.Children.Add(objPluginControl);
                                            // Slot coordinates are relative to cnvMousePlacement,
                                            // so 0,0 puts the mouse at the slot's own corner
                                            // rather than the canvas corner.
                                            objPluginControl.SetValue(Canvas.LeftProperty, Convert.ToDouble("0"));
                                            objPluginControl.SetValue(Canvas.TopProperty, Convert.ToDouble("0"));
                                            effectMapping.AssignColorstoLeds(parentCanvas, DataContext);
                                            return;
                                        }
                                        else
                                        {
                                            // Returning right after adding to parentCanvas ends
                                            // the foreach over that same Children collection, so
                                            // it is not enumerated again after the change.
                                            parentCanvas.Children.Add(objPluginControl);
                                            effectMapping.AssignColorstoLeds(parentCanvas, DataContext);
                                            return;
                                        }

                                    }
                                }
                            }
                            // No mat or dock with a Canvas parent was found, so the mouse goes on
                            // the main canvas at whatever position its control carries.
                            parentCanvas.Children.Add(objPluginControl);
                            effectMapping.AssignColorstoLeds(parentCanvas, DataContext);
                            return;
                        }
                        // Only type-5 mats whose product ID is not 104 adopt a mouse already on
                        // the canvas; docks and product 104 skip this and use the plain add below.
                        if (objDevice.Type == MousematDeviceType && objDevice.Product_ID != 104)
                        {
                            //To place a Mouse that is already on the canvas into the mousemat.
                            foreach (FrameworkElement objPluginItem in parentCanvas.Children)
                            {
                                var devType = Convert.ToInt32(objPluginItem.GetValue(LED.ProductType).ToString());
                                // Product and edition of the candidate mouse are read from its
                                // attached properties to look up its saved profile entry.
                                var prodID = Convert.ToInt32(objPluginItem.GetValue(LED.ProductId).ToString());
                                var editionID = Convert.ToInt32(objPluginItem.GetValue(LED.EditionID).ToString());
                                // Only a mouse sitting directly in a Canvas is a candidate, and
                                // the first one decides: it is moved into the new mat or the mat
                                // is added alone, and the method returns either way.
                                if (devType == MouseDeviceType && objPluginItem.Parent.GetType() == typeof(Canvas))
                                {

                                    if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile != null)
                                    {
                                        var objDeviceInDevicepos = ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.DevicePositions.Where(z => z.Product_ID == prodID && z.Edition_ID == editionID).FirstOrDefault();

                                        if (objDeviceInDevicepos != null)
                                        {
                                            // The mouse is moved in when its parent is the canvas
                                            // named canvasItems and the profile stores a positive
                                            // Z, or when its stored position is all zero; a stored
                                            // free position leaves it on the main canvas.
                                            if ((((Canvas)objPluginItem.Parent).Name == "canvasItems" && objDeviceInDevicepos.DevicePosition.Z > 0) ||
                                                (objDeviceInDevicepos.DevicePosition.Z == 0 && objDeviceInDevicepos.DevicePosition.X == 0 && objDeviceInDevicepos.DevicePosition.Y == 0))
                                            {

                                                // The mouse must leave the main canvas before
                                                // joining the slot, because a WPF element can have
                                                // only one parent and adding it while still attached
                                                // throws. It is reset to 0,0 inside the slot, and
                                                // the mat itself is then added to the main canvas.
                                                parentCanvas.Children.Remove(objPluginItem);
                                                Canvas parent = (Canvas)objPluginControl.FindName("cnvMousePlacement");
                                                objPluginItem.SetValue(Canvas.LeftProperty, Convert.ToDouble("0"));
                                                objPluginItem.SetValue(Canvas.TopProperty, Convert.ToDouble("0"));
                                                parent.Children.Add(objPluginItem);
                                                parentCanvas.Children.Add(objPluginControl);
                                                effectMapping.AssignColorstoLeds(parentCanvas, DataContext);
                                                return;
                                            }
                                            else
                                            {
                                                parentCanvas.Children.Add(objPluginControl);
                                                effectMapping.AssignColorstoLeds(parentCanvas, DataContext);
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            // No saved entry for this mouse: it is docked into the
                                            // new mat in the same order as above.
                                            parentCanvas.Children.Remove(objPluginItem);
                                            Canvas parent = (Canvas)objPluginControl.FindName("cnvMousePlacement");
                                            objPluginItem.SetValue(Canvas.LeftProperty, Convert.ToDouble("0"));
                                            objPluginItem.SetValue(Canvas.TopProperty, Convert.ToDouble("0"));
                                            parent.Children.Add(objPluginItem);
                                            parentCanvas.Children.Add(objPluginControl);
                                            effectMapping.AssignColorstoLeds(parentCanvas, DataContext);
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        // No profile loaded: the mouse is docked into the new mat
                                        // unconditionally.
                                        parentCanvas.Children.Remove(objPluginItem);
                                        Canvas parent = (Canvas)objPluginControl.FindName("cnvMousePlacement");
                                        objPluginItem.SetValue(Canvas.LeftProperty, Convert.ToDouble("0"));
                                        objPluginItem.SetValue(Canvas.TopProperty, Convert.ToDouble("0"));
                                        parent.Children.Add(objPluginItem);
                                        parentCanvas.Children.Add(objPluginControl);
                                        effectMapping.AssignColorstoLeds(parentCanvas, DataContext);
                                        return;
                                    }

                                }
                            }
                        }
                        // Controls implementing LayoutInterface are given the device through
                        // InitializeLayouts before they join the canvas; other controls are added
                        // as they are.
                        if (objPluginControl is Ixtelin.Welbevia.ChromaStudio.LayoutInterface.LayoutInterface)
                        {
                            ((Ixtelin.Welbevia.ChromaStudio.LayoutInterface.LayoutInterface)objPluginControl).InitializeLayouts(objDevice);
                        }
                        // Every path that adds a control ends with AssignColorstoLeds over the
                        // whole canvas, so LED colors are reassigned across all controls after
                        // each addition.
                        parentCanvas.Children.Add(objPluginControl);
                        effectMapping.AssignColorstoLeds(parentCanvas, DataContext);

                    }
                    else
                    {
                        // The device is only logged; nothing is added to the canvas or to
                        // ChromaConnectedDevices.
                        RzLogger.WriteLogs("Chroma Studio - Positioning Helper: No Device plugin found for Device ID " + objDevice.Product_ID);
                    }
                }
                else
                {
                    // Product ID 769 uses the bulb loader, type 3 the audio loader, and every
                    // other region-based device the strip loader. Each runs in a thread-pool task
                    // that immediately marshals its work back to the UI dispatcher, since it
                    // creates controls.
                    if (objDevice.Product_ID == 769)
                        await Task.Run(async () => await LoadHueDevice(objDevice, parentCanvas, deviceCollection, DataContext));
                    else if (objDevice.Type == AudioDeviceType)
                        await Task.Run(async () => await LoadAudioDevice(objDevice, parentCanvas, deviceCollection, DataContext));
                    else
                        await Task.Run(async () => await LoadChromaBoxDevice(objDevice, parentCanvas, deviceCollection, DataContext));
                }
            }
            catch (Exception exc)
            {
                RzLogger.WriteLine("===========================================================");
                RzLogger.WriteLine(exc.ToString());
                RzLogger.WriteLine(Environment.NewLine + "===========================================================");
            }
        }

        /// <summary>
        /// Removes a device's controls from the canvas and its entries from ChromaConnectedDevices;
        /// a null device does nothing.
        /// </summary>
        public void RemoveDevice(DeviceInfo objDevice, Canvas parentCanvas, object DataContext)
        {
            if (objDevice != null)
            {
                // Single-control device: the canvas is searched for the one control matching
                // product and edition; every child is cast to UserControl, so the canvas is
                // expected to hold only user controls.
                if (!DeviceHelper.GetDeviceInstance(objDevice).IsRegionBased)
                {
                    //Removing the device from the canvas
                    foreach (UserControl objPluginItem in parentCanvas.Children)
                    {
                        // Every mat or dock whose slot holds a control with the removed product ID
                        // has that control taken out of the slot, which covers removing a mouse
                        // that is docked rather than on the canvas.
                        if (Convert.ToInt16(objPluginItem.GetValue(LED.ProductType)) == MousematDeviceType || Convert.ToInt16(objPluginItem.GetValue(LED.ProductType)) == MouseDockDeviceType)
                        {
                            Canvas mousePadCanvas = (Canvas)objPluginItem.FindName("cnvMousePlacement");
                            if (mousePadCanvas.Children.Count > 0)
                            {
                                if (Convert.ToUInt16(mousePadCanvas.Children[0].GetValue(LED.ProductId)) == objDevice.Product_ID)
                                {
                                    mousePadCanvas.Children.RemoveAt(0);
                                }
                            }
                        }

                        // Matched on both product and edition; the first child that matches is
                        // removed and the loop ends there.
                        if (objDevice.Product_ID == Convert.ToInt16(objPluginItem.GetValue(LED.ProductId)) && objDevice.Edition_ID == Convert.ToInt16(objPluginItem.GetValue(LED.EditionID)))
                        {
                            // The press and release handlers are detached so the removed control
                            // no longer drives this instance's drag state.
                            parentCanvas.Children.Remove(objPluginItem);
                            objPluginItem.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(ObjConnectedDevice_PreviewMouseLeftButtonDown);
                            objPluginItem.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(ObjConnectedDevice_PreviewMouseLeftButtonUp);

                            //Removing the device from Chroma Objects
                            for (int i = 0; i < ((ChromaStudioVM)DataContext).ChromaConnectedDevices.Count(); i++)
                            {
                                // Only the first ChromaConnectedDevices entry with the same
                                // product and edition is removed; the break stops the index loop
                                // once RemoveAt has shifted the items.
                                if (((ChromaStudioVM)DataContext).ChromaConnectedDevices[i].Product_ID == objDevice.Product_ID && ((ChromaStudioVM)DataContext).ChromaConnectedDevices[i].Edition_ID == objDevice.Edition_ID)
                                {
                                    ((ChromaStudioVM)DataContext).ChromaConnectedDevices.RemoveAt(i);
                                    break;
                                }
                            }

                            // Removing a mat or dock also detaches the mouse docked in its slot
                            // and removes that mouse's ChromaConnectedDevices entry.
                            if (Convert.ToInt16(objPluginItem.GetValue(LED.ProductType)) == MousematDeviceType || Convert.ToInt16(objPluginItem.GetValue(LED.ProductType)) == MouseDockDeviceType)
                            {

                                //Removing Peripherals
                                Canvas objMousePadCanvas = (Canvas)objPluginItem.FindName("cnvMousePlacement");
                                if (objMousePadCanvas.Children.Count > 0)
                                {
                                    UIElement objMouse = objMousePadCanvas.Children[0];
                                    objMousePadCanvas.Children.Remove(objMouse);
                                    objMouse.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(ObjConnectedDevice_PreviewMouseLeftButtonDown);
                                    objMouse.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(ObjConnectedDevice_PreviewMouseLeftButtonUp);

                                    for (int i = 0; i < ((ChromaStudioVM)DataContext).ChromaConnectedDevices.Count(); i++)
                                    {
                                        if (((ChromaStudioVM)DataContext).ChromaConnectedDevices[i].Product_ID == Convert.ToUInt16(objMouse.GetValue(LED.ProductId)) && ((ChromaStudioVM)DataContext).ChromaConnectedDevices[i].Edition_ID == Convert.ToUInt16(objMouse.GetValue(LED.EditionID)))
                                        {
                                            ((ChromaStudioVM)DataContext).ChromaConnectedDevices.RemoveAt(i);
                                            break;
                                        }
                                    }

                                }
                            }
                            // Breaking out stops the foreach right after parentCanvas.Children was
                            // modified.
                            break;
                        }
                    }
                }
                else
                {
                    // Region-based: all controls of the same type are copied into a list first, so
                    // removing them from Children inside the loop does not disturb the
                    // enumeration; every one with the product ID goes, covering each bulb or
                    // strip, and then all matching entries are dropped from
                    // ChromaConnectedDevices.
                    var objPluginsToRemove = parentCanvas.Children.OfType<UserControl>().Where(x => Convert.ToUInt16(x.GetValue(LED.ProductType)) == objDevice.Type).ToList();
                    foreach (UserControl objPluginToRemove in objPluginsToRemove)
                    {
                        if (objDevice.Product_ID == Convert.ToInt16(objPluginToRemove.GetValue(LED.ProductId)))
                        {
                            parentCanvas.Children.Remove(objPluginToRemove);
                            objPluginToRemove.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(ObjConnectedDevice_PreviewMouseLeftButtonDown);
                            objPluginToRemove.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(ObjConnectedDevice_PreviewMouseLeftButtonUp);
                        }
                    }
                    ((ChromaStudioVM)DataContext).ChromaConnectedDevices.RemoveAll(z => z.Product_ID == objDevice.Product_ID && z.Edition_ID == objDevice.Edition_ID);
                }
            }
        }

        /// <summary>
        /// Builds one control per light bulb of the bridge's active entertainment group on the UI
        /// dispatcher. The delegate is not async, so awaiting the dispatcher operation waits until
        /// all bulbs are placed and the events are raised.
        /// </summary>
        public async Task LoadHueDevice(DeviceInfo objDevice, Canvas parentCanvas, ObservableCollection<DeviceInfo> deviceCollection, object DataContext)
        {
            await Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        ZentevikHueHttpClient objZentevikHueHttpClient = new ZentevikHueHttpClient();
                        // Indexes of the bulbs that got a control, later handed to
                        // getQuickSelection for the device's preset group.
                        List<int> NumberofStripsConnected = new List<int>();
                        try
                        {
                            NumberofStripsConnected.Clear();
                            Contract.ZentevikHue.Bridge objBridge = objZentevikHueHttpClient.GetBridge();
                            // A missing bridge ends the delegate here, before QueryStatus and
                            // before either completion event is raised.
                            if (objBridge == null)
                            {
                                RzLogger.WriteLine("Zentevik Bridge is null");
                                return;
                            }
                            // First throws when no entertainment group has the active ID; that
                            // exception is logged by the catch below, after which QueryStatus
                            // still runs and both events are still raised.
                            var lstLightBulbs = objBridge.EntertainmentGroups.First(x => x.ID.Equals(objBridge.ActiveEntertainmentGroupID)).LightBulbs;
                            FrameworkElement objConnectedDeviceReference = null;
                            if (lstLightBulbs.Count > 0)
                            {
                                // Bulb j gets index j: three bulbs give indexes 0, 1 and 2, three
                                // controls, and three deep copies of objDevice in
                                // ChromaConnectedDevices.
                                for (int j = 0; j < lstLightBulbs.Count; j++)
                                {
                                    NumberofStripsConnected.Add(j);
                                    // A fresh control is requested for each bulb with
                                    // isRegionBased set, so one device ends up as several controls
                                    // on the canvas.
                                    FrameworkElement objPluginControl = getConnectedDeviceControl(objDevice, true);

                                    if (objPluginControl != null)
                                    {
                                        ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)objPluginControl).IntializeDevice(j, lstLightBulbs[j]);

                                        objPluginControl.PreviewMouseLeftButtonDown += ObjConnectedDevice_PreviewMouseLeftButtonDown;
                                        objPluginControl.MouseLeftButtonUp += ObjConnectedDevice_PreviewMouseLeftButtonUp;
                                        parentCanvas.Children.Add(objPluginControl);

                                        // Keeps the last created control; it alone supplies the
                                        // quick-selection preset for the whole device.
                                        objConnectedDeviceReference = objPluginControl;

                                        ((ChromaStudioVM)DataContext).ChromaConnectedDevices.Add(UtilityFunctions.DeepCopy(objDevice));

                                        // The new copy is found again by product, edition and a
                                        // StripNumber still at 0, then stamped with the bulb's ID
                                        // as RegionId and the control's strip number; later
                                        // lookups by strip or region rely on these values.
                                        var productId = Convert.ToInt32(objPluginControl.GetValue(LED.ProductId));
                                        var editionId = Convert.ToInt32(objPluginControl.GetValue(LED.EditionID));
                                        var stripNumber = Convert.ToUInt16(objPluginControl.GetValue(LED.StripNumber));
                                        var device = ((ChromaStudioVM)DataContext).ChromaConnectedDevices.Where(z => z.Product_ID == productId && z.Edition_ID == editionId && z.StripNumber == 0).FirstOrDefault();
                                        if (device != null)
                                        {
                                            device.RegionId = Convert.ToUInt32(lstLightBulbs[j].ID);
                                            device.StripNumber = stripNumber;
                                        }
                                    }
                                }
                            }

                            // When no control was created there is no reference, so no preset
                            // group is added.
                            if (objConnectedDeviceReference != null)
                            {
                                PresetGroup objQuickSelectElement = null;
                                objQuickSelectElement = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)objConnectedDeviceReference).getQuickSelection(objDevice, NumberofStripsConnected);
                                if (objQuickSelectElement != null)
                                {
                                    ((ChromaStudioVM)DataContext).StudioModel.PresetsGroup.Add(objQuickSelectElement);
                                }
                            }
                            // After all bulbs, LED colors are reassigned across the canvas and the
                            // whole layout is rerun, which also records positions for the new
                            // controls.
                            EffectsMapping effectMapping = new EffectsMapping();
                            effectMapping.AssignColorstoLeds(parentCanvas, DataContext);
                            ArrangePlugins(deviceCollection, parentCanvas, DataContext);
                        }
                        catch (Exception exc)
                        {
                            RzLogger.WriteLine("Unable to Load ChromaBox" + Environment.NewLine + exc.ToString());
                        }
                        // Runs after the try, so it follows both a successful load and a logged
                        // exception, but not the early return for a missing bridge.
                        objZentevikHueHttpClient?.QueryStatus();
                        LoadChromaDevicesDone?.Invoke();

                        this.DeviceFullyLoaded?.Invoke(this, objDevice);

                    }));
        }
        /// <summary>
        /// Marks a right-button press as handled, which stops the routed event at this control.
        /// </summary>
        private void ObjConnectedDevice_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Builds one control per strip with LEDs for an audio device on the UI dispatcher. The
        /// dispatched lambda is async but typed as Action, so the dispatcher operation completes at
        /// its first await; callers awaiting this method resume before the strips are placed, and
        /// DeviceFullyLoaded marks the real end.
        /// </summary>
        public async Task LoadAudioDevice(DeviceInfo objDevice, Canvas parentCanvas, ObservableCollection<DeviceInfo> deviceCollection, object DataContext)
        {
            await Application.Current.Dispatcher.BeginInvoke(
                    new Action(async () =>
                    {
                        LightingEffectsClient objLightingEffectsClient = new LightingEffectsClient();
                        List<int> NumberofStripsConnected = new List<int>();
                        try
                        {
                            NumberofStripsConnected.Clear();
                            objLightingEffectsClient.GetConnectedPorts(objDevice.Handle);
                            FrameworkElement objConnectedDeviceReference = null;
                            // Strips are fetched by the device handle; because the delegate runs
                            // on the dispatcher, the code after this await continues on the UI
                            // thread through the captured synchronization context.
                            List<Contract.LedBoxLib.LedStrip> objStrips = await objLightingEffectsClient.GetStrips(objDevice.Handle);
                            for (int stripIndex = 0; stripIndex < objStrips.Count; stripIndex++)
                            {
                                // Strips without LEDs are skipped but keep their index, so
                                // NumberofStripsConnected holds original positions: LED counts 12,
                                // 0, 8 give indexes 0 and 2 and two controls.
                                if (objStrips[stripIndex].StripLEDCount > 0)
                                {
                                    NumberofStripsConnected.Add(stripIndex);
                                    FrameworkElement objPluginControl = getConnectedDeviceControl(objDevice, true);

                                    if (objPluginControl != null)
                                    {
                                        ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)objPluginControl).IntializeDevice(stripIndex, objStrips[stripIndex]);

                                        objPluginControl.PreviewMouseLeftButtonDown += ObjConnectedDevice_PreviewMouseLeftButtonDown;
                                        objPluginControl.MouseLeftButtonUp += ObjConnectedDevice_PreviewMouseLeftButtonUp;
                                        parentCanvas.Children.Add(objPluginControl);

                                        objConnectedDeviceReference = objPluginControl;

                                        ((ChromaStudioVM)DataContext).ChromaConnectedDevices.Add(UtilityFunctions.DeepCopy(objDevice));

                                        var productId = Convert.ToInt32(objPluginControl.GetValue(LED.ProductId));
                                        var editionId = Convert.ToInt32(objPluginControl.GetValue(LED.EditionID));
                                        var stripNumber = Convert.ToUInt16(objPluginControl.GetValue(LED.StripNumber));
                                        // Unlike the bulb and strip loaders, the copy is found by
                                        // a RegionId still at 0 and is then given the strip's port
                                        // as RegionId and the control's strip number.
                                        var device = ((ChromaStudioVM)DataContext).ChromaConnectedDevices.Where(z => z.Product_ID == productId && z.Edition_ID == editionId && z.RegionId == 0).FirstOrDefault();
                                        if (device != null)
                                        {
                                            device.RegionId = objStrips[stripIndex].StripPort;
                                            device.StripNumber = stripNumber;
                                        }
                                    }
                                }
                            }

                            if (objConnectedDeviceReference != null)
                            {
                                PresetGroup objQuickSelectElement = null;
                                objQuickSelectElement = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)objConnectedDeviceReference).getQuickSelection(objDevice, NumberofStripsConnected);

                                if (objQuickSelectElement != null)
                                {
                                    ((ChromaStudioVM)DataContext).StudioModel.PresetsGroup.Add(objQuickSelectElement);
                                }
                            }
                            EffectsMapping effectMapping = new EffectsMapping();
                            effectMapping.AssignColorstoLeds(parentCanvas, DataContext);
                            ArrangePlugins(deviceCollection, parentCanvas, DataContext);

                            // Both events are raised inside the try, so an exception anywhere
                            // above suppresses them after it is logged.
                            LoadChromaDevicesDone?.Invoke();

                            this.DeviceFullyLoaded?.Invoke(this, objDevice);
                        }
                        catch (Exception exc)
                        {
                            RzLogger.WriteLine("Unable to Load ChromaBox" + Environment.NewLine + exc.ToString());
                        }

                    }));
        }

        /// <summary>
        /// Works like LoadAudioDevice, with the same early completion of the dispatcher operation,
        /// except that strips are read only when GetConnectedPorts reports a non-zero value.
        /// </summary>
        public async Task LoadChromaBoxDevice(DeviceInfo objDevice, Canvas parentCanvas, ObservableCollection<DeviceInfo> deviceCollection, object DataContext)
        {
            await Application.Current.Dispatcher.BeginInvoke(
                    new Action(async () =>
                    {
                        LightingEffectsClient objLightingEffectsClient = new LightingEffectsClient();
                        List<int> NumberofStripsConnected = new List<int>();
                        try
                        {
                            NumberofStripsConnected.Clear();
                            uint connectedPort = objLightingEffectsClient.GetConnectedPorts(objDevice.Handle);
                            FrameworkElement objConnectedDeviceReference = null;
                            // With a port value of 0 no controls are created, no colors are
                            // assigned and no layout runs, but both completion events are still
                            // raised.
                            if (connectedPort > 0)
                            {
                                List<Contract.LedBoxLib.LedStrip> objStrips = await objLightingEffectsClient.GetStrips(objDevice.Handle);
                                for (int stripIndex = 0; stripIndex < objStrips.Count; stripIndex++)
                                {
                                    if (objStrips[stripIndex].StripLEDCount > 0)
                                    {
                                        NumberofStripsConnected.Add(stripIndex);
                                        FrameworkElement objPluginControl = getConnectedDeviceControl(objDevice, true);

                                        if (objPluginControl != null)
                                        {
                                            ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)objPluginControl).IntializeDevice(stripIndex, objStrips[stripIndex]);

                                            objPluginControl.PreviewMouseLeftButtonDown += ObjConnectedDevice_PreviewMouseLeftButtonDown;
                                            objPluginControl.MouseLeftButtonUp += ObjConnectedDevice_PreviewMouseLeftButtonUp;
                                            parentCanvas.Children.Add(objPluginControl);

                                            objConnectedDeviceReference = objPluginControl;

                                            ((ChromaStudioVM)DataContext).ChromaConnectedDevices.Add(UtilityFunctions.DeepCopy(objDevice));

                                            var productId = Convert.ToInt32(objPluginControl.GetValue(LED.ProductId));
                                            var editionId = Convert.ToInt32(objPluginControl.GetValue(LED.EditionID));
                                            var stripNumber = Convert.ToUInt16(objPluginControl.GetValue(LED.StripNumber));
                                            // The new copy is found by product, edition and a
                                            // StripNumber still at 0, as in the bulb loader, and
                                            // given the strip's port as RegionId.
                                            var device = ((ChromaStudioVM)DataContext).ChromaConnectedDevices.Where(z => z.Product_ID == productId && z.Edition_ID == editionId && z.StripNumber == 0).FirstOrDefault();
                                            if (device != null)
                                            {
                                                device.RegionId = objStrips[stripIndex].StripPort;
                                                device.StripNumber = stripNumber;
                                            }
                                        }
                                    }
                                }

                                if (objConnectedDeviceReference != null)
                                {
                                    PresetGroup objQuickSelectElement = null;
                                    objQuickSelectElement = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)objConnectedDeviceReference).getQuickSelection(objDevice, NumberofStripsConnected);
                                    if (objQuickSelectElement != null)

                                    {
                                        ((ChromaStudioVM)DataContext).StudioModel.PresetsGroup.Add(objQuickSelectElement);
                                    }
                                }
                                EffectsMapping effectMapping = new EffectsMapping();
                                effectMapping.AssignColorstoLeds(parentCanvas, DataContext);
                                ArrangePlugins(deviceCollection, parentCanvas, DataContext);
                            }
                            LoadChromaDevicesDone?.Invoke();

                            this.DeviceFullyLoaded?.Invoke(this, objDevice);
                        }
                        catch (Exception exc)
                        {
                            RzLogger.WriteLine("Unable to Load ChromaBox" + Environment.NewLine + exc.ToString());
                        }
                    }));
        }

        /// <summary>
        /// Asks the plugin factory for the device's control; the explicit cast throws
        /// InvalidCastException for a non-UserControl result, while null passes through to the
        /// callers' null checks.
        /// </summary>
        private UserControl getConnectedDeviceControl(DeviceInfo objDevice, bool isRegionBased)
        {
            return (UserControl)Ixtelin.Welbevia.ChromaStudio.PluginFactory.PluginFactory.getPlugin(objDevice, isRegionBased);
        }

        /// <summary>
        /// Function to arrange the plugin controls properly on the Device Canvas(parentCanvas).
        /// </summary>
        /// <param name="deviceCollection"></param>
        public void ArrangePlugins(ObservableCollection<DeviceInfo> deviceCollection, Canvas parentCanvas, object DataContext)
        {
            // An empty canvas has nothing to arrange and leaves all positions as they are.
            if (parentCanvas.Children.Count != 0)
            {
                // Layout sizes come from the Width and Height set on the enclosing Grid, not from
                // the canvas.
                Grid parent = parentCanvas.Parent as Grid;
                // Saved profile positions are applied first, so the layout methods below skip
                // controls that already have one.
                SetPositioning(parentCanvas, DataContext);
                // One device in the collection uses a centered single-device layout, chosen by the
                // deviceInstance field from the last LoadDevice call; more devices use the row
                // layout.
                if (deviceCollection.Count == 1 && parentCanvas.Children.Count > 0)
                {
                    if (deviceInstance.IsRegionBased == false)
                    {
                        UpdateSingleDeviceLayout(parentCanvas, parent, DataContext);
                    }
                    else
                    {
                        UpdateSingleDeviceLayout_ChromaDevice(parentCanvas, parent, DataContext);
                    }
                }
                else
                {
                    UpdateMultipleDeviceLayout(parentCanvas, parent, DataContext);
                }
            }
        }

        /// <summary>
        /// Lays out all controls of one region-based device from a snapped center point, stepping
        /// to the next slot after each unplaced control and wrapping at the grid edge, then records
        /// every control's position.
        /// </summary>
        private void UpdateSingleDeviceLayout_ChromaDevice(Canvas parentCanvas, Grid mainGrid, object DataContext)
        {
            var canvasWidth = mainGrid.Width;
            var canvasHeight = mainGrid.Height;

            // leftPosition holds the vertical offset and topPosition the horizontal one, as SetTop
            // and SetLeft below show. Example: grid height 600 and first control height 100 give
            // (600 - 100) / 2 = 250, and 250 / 40 = 6.25 rounds to 6, so 240.
            double leftPosition = (canvasHeight - ((UserControl)parentCanvas.Children[0]).ActualHeight) / 2;
            // Math.Round uses banker's rounding by default, so an exact half snaps to the even
            // multiple: 100 / 40 = 2.5 becomes 2, giving 80 rather than 120.
            leftPosition = GridCellSize * Math.Round(leftPosition / GridCellSize);

            double topPosition = (canvasWidth - ((UserControl)parentCanvas.Children[0]).ActualWidth) / 2;
            topPosition = GridCellSize * Math.Round(topPosition / GridCellSize);

            foreach (UserControl itmPluginControl in parentCanvas.Children)
            {
                var objProductId = Convert.ToInt32(itmPluginControl.GetValue(LED.ProductId));
                var objEditionId = Convert.ToInt32(itmPluginControl.GetValue(LED.EditionID));
                var stripNumber = Convert.ToInt32(itmPluginControl.GetValue(LED.StripNumber));
                var objDeviceInstance = GetDeviceInstance(objProductId);

                if (IfDevicePositionExist(itmPluginControl, DataContext) == false)
                {
                    Canvas.SetTop(itmPluginControl, leftPosition);
                    Canvas.SetLeft(itmPluginControl, topPosition);
                    // Vertical stacking: the next row is 240 + 40 + control height; once it
                    // reaches the grid height it restarts at the unsnapped center and the column
                    // moves right by the control width plus 40.
                    if (objDeviceInstance.PlaceRegionBasedVertically)
                    {
                        leftPosition = leftPosition + GridCellSize + itmPluginControl.Height;
                        if (leftPosition >= canvasHeight)
                        {
                            leftPosition = (canvasHeight - ((UserControl)parentCanvas.Children[0]).ActualHeight) / 2;
                            topPosition = topPosition + GridCellSize + itmPluginControl.Width;
                        }
                    }
                    else
                    {
                        // Horizontal stacking mirrors the vertical case: advance across by width
                        // plus 40 and, past the grid width, restart at the unsnapped horizontal
                        // center one row lower.
                        topPosition = topPosition + GridCellSize + itmPluginControl.Width;
                        if (topPosition >= canvasWidth)
                        {
                            topPosition = (canvasWidth - ((UserControl)parentCanvas.Children[0]).ActualWidth) / 2;
                            leftPosition = leftPosition + GridCellSize + itmPluginControl.Height;
                        }
                    }

                }

                // Controls that already had a saved position are recorded too, so
                // ChromaConnectedDevices and the profile match what is on screen.
                DevPos objLayoutProps = new DevPos();
                objLayoutProps = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)itmPluginControl).GetPositioning();

                var ObjDeviceInfo = ((ChromaStudioVM)DataContext).ChromaConnectedDevices.Where(z => z.Product_ID == objProductId && z.Edition_ID == objEditionId && z.StripNumber == stripNumber).FirstOrDefault();

                if (ObjDeviceInfo != null)
                {
                    ObjDeviceInfo.DevicePosition = objLayoutProps;

                }
                if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile != null)
                {
                    var ObjDeviceInfo1 = ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.DevicePositions.Where(z => z.Product_ID == objProductId && z.Edition_ID == objEditionId && z.StripNumber == stripNumber).FirstOrDefault();

                    if (ObjDeviceInfo1 != null)
                    {
                        ObjDeviceInfo1.DevicePosition = objLayoutProps;
                    }
                }
            }
        }

        /// <summary>
        /// Single Device Layout Functionality
        /// </summary>
        /// <param name="parentCanvas">Device Layout Canvas</param>
        /// <param name="mainGrid">Main Device Layout Grid</param>
        private void UpdateSingleDeviceLayout(Canvas parentCanvas, Grid mainGrid, object DataContext)
        {

            // Only the first child is positioned, and only when the profile holds no position for
            // it; a saved position is left as SetPositioning applied it.
            if (IfDevicePositionExist((UserControl)parentCanvas.Children[0], DataContext) == false)
            {
                var canvasWidth = mainGrid.Width;
                // Same centering as the region-based variant: grid width 1000 and control width
                // 200 give 400, which is already a multiple of 40.
                double leftPosition = (mainGrid.Height - ((UserControl)parentCanvas.Children[0]).ActualHeight) / 2;
                leftPosition = GridCellSize * Math.Round(leftPosition / GridCellSize);

                double topPosition = (canvasWidth - ((UserControl)parentCanvas.Children[0]).ActualWidth) / 2;
                topPosition = GridCellSize * Math.Round(topPosition / GridCellSize);

                Canvas.SetTop(parentCanvas.Children[0], leftPosition);
                Canvas.SetLeft(parentCanvas.Children[0], topPosition);

                UserControl objPluginControl = (UserControl)parentCanvas.Children[0];

                var productId = Convert.ToInt32(objPluginControl.GetValue(LED.ProductId));
                var editionId = Convert.ToInt32(objPluginControl.GetValue(LED.EditionID));
                var stripNumber = Convert.ToInt32(objPluginControl.GetValue(LED.StripNumber));
                // The DevPos written back is read from the control after the move, so it reflects
                // the coordinates just set.
                DevPos objLayoutProps = new DevPos();
                objLayoutProps = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)objPluginControl).GetPositioning();

                var ObjDeviceInfo = ((ChromaStudioVM)DataContext).ChromaConnectedDevices.Where(z => z.Product_ID == productId && z.Edition_ID == editionId && z.StripNumber == stripNumber).FirstOrDefault();
                if (ObjDeviceInfo != null)
                {
                    ObjDeviceInfo.DevicePosition = objLayoutProps;

                }
                if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile != null)
                {
                    var ObjDeviceInfo1 = ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.DevicePositions.Where(z => z.Product_ID == productId && z.Edition_ID == editionId && z.StripNumber == stripNumber).FirstOrDefault();

                    if (ObjDeviceInfo1 != null)
                    {
                        ObjDeviceInfo1.DevicePosition = objLayoutProps;
                    }
                }
            }
        }

        /// <summary>
        /// Multi-Select Device Layout Functionality
        /// </summary>
        /// <param name="parentCanvas">Device Layout Canvas</param>
        /// <param name="mainGrid">Main Device Layout Grid</param>
        private void UpdateMultipleDeviceLayout(Canvas parentCanvas, Grid mainGrid, object DataContext)
        {
            // Places unplaced controls in a row: the starting left is half the grid width left
            // over after the summed widths of unplaced controls, so the row is centered.
            var containerWidth = mainGrid.Width;
            var containerHeight = mainGrid.Height;

            double leftPosition = 0, WidthForPlugins = 0;
            WidthForPlugins = TotalWidthOfPluginsWithDefaultPositions(parentCanvas, DataContext);

            // Grid width 1200 and unplaced widths 300 and 200 give 350; the first control snaps to
            // 360 (8.75 rounds to 9), then the cursor moves to 350 + 40 + 300 = 690, which snaps
            // to 680. The 40-unit gaps are not in the summed width.
            leftPosition = (containerWidth - WidthForPlugins) / 2;

            double backgroundCanvasLeftPos = 0, backgroundCanvasTopPos = 0;
            bool isRegionDevicePositioned = false;
            foreach (UserControl itmPluginControl in parentCanvas.Children)
            {
                // Controls with a saved profile position are left untouched and do not move the
                // row cursor.
                if (IfDevicePositionExist(itmPluginControl, DataContext) == false)
                {

                    if (GetDeviceInstance(Convert.ToUInt16(itmPluginControl.GetValue(LED.ProductId))).IsRegionBased == false)
                    {
                        backgroundCanvasLeftPos = GridCellSize * Math.Round(leftPosition / GridCellSize);
                        // Each control is centered vertically on its own height and snapped;
                        // FindEmptyLocation then moves it when that spot is taken.
                        backgroundCanvasTopPos = (containerHeight - itmPluginControl.Height) / 2;
                        backgroundCanvasTopPos = GridCellSize * Math.Round(backgroundCanvasTopPos / GridCellSize);
                        Point pointNextPosition = FindEmptyLocation(itmPluginControl, backgroundCanvasLeftPos, backgroundCanvasTopPos, parentCanvas);
                        Canvas.SetLeft(itmPluginControl, pointNextPosition.X);
                        Canvas.SetTop(itmPluginControl, pointNextPosition.Y);
                        var productId = Convert.ToInt32(itmPluginControl.GetValue(LED.ProductId));
                        var editionId = Convert.ToInt32(itmPluginControl.GetValue(LED.EditionID));
                        var stripNumber = Convert.ToInt32(itmPluginControl.GetValue(LED.StripNumber));

                        DevPos objLayoutProps = new DevPos();
                        objLayoutProps = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)itmPluginControl).GetPositioning();

                        var objConnectedDevice = ((ChromaStudioVM)DataContext).ChromaConnectedDevices.Where(z => z.Product_ID == productId && z.Edition_ID == editionId && z.StripNumber == stripNumber).FirstOrDefault();
                        // The matching ChromaConnectedDevices entry is dereferenced directly, so
                        // every unplaced control on the canvas needs one.
                        objConnectedDevice.DevicePosition = objLayoutProps;
                        if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile != null)
                        {
                            var ObjDeviceInfo1 = ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.DevicePositions.Where(z => z.Product_ID == productId && z.Edition_ID == editionId && z.StripNumber == stripNumber).FirstOrDefault();

                            if (ObjDeviceInfo1 != null)
                            {
                                ObjDeviceInfo1.DevicePosition = objLayoutProps;
                            }
                        }
                        // The cursor advances from its unsnapped value, so snapping error does not
                        // build up along the row.
                        leftPosition = leftPosition + GridCellSize + itmPluginControl.Width;
                    }
                    else if (!isRegionDevicePositioned)
                    {
                        // The first unplaced region-based control places all type-7 and type-3
                        // controls as one block; isRegionDevicePositioned keeps the block from
                        // being placed again when later region controls come up.
                        var regionBasedDevice = parentCanvas.Children.OfType<UserControl>().Where(x => Convert.ToUInt16(x.GetValue(LED.ProductType)) == ChromaBoxDeviceType || Convert.ToUInt16(x.GetValue(LED.ProductType)) == AudioDeviceType);
                        backgroundCanvasLeftPos = GridCellSize * Math.Round(leftPosition / GridCellSize);
                        backgroundCanvasTopPos = (containerHeight - itmPluginControl.Height) / 2;
                        backgroundCanvasTopPos = GridCellSize * Math.Round(backgroundCanvasTopPos / GridCellSize);

                        double regionTopPos = backgroundCanvasTopPos;
                        // The row cursor advances by this one control's width only, however many
                        // controls the block holds.
                        leftPosition = leftPosition + GridCellSize + itmPluginControl.Width;


                        if (regionBasedDevice.Count() > 0)
                        {
                            foreach (var controlItm in regionBasedDevice)
                            {
                                if (IfDevicePositionExist(controlItm, DataContext) == false)
                                {
                                    // Block members start from a shared snapped corner and are
                                    // placed in canvas order; FindEmptyLocation shifts each one
                                    // past members already placed.
                                    Point pointNextPosition = FindEmptyLocation(controlItm, backgroundCanvasLeftPos, regionTopPos, parentCanvas);

                                    Canvas.SetLeft(controlItm, pointNextPosition.X);
                                    Canvas.SetTop(controlItm, pointNextPosition.Y);
                                    var productId = Convert.ToInt32(controlItm.GetValue(LED.ProductId));
                                    var editionId = Convert.ToInt32(controlItm.GetValue(LED.EditionID));
                                    var stripNumber = Convert.ToInt32(controlItm.GetValue(LED.StripNumber));
                                    DevPos objLayoutProps = new DevPos();

                                    objLayoutProps = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)controlItm).GetPositioning();

                                    var objConnectedDevice = ((ChromaStudioVM)DataContext).ChromaConnectedDevices.Where(z => z.Product_ID == productId && z.Edition_ID == editionId && z.StripNumber == stripNumber).FirstOrDefault();

                                    objConnectedDevice.DevicePosition = objLayoutProps;

                                    if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile != null)
                                    {
                                        var ObjDeviceInfo1 = ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.DevicePositions.Where(z => z.Product_ID == productId && z.Edition_ID == editionId && z.StripNumber == stripNumber).FirstOrDefault();
                                        if (ObjDeviceInfo1 != null)
                                        {
                                            ObjDeviceInfo1.DevicePosition = objLayoutProps;
                                        }
                                    }

                                    var deviceInstance = GetDeviceInstance(productId);
                                    // The stacking direction is chosen per control from its
                                    // product's PlaceRegionBasedVertically flag.
                                    if (deviceInstance.PlaceRegionBasedVertically)
                                        regionTopPos = regionTopPos + GridCellSize + controlItm.Height;
                                    else
                                        backgroundCanvasLeftPos = backgroundCanvasLeftPos + GridCellSize + controlItm.Width;
                                }
                            }
                        }
                        isRegionDevicePositioned = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether the selected profile holds a usable position for a control; with no
        /// profile it returns false, so the control gets a default spot.
        /// </summary>
        bool IfDevicePositionExist(UserControl objPluginControl, object DataContext)
        {

            var productId = Convert.ToInt16(objPluginControl.GetValue(LED.ProductId));
            var editionId = Convert.ToInt16(objPluginControl.GetValue(LED.EditionID));
            var stripNumber = Convert.ToInt16(objPluginControl.GetValue(LED.StripNumber));
            bool isDeviceAvailable = false;
            DeviceInstance objDeviceInstance = GetDeviceInstance(Convert.ToUInt16(objPluginControl.GetValue(LED.ProductId)));

            if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile != null)
            {
                DeviceInfo objSelectedProfileDevice = null;
                if (!objDeviceInstance.IsRegionBased)
                {
                    // Single-control devices are matched by product, edition and strip number;
                    // region-based ones by product, edition and the region ID the control reports.
                    objSelectedProfileDevice = ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.DevicePositions.Where(z => z.Product_ID == productId && z.Edition_ID == editionId && z.StripNumber == stripNumber).FirstOrDefault();
                }
                else
                {
                    List<Object> objRetValue = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)objPluginControl).GetProperties();
                    if (objRetValue.Count > 0)
                    {

                        // The unboxing cast requires GetProperties()[0] to be a boxed uint
                        // exactly; a boxed int or any other type throws InvalidCastException.
                        var regionId = (UInt32)objRetValue[0];
                        objSelectedProfileDevice = ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.DevicePositions.Where(z => z.Product_ID == productId && z.Edition_ID == editionId && z.RegionId == regionId).FirstOrDefault();

                    }
                }
                if (objSelectedProfileDevice != null)
                {
                    // Since && binds tighter than ||, this is true when X is non-zero, or when Y
                    // and Z are both non-zero; X 0, Y 80, Z 0 counts as no position.
                    if (objSelectedProfileDevice.DevicePosition.X != 0 || objSelectedProfileDevice.DevicePosition.Y != 0 && objSelectedProfileDevice.DevicePosition.Z != 0)
                        isDeviceAvailable = true;
                }
            }
            return isDeviceAvailable;
        }

        /// <summary>
        /// Returns the requested corner when the control would overlap nothing there; otherwise it
        /// searches down and right, then up and left, on the 40-unit grid.
        /// </summary>
        Point FindEmptyLocation(UserControl objPluginControl, double left, double top, Canvas parentCanvas)
        {
            Point objPoint = new Point(0, 0);
            UserControl objOverlappedControl = null;
            bool isSpaceNotAvailable = true;
            // A negative top is clamped to 0; left is used as given.
            if (top < 0)
                top = 0;
            Rect objPluginRect = new Rect(left, top, objPluginControl.Width, objPluginControl.Height);
            foreach (UserControl checkPluginControl in parentCanvas.Children)
            {
                var productId = Convert.ToInt16(checkPluginControl.GetValue(LED.ProductId));
                // Controls sharing the moved control's product ID are ignored, unless both are
                // region-based, where only a control with the same product and the same region ID
                // is ignored, so sibling strips still collide.
                DeviceInstance objDeviceInstance = GetDeviceInstance(Convert.ToInt16(objPluginControl.GetValue(LED.ProductId)));
                DeviceInstance objCheckDeviceInstance = GetDeviceInstance(Convert.ToInt32(checkPluginControl.GetValue(LED.ProductId)));
                if (objDeviceInstance.IsRegionBased == true && objCheckDeviceInstance.IsRegionBased == true)
                {
                    List<Object> objCheckPluginControlRetValue = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)checkPluginControl).GetProperties();
                    List<Object> objPluginControlRetValue = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)objPluginControl).GetProperties();
                    if (objCheckPluginControlRetValue.Count > 0 && objPluginControlRetValue.Count > 0)
                    {
                        var regionId = (UInt32)objCheckPluginControlRetValue[0];
                        if (productId != Convert.ToInt16(objPluginControl.GetValue(LED.ProductId)) || regionId != (UInt32)objPluginControlRetValue[0])
                        {
                            Rect checkPluginRect = new Rect(Canvas.GetLeft(checkPluginControl), Canvas.GetTop(checkPluginControl), checkPluginControl.Width, checkPluginControl.Height);
                            // Rect.IntersectsWith also reports rectangles that only share an edge,
                            // so a control flush against another counts as overlapping.
                            if (objPluginRect.IntersectsWith(checkPluginRect))
                            {
                                // Despite its name, isSpaceNotAvailable stays true when nothing
                                // overlaps and turns false on any intersection;
                                // objOverlappedControl ends up as the last intersecting child.
                                isSpaceNotAvailable = false;
                                objOverlappedControl = checkPluginControl;
                            }
                        }
                    }
                }
                else
                {
                    if (productId != Convert.ToInt16(objPluginControl.GetValue(LED.ProductId)))
                    {
                        Rect checkPluginRect = new Rect(Canvas.GetLeft(checkPluginControl), Canvas.GetTop(checkPluginControl), checkPluginControl.Width, checkPluginControl.Height);
                        if (objPluginRect.IntersectsWith(checkPluginRect))
                        {
                            isSpaceNotAvailable = false;
                            objOverlappedControl = checkPluginControl;
                        }
                    }
                }
            }
            if (isSpaceNotAvailable)
            {
                objPoint.X = left;
                objPoint.Y = top;
                return objPoint;
            }
            else
            {
                //Find the Location from the bottom towards right
                objPoint = FindLocation_RightBottom(objPluginControl, left, top, parentCanvas, objOverlappedControl);
                // (0,0) is the downward search's no-fit result, so it triggers the upward search,
                // whose own no-fit result is also returned as (0,0).
                if (objPoint == new Point(0, 0))
                {
                    objPoint = FindLocation_LeftTop(objPluginControl, left, top, parentCanvas, objOverlappedControl);
                }
                return objPoint;
            }
        }

        //To find the right position from the bottom towards right
        Point FindLocation_RightBottom(UserControl objPluginControl, double left, double top, Canvas parentCanvas, UserControl objOverlappedControl)
        {
            // Scans rows from top downward and columns from left rightward in 40-unit steps,
            // returning the first free spot. Example: left 360 and a 300-wide control on a
            // 1000-wide canvas try columns 360 through 680, since 720 + 300 passes 1000. Returns
            // (0,0) when nothing fits.
            Point objPoint = new Point(0, 0);
            Rect objPluginRect = new Rect(left, top, objPluginControl.Width, objPluginControl.Height);
            for (double i = top; i < parentCanvas.ActualHeight; i = i + GridCellSize)
            {
                for (double j = left; j < parentCanvas.ActualWidth; j = j + GridCellSize)
                {
                    if (j + objPluginControl.ActualWidth > parentCanvas.ActualWidth)
                    {
                        break;
                    }
                    else
                    {
                        objPluginRect = new Rect(j, i, objPluginControl.Width, objPluginControl.Height);
                        if (IsSpaceAvailable(objPluginRect, objPluginControl, parentCanvas) == true)
                        {
                            objPoint.X = j;
                            objPoint.Y = i;
                            return objPoint;
                        }

                    }
                }
                // The bottom check runs after the row has been tried, so the last row tried may
                // extend past the canvas bottom.
                if (i + objPluginControl.ActualHeight > parentCanvas.ActualHeight)
                {
                    break;
                }
            }
            return objPoint;
        }

        //To find the right position from the Top towards left.
        Point FindLocation_LeftTop(UserControl objPluginControl, double left, double top, Canvas parentCanvas, UserControl objOverlappedControl)
        {
            // Mirror of the downward search, rows from top upward and columns from left leftward
            // while above 0. A column is tried only while j is at least the control's width: left
            // 360 and width 300 try 360 and 320, then stop at 280. Returns (0,0) when nothing
            // fits.
            Point objPoint = new Point(0, 0);
            Rect objPluginRect = new Rect(left, top, objPluginControl.Width, objPluginControl.Height);
            for (double i = top; i > 0; i = i - GridCellSize)
            {
                for (double j = left; j > 0; j = j - GridCellSize)
                {
                    if (j - objPluginControl.ActualWidth < 0)
                    {
                        break;
                    }
                    else
                    {
                        objPluginRect = new Rect(j, i, objPluginControl.Width, objPluginControl.Height);
                        if (IsSpaceAvailable(objPluginRect, objPluginControl, parentCanvas) == true)
                        {
                            objPoint.X = j;
                            objPoint.Y = i;
                            return objPoint;
                        }
                    }
                }
                if (i - objPluginControl.ActualHeight < 0)
                {
                    break;
                }
            }
            return objPoint;
        }

        /// <summary>
        /// Applies the same overlap rules as FindEmptyLocation to a candidate rectangle and answers
        /// only yes or no; any intersection makes it false.
        /// </summary>
        bool IsSpaceAvailable(Rect objPluginRect, UserControl objPluginControl, Canvas parentCanvas)
        {
            bool hasSpace = true;
            foreach (UserControl checkPluginControl in parentCanvas.Children)
            {
                var productId = Convert.ToInt16(checkPluginControl.GetValue(LED.ProductId));
                DeviceInstance objDeviceInstance = GetDeviceInstance(Convert.ToInt16(objPluginControl.GetValue(LED.ProductId)));
                DeviceInstance objCheckDeviceInstance = GetDeviceInstance(Convert.ToInt32(checkPluginControl.GetValue(LED.ProductId)));
                if (objDeviceInstance.IsRegionBased == true && objCheckDeviceInstance.IsRegionBased == true)
                {
                    List<Object> objCheckPluginControlRetValue = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)checkPluginControl).GetProperties();
                    List<Object> objPluginControlRetValue = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)objPluginControl).GetProperties();
                    if (objCheckPluginControlRetValue.Count > 0 && objPluginControlRetValue.Count > 0)
                    {
                        var regionId = (UInt32)objCheckPluginControlRetValue[0];
                        if (productId != Convert.ToInt16(objPluginControl.GetValue(LED.ProductId)) || regionId != (UInt32)objPluginControlRetValue[0])
                        {
                            Rect checkPluginRect = new Rect(Canvas.GetLeft(checkPluginControl), Canvas.GetTop(checkPluginControl), checkPluginControl.Width, checkPluginControl.Height);
                            if (objPluginRect.IntersectsWith(checkPluginRect))
                            {
                                hasSpace = false;
                            }
                        }
                    }
                }
                else
                {
                    if (productId != Convert.ToInt16(objPluginControl.GetValue(LED.ProductId)))
                    {

                        Rect checkPluginRect = new Rect(Canvas.GetLeft(checkPluginControl), Canvas.GetTop(checkPluginControl), checkPluginControl.Width, checkPluginControl.Height);
                        if (objPluginRect.IntersectsWith(checkPluginRect))
                        {
                            hasSpace = false;
                        }
                    }
                }
            }
            return hasSpace;
        }

        /// <summary>
        /// Sums widths of controls the profile places nowhere; with no profile every control is
        /// skipped and the sum is 0, which puts the row start at half the grid width.
        /// </summary>
        double TotalWidthOfPluginsWithDefaultPositions(Canvas parentCanvas, object DataContext)
        {
            double widthForPlugins = 0;
            bool isRegionDeviceSet = false;
            // Region-based controls add one width per distinct product ID, and stop adding once
            // the distinct count equals the plugged devices of type 7 or 3. Two strips of one
            // product and one of another, with two such devices plugged, add the first strip and
            // the other product's strip.
            int audioChromaCount = ApplicationSetting._instance.PlugedDevices.Count(x => x.Type == ChromaBoxDeviceType || x.Type == AudioDeviceType);
            Dictionary<uint, object> checkProductIds = new Dictionary<uint, object>();
            foreach (UserControl itmPluginControl in parentCanvas.Children)
            {
                var productId = Convert.ToInt16(itmPluginControl.GetValue(LED.ProductId));
                var editionId = Convert.ToInt16(itmPluginControl.GetValue(LED.EditionID));
                var stripNumber = Convert.ToInt16(itmPluginControl.GetValue(LED.StripNumber));

                if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile != null)
                {
                    var devicePosition = ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.DevicePositions.Where(z => z.Product_ID == productId && z.Edition_ID == editionId && z.StripNumber == stripNumber).FirstOrDefault();

                    // Here an entry counts as unplaced only when X and Y are both 0, so an entry
                    // at X 0, Y 80 adds no width.
                    if (devicePosition == null || (devicePosition.DevicePosition.X == 0 && devicePosition.DevicePosition.Y == 0))
                    {
                        DeviceInstance deviceInstance = GetDeviceInstance(productId);
                        if (deviceInstance.IsRegionBased && !isRegionDeviceSet)
                        {
                            UInt16 objDeviceProductId = Convert.ToUInt16(itmPluginControl.GetValue(LED.ProductId));
                            if (!checkProductIds.ContainsKey(objDeviceProductId))
                            {
                                checkProductIds.Add(objDeviceProductId, itmPluginControl);
                                widthForPlugins = widthForPlugins + itmPluginControl.Width;
                            }
                            if (audioChromaCount == checkProductIds.Count)
                                isRegionDeviceSet = true;
                        }

                        else if (!deviceInstance.IsRegionBased)
                            widthForPlugins = widthForPlugins + itmPluginControl.Width;
                    }
                }
            }
            return widthForPlugins;
        }
        /// <summary>
        /// To set the positioning of the device layouts based on the profile which is loaded.
        /// </summary>
        /// <param name="parentCanvas"></param>
        public void SetPositioning(Canvas parentCanvas, object DataContext)
        {
            // Runs only when there is a selected profile that also has a selected effect;
            // otherwise controls keep their current positions.
            if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile != null && ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect != null)
            {
                foreach (DeviceInfo objDevice in ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.DevicePositions)
                {
                    DeviceInstance objDeviceInstance = DeviceHelper.GetDeviceInstance(objDevice);
                    // Entries with X or Y equal to 0 are not applied, so an entry at X 0, Y 200
                    // leaves its control where it is.
                    if (objDevice.DevicePosition.X != 0 && objDevice.DevicePosition.Y != 0)
                    {
                        UserControl objpositionlayout = null;
                        if (objDeviceInstance.IsRegionBased == false)
                        {
                            // Single-control entries match a control by product, edition and strip
                            // number.
                            objpositionlayout = parentCanvas.Children.OfType<UserControl>().Where(z => Convert.ToUInt16(z.GetValue(LED.ProductId)) == objDevice.Product_ID && Convert.ToUInt16(z.GetValue(LED.EditionID)) == objDevice.Edition_ID && Convert.ToUInt16(z.GetValue(LED.StripNumber)) == objDevice.StripNumber).FirstOrDefault();
                        }
                        else
                        {
                            // Region-based entries match a control of the same type, then by
                            // region ID from GetProperties()[0] and product ID; the first such
                            // control wins.
                            var regionPositionLayout = parentCanvas.Children.OfType<UserControl>().Where(y => Convert.ToUInt16(y.GetValue(LED.ProductType)) == objDevice.Type);
                            foreach (UserControl itm in regionPositionLayout)
                            {
                                var id = Convert.ToInt16(itm.GetValue(LED.ProductId));
                                List<object> objRetValue = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)itm).GetProperties();
                                if (objRetValue.Count > 0 && (UInt32)objRetValue[0] == objDevice.RegionId && id == objDevice.Product_ID)
                                {
                                    objpositionlayout = itm;
                                    break;
                                }
                            }
                        }
                        if (objpositionlayout != null)
                        {
                            ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)objpositionlayout).SetPositioning(objDevice.DevicePosition);
                            // The connected-device entry is matched by product and region ID only,
                            // not by edition or strip.
                            var objConnectedDevice = ((ChromaStudioVM)DataContext).ChromaConnectedDevices.FirstOrDefault(x => x.Product_ID == objDevice.Product_ID && x.RegionId == objDevice.RegionId);
                            if (objConnectedDevice != null)
                            {
                                objConnectedDevice.DevicePosition = objDevice.DevicePosition;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Function to Set the initial viewport for the canvas.
        /// </summary>
        /// <param name="mainScroller"></param>
        private void SetInitialViewPortForCanvas(ScrollViewer mainScroller)
        {
            // Scrolls to the middle of the content: half of each scrollable extent, so a
            // scrollable height of 2000 gives a vertical offset of 1000.
            mainScroller.ScrollToVerticalOffset(Convert.ToDouble(mainScroller.GetValue(ScrollViewer.ScrollableHeightProperty)) / 2);
            mainScroller.ScrollToHorizontalOffset(Convert.ToDouble(mainScroller.GetValue(ScrollViewer.ScrollableWidthProperty)) / 2);
        }

        public void SetViewPortForCanvas(ScrollViewer mainScroller, Canvas parentCanvas, double zoomValueX, double zoomValueY)
        {
            // Finds the bounding box of all children, then scrolls so its left and top edges
            // appear one grid cell inside the view.
            if (parentCanvas.Children.Count > 0)
            {
                UserControl objFirstChild = (UserControl)parentCanvas.Children[0];
                double left = Canvas.GetLeft(objFirstChild),
                       right = Canvas.GetLeft(objFirstChild) + objFirstChild.ActualWidth,
                       top = Canvas.GetTop(objFirstChild),
                       bottom = Canvas.GetTop(objFirstChild) + objFirstChild.ActualHeight;

                if (parentCanvas.Children.Count > 1)
                {
                    foreach (UserControl objPluginControl in parentCanvas.Children)
                    {
                        if (left > Canvas.GetLeft(objPluginControl))
                            left = Canvas.GetLeft(objPluginControl);
                        if (right < Canvas.GetLeft(objPluginControl) + objPluginControl.ActualWidth)
                            right = Canvas.GetLeft(objPluginControl) + objPluginControl.ActualWidth;
                        if (top > Canvas.GetTop(objPluginControl))
                            top = Canvas.GetTop(objPluginControl);
                        if (bottom < Canvas.GetTop(objPluginControl) + objPluginControl.ActualHeight)
                            bottom = Canvas.GetTop(objPluginControl) + objPluginControl.ActualHeight;
                    }
                }
                // Scrolling to both ends and calling UpdateLayout brings the offsets to 0 before
                // the relative scroll, so the result does not depend on the earlier scroll
                // position.
                mainScroller.ScrollToLeftEnd();
                mainScroller.ScrollToTop();
                mainScroller.UpdateLayout();
                // Canvas coordinates are scaled by the zoom factor to get scroll offsets: left 400
                // at zoom 1.5 gives 600 - 40 = 560.
                mainScroller.ScrollToHorizontalOffset(mainScroller.HorizontalOffset + (left * zoomValueX) - GridCellSize);
                mainScroller.ScrollToVerticalOffset(mainScroller.VerticalOffset + (top * zoomValueY) - GridCellSize);
                mainScroller.UpdateLayout();
            }
        }

        /// <summary>
        /// To Handle Mouse down event of Connected Devices
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObjConnectedDevice_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Presses act only in move mode and only while neither Space nor H is held.
            if (SelectedToolbarOption == "btnLS_Move" && !Keyboard.IsKeyDown(Key.Space) && !Keyboard.IsKeyDown(Key.H))
            {
                // A press on the ellipse named ellipseChroma rotates a region-based control
                // instead of starting a drag, then flags any overlap caused by the rotation.
                Ellipse rotateButton = e.OriginalSource as Ellipse;
                if (rotateButton != null && rotateButton.Name == "ellipseChroma")
                {
                    FrameworkElement objFrameworkElement = sender as FrameworkElement;
                    DeviceInstance objDeviceInstance = GetDeviceInstance(Convert.ToInt32(objFrameworkElement.GetValue(LED.ProductId)));
                    if (objDeviceInstance.IsRegionBased == true)
                    {
                        ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)objFrameworkElement).Rotate();
                        CheckOverlappingOnRotation(sender as UserControl);
                    }
                }
                else
                {
                    FrameworkElement objFrameworkElement = sender as FrameworkElement;
                    // Starts a drag: stores the press offset and the starting canvas position,
                    // makes the control semi-transparent and raises its Z-index to 10 so it draws
                    // above the others while moving.
                    anchorPoint = e.GetPosition(objFrameworkElement);
                    this.originalPosition.X = Canvas.GetLeft(objFrameworkElement);
                    this.originalPosition.Y = Canvas.GetTop(objFrameworkElement);
                    this.isInDrag = true;
                    objMovingControl = objFrameworkElement;
                    objFrameworkElement.Opacity = 0.5;
                    Panel.SetZIndex(objFrameworkElement, 10);
                }
            }
        }

        /// <summary>
        /// After a rotation, turns the rotated control's brdChromaBox border red when its new
        /// rectangle touches a control of another product or another strip of the same product.
        /// This method never clears the border; ReleasinResourcesOnMouseUp sets it back to
        /// transparent for region-based controls.
        /// </summary>
        private void CheckOverlappingOnRotation(UserControl rotatedPlugin)
        {
            // Expects the rotated control's parent to be a Canvas; the result of the cast is used
            // without a null check.
            Canvas parentCanvas = rotatedPlugin.Parent as Canvas;
            Rect checkRect = new Rect(Canvas.GetLeft(rotatedPlugin), Canvas.GetTop(rotatedPlugin), rotatedPlugin.Width, rotatedPlugin.Height);
            foreach (UserControl objPluginControl in parentCanvas.Children)
            {
                if (Convert.ToInt16(objPluginControl.GetValue(LED.ProductId)) != Convert.ToInt16(rotatedPlugin.GetValue(LED.ProductId)))
                {
                    Rect objPluginRect = new Rect(Canvas.GetLeft(objPluginControl), Canvas.GetTop(objPluginControl), objPluginControl.Width, objPluginControl.Height);
                    if (checkRect.IntersectsWith(objPluginRect))
                    {
                        Border objmainBackgroundBorder = rotatedPlugin.FindName("brdChromaBox") as Border;
                        if (objmainBackgroundBorder != null)
                            objmainBackgroundBorder.BorderBrush = new SolidColorBrush(Colors.Red);
                    }
                }
                else if (Convert.ToInt16(objPluginControl.GetValue(LED.StripNumber)) != Convert.ToInt16(rotatedPlugin.GetValue(LED.StripNumber)))
                {
                    Rect objPluginRect = new Rect(Canvas.GetLeft(objPluginControl), Canvas.GetTop(objPluginControl), objPluginControl.Width, objPluginControl.Height);

                    if (checkRect.IntersectsWith(objPluginRect))
                    {
                        Border objmainBackgroundBorder = rotatedPlugin.FindName("brdChromaBox") as Border;
                        if (objmainBackgroundBorder != null)
                            objmainBackgroundBorder.BorderBrush = new SolidColorBrush(Colors.Red);
                    }
                }
            }

        }

        /// <summary>
        /// To handle mouse up event of Connected Device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObjConnectedDevice_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release ends a drag only in move mode while a drag is active.
            if (SelectedToolbarOption == "btnLS_Move" && isInDrag)
            {
                ReleasinResourcesOnMouseUp();
            }
        }

        /// <summary>
        /// Finishes a drag: restores opacity and Z-index, then drops the control where rectMove
        /// shows, docks a mouse into the hovered mat, or lifts a mouse out of its slot. Positions
        /// are not written to the view model here.
        /// </summary>
        public void ReleasinResourcesOnMouseUp()
        {
            FrameworkElement objFrameworkElement = objMovingControl as FrameworkElement;
            isInDrag = false;
            Panel.SetZIndex(objFrameworkElement, 0);
            objFrameworkElement.Opacity = 1;
            Rectangle moveRectangle;
            // rectMove lives on the main canvas; for a docked mouse it is reached through the
            // slot, the slot's parent canvas, the mat control and then the main canvas.
            if ((((UserControl)objMovingControl).Parent as Canvas).Name == "cnvMousePlacement")
            {
                moveRectangle = ((((((UserControl)objMovingControl).Parent as Canvas).Parent as Canvas).Parent as UserControl).Parent as Canvas).FindName("rectMove") as Rectangle;
            }
            else
            {
                moveRectangle = (((UserControl)objMovingControl).Parent as Canvas).FindName("rectMove") as Rectangle;
            }
            // A rectangle coordinate of exactly 0 becomes 40, so a drop at the canvas edge lands
            // one grid cell in.
            if (Canvas.GetLeft(moveRectangle) == 0)
            {
                moveRectangle.SetValue(Canvas.LeftProperty, Convert.ToDouble("40.00"));
            }
            if (Canvas.GetTop(moveRectangle) == 0)
            {
                moveRectangle.SetValue(Canvas.TopProperty, Convert.ToDouble("40.00"));
            }
            // A mouse hovering a mat with a free slot is moved into that slot at 0,0 with Z-index
            // 3, the press and release handlers are attached to it again, both controls are made
            // opaque and the hover state is cleared.
            if (Convert.ToInt32((objMovingControl as FrameworkElement).GetValue(LED.ProductType)) == MouseDeviceType && this.objOverlappedMousemat != null)
            {
                Canvas parent = (this.objOverlappedMousemat as FrameworkElement).FindName("cnvMousePlacement") as Canvas;
                Canvas currentParent = VisualTreeHelper.GetParent(objFrameworkElement) as Canvas;
                if (currentParent != null)
                {
                    currentParent.Children.Remove(objFrameworkElement);
                    (objMovingControl as FrameworkElement).PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ObjConnectedDevice_PreviewMouseLeftButtonDown);
                    (objMovingControl as FrameworkElement).MouseLeftButtonUp += new MouseButtonEventHandler(ObjConnectedDevice_PreviewMouseLeftButtonUp);
                    parent.Children.Add(objFrameworkElement);
                    ((UserControl)objMovingControl).SetValue(Canvas.LeftProperty, Convert.ToDouble("0"));
                    ((UserControl)objMovingControl).SetValue(Canvas.TopProperty, Convert.ToDouble("0"));
                    (this.objOverlappedMousemat as FrameworkElement).Opacity = 1;
                    (objMovingControl as FrameworkElement).Opacity = 1;
                    Panel.SetZIndex(objFrameworkElement, 3);
                    objOverlappedMousemat = null;
                }
            }
            else if ((((UserControl)objMovingControl).Parent as Canvas).Name != "cnvMousePlacement")
            {
                ((UserControl)objMovingControl).SetValue(Canvas.LeftProperty, Convert.ToDouble(Canvas.GetLeft(moveRectangle)));
                ((UserControl)objMovingControl).SetValue(Canvas.TopProperty, Convert.ToDouble(Canvas.GetTop(moveRectangle)));
            }
            else
            {
                // Control still logically parented by a slot: when its visual parent is not the
                // slot it is moved to the main canvas at the rectangle's position, and the mat's
                // opacity is reset in either case.
                Canvas currentParent = VisualTreeHelper.GetParent(objFrameworkElement) as Canvas;
                if (currentParent.Name != "cnvMousePlacement")
                {

                    Canvas parentParent = (((((UserControl)objMovingControl).Parent as Canvas).Parent as Canvas).Parent as UserControl).Parent as Canvas;
                    currentParent.Children.Remove(objFrameworkElement);
                    parentParent.Children.Add(objFrameworkElement);
                    ((currentParent.Parent as FrameworkElement).Parent as FrameworkElement).Opacity = 1;
                    ((UserControl)objMovingControl).SetValue(Canvas.LeftProperty, Convert.ToDouble(Canvas.GetLeft(moveRectangle)));
                    ((UserControl)objMovingControl).SetValue(Canvas.TopProperty, Convert.ToDouble(Canvas.GetTop(moveRectangle)));
                }
                ((currentParent.Parent as FrameworkElement).Parent as FrameworkElement).Opacity = 1;
            }

            // Region-based controls lose the red overlap border that a rotation may have set.
            if (GetDeviceInstance(Convert.ToInt32(((UserControl)objMovingControl).GetValue(LED.ProductId))).IsRegionBased == true)
            {
                Border objmainBackgroundBorder = ((UserControl)objMovingControl).FindName("brdChromaBox") as Border;
                if (objmainBackgroundBorder != null)
                    objmainBackgroundBorder.BorderBrush = new SolidColorBrush(Colors.Transparent);
            }

            // Clearing objMovingControl ends the drag; the rectangle stays hidden until the next
            // move shows it again.
            objMovingControl = null;
            moveRectangle.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// To update the Device positioning of the plugins the values to Profiles
        /// </summary>
        /// <param name="parentCanvas"></param>
        public void UpdatePositioningAfterDrag(Canvas parentCanvas, object DataContext)
        {
            // Copies each control's GetPositioning into its ChromaConnectedDevices entry and its
            // selected-profile entry. A selected profile and a connected-device entry for every
            // control are required, as both are dereferenced.
            var allPluginControls = parentCanvas.Children.OfType<UserControl>();
            foreach (UserControl itmPluginControl in allPluginControls)
            {
                var productId = Convert.ToInt32(itmPluginControl.GetValue(LED.ProductId));
                var editionId = Convert.ToInt32(itmPluginControl.GetValue(LED.EditionID));
                var stripNumber = Convert.ToInt32(itmPluginControl.GetValue(LED.StripNumber));
                DevPos objLayoutProps = new DevPos();
                objLayoutProps = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)itmPluginControl).GetPositioning();
                var objConnectedDevice = ((ChromaStudioVM)DataContext).ChromaConnectedDevices.Where(z => z.Product_ID == productId && z.Edition_ID == editionId && z.StripNumber == stripNumber).FirstOrDefault();
                objConnectedDevice.DevicePosition = objLayoutProps;
                var profileDeviceItem = ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.DevicePositions.Where(z => z.Product_ID == productId && z.Edition_ID == editionId && z.StripNumber == stripNumber).FirstOrDefault();
                if (profileDeviceItem != null)
                {
                    profileDeviceItem.DevicePosition = objLayoutProps;
                }
                // Mats and docks also refresh the position of the mouse docked in their slot,
                // which is not a direct child of the canvas.
                if (objConnectedDevice.Type == MousematDeviceType || objConnectedDevice.Type == MouseDockDeviceType)
                {
                    CheckMouseInMouseMat(itmPluginControl, DataContext);
                }
            }
        }

        private void CheckMouseInMouseMat(UserControl objControl, object DataContext)
        {
            // Only the first child of the slot is treated as the docked mouse, and its profile
            // entry is matched by product and edition only.
            var mouseMatCanvas = objControl.FindName("cnvMousePlacement") as Canvas;
            if (mouseMatCanvas != null && mouseMatCanvas.Children.Count > 0)
            {
                var mouseControl = mouseMatCanvas.Children[0] as UserControl;
                var productId = Convert.ToInt32(mouseControl.GetValue(LED.ProductId));
                var editionId = Convert.ToInt32(mouseControl.GetValue(LED.EditionID));
                var stripNumber = Convert.ToInt32(mouseControl.GetValue(LED.StripNumber));

                var mouseInConnectedDevices = ((ChromaStudioVM)DataContext).ChromaConnectedDevices.Where(z => z.Product_ID == productId && z.Edition_ID == editionId && z.StripNumber == stripNumber).FirstOrDefault();
                var mouseInDeviceSelectOption = ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.DevicePositions.Where(z => z.Product_ID == mouseInConnectedDevices.Product_ID && z.Edition_ID == mouseInConnectedDevices.Edition_ID).FirstOrDefault();
                mouseInConnectedDevices.DevicePosition = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)mouseControl).GetPositioning();
                if (mouseInDeviceSelectOption != null)
                {
                    mouseInDeviceSelectOption.DevicePosition = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)mouseControl).GetPositioning();
                }
            }
        }

        public void Control_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves act only in move mode while neither Space nor H is held, and only during an
            // active drag.
            if (SelectedToolbarOption == "btnLS_Move" && !Keyboard.IsKeyDown(Key.Space) && !Keyboard.IsKeyDown(Key.H))
            {
                if (isInDrag)
                {
                    FrameworkElement objFrameworkElement = sender as FrameworkElement;
                    // The pointer position is taken relative to the sender, the element whose
                    // bounds the drag is kept within.
                    currentPoint = e.GetPosition(objFrameworkElement);

                    // Clamping keeps the control inside the sender: with anchor X 20, control
                    // width 100 and sender width 1000, pointer 5 becomes 20 (left 0) and pointer
                    // 950 becomes 920 (left 900).
                    if (currentPoint.X - anchorPoint.X < 0)
                        currentPoint.X = anchorPoint.X;
                    if (currentPoint.X - anchorPoint.X + ((UserControl)objMovingControl).Width > objFrameworkElement.ActualWidth)
                        currentPoint.X = objFrameworkElement.ActualWidth - ((UserControl)objMovingControl).Width + anchorPoint.X;
                    if (currentPoint.Y - anchorPoint.Y < 0)
                        currentPoint.Y = anchorPoint.Y;
                    if (currentPoint.Y - anchorPoint.Y + ((UserControl)objMovingControl).Height > objFrameworkElement.ActualHeight)
                        currentPoint.Y = objFrameworkElement.ActualHeight - ((UserControl)objMovingControl).Height + anchorPoint.Y;

                    // A mouse dragged out of a mat's slot is lifted to the main canvas on its
                    // first move and the mat's opacity is restored; from then on its coordinates
                    // are main-canvas coordinates.
                    if ((((UserControl)objMovingControl).Parent as Canvas).Name == "cnvMousePlacement")
                    {
                        ((((objMovingControl as FrameworkElement).Parent as Canvas).Parent as Canvas).Parent as UserControl).Opacity = 1.0;

                        Canvas parentCanvas = (VisualTreeHelper.GetParent(objMovingControl as FrameworkElement) as Canvas);
                        Canvas Actualcanvas = ((((((objMovingControl as FrameworkElement).Parent as Canvas).Parent as Canvas).Parent as UserControl).Parent as Canvas));
                        parentCanvas.Children.Remove((objMovingControl as FrameworkElement));
                        Actualcanvas.Children.Add((objMovingControl as FrameworkElement));
                    }
                    ((UserControl)objMovingControl).SetValue(Canvas.LeftProperty, (currentPoint.X - anchorPoint.X));
                    ((UserControl)objMovingControl).SetValue(Canvas.TopProperty, (currentPoint.Y - anchorPoint.Y));
                    UserControl objOverlappedControl = IsControlOverlapping(objMovingControl as FrameworkElement);
                    // The hovered-mat field is cleared on every move and set again only by
                    // DisplayMouseInMouseMat, so on release it reflects the latest position.
                    this.objOverlappedMousemat = null;
                    // No overlap shows a grid-snapped drop zone; a mouse over a mat or dock shows
                    // the slot when it is free; any other overlap, or a full or collapsed slot,
                    // goes to DisplayDropZone_Irregular.
                    if (objOverlappedControl == null)
                    {
                        DisplayDropZone_Normal();
                    }
                    else if (Convert.ToInt32(objOverlappedControl.GetValue(LED.ProductType)) == MousematDeviceType || Convert.ToInt32(objOverlappedControl.GetValue(LED.ProductType)) == MouseDockDeviceType)
                    {
                        if (Convert.ToInt32((objMovingControl as FrameworkElement).GetValue(LED.ProductType)) == MouseDeviceType)
                        {
                            if (!DisplayMouseInMouseMat(objOverlappedControl))
                            {
                                DisplayDropZone_Irregular(objOverlappedControl);
                            }
                        }
                        else
                        {
                            DisplayDropZone_Irregular(objOverlappedControl);
                        }
                    }
                    else
                    {
                        DisplayDropZone_Irregular(objOverlappedControl);
                    }
                }
            }
        }

        bool DisplayMouseInMouseMat(UserControl objOverlappedControl)
        {
            // Returns false when the slot is collapsed or already holds a control. Otherwise
            // rectMove is shown over the slot at the mat's canvas position plus the slot's offset
            // inside the mat, so a mat at 400,200 with its slot at 60,30 puts the rectangle at
            // 460,230, and the mat is remembered for the drop.
            Canvas objPathToDrop = objOverlappedControl.FindName("cnvMousePlacement") as Canvas;
            if (objPathToDrop.Visibility == Visibility.Collapsed)
                return false;
            if (objPathToDrop == null)
                return false;
            if (objPathToDrop.Children.Count > 0)
                return false;

            Rectangle moveRectangle = (((UserControl)objMovingControl).Parent as Canvas).FindName("rectMove") as Rectangle;
            moveRectangle.Visibility = Visibility.Visible;
            moveRectangle.Width = ((UserControl)objMovingControl).Width;
            moveRectangle.Height = ((UserControl)objMovingControl).Height;
            double rectMouseLeft = Convert.ToDouble(Canvas.GetLeft(objOverlappedControl)) + Convert.ToDouble(Canvas.GetLeft(objPathToDrop));
            double rectMouseTop = Convert.ToDouble(Canvas.GetTop(objOverlappedControl)) + Convert.ToDouble(Canvas.GetTop(objPathToDrop));
            moveRectangle.SetValue(Canvas.LeftProperty, rectMouseLeft);
            moveRectangle.SetValue(Canvas.TopProperty, rectMouseTop);
            this.objOverlappedMousemat = objOverlappedControl;
            return true;
        }

        /// <summary>
        /// Returns the last child, in canvas order, whose rectangle intersects the dragged control;
        /// the parameter only selects the canvas, and the moving rectangle is taken from
        /// objMovingControl. Same-product controls are ignored except other strips of a
        /// region-based product.
        /// </summary>
        public UserControl IsControlOverlapping(FrameworkElement objPluginControl)
        {
            UserControl returnControlOverlapped = null;
            Canvas parentCanvas = objPluginControl.Parent as Canvas;
            // From a mouse slot the search climbs to the main canvas, where the other controls
            // live.
            if (parentCanvas.Name == "cnvMousePlacement")
                parentCanvas = ((parentCanvas.Parent as Canvas).Parent as UserControl).Parent as Canvas;
            Rect moveControlCoordinates = new Rect(Canvas.GetLeft(objMovingControl as FrameworkElement), Canvas.GetTop(objMovingControl as FrameworkElement), (objMovingControl as FrameworkElement).Width, (objMovingControl as FrameworkElement).Height);
            var productId = Convert.ToInt16((objMovingControl as FrameworkElement).GetValue(LED.ProductId));

            foreach (UserControl objControl in parentCanvas.Children)
            {
                DeviceInstance objDeviceInstance = GetDeviceInstance(productId);

                if (Convert.ToInt16(objControl.GetValue(LED.ProductId)) != productId)
                {
                    Rect objectCoordinates = new Rect(Canvas.GetLeft(objControl), Canvas.GetTop(objControl), objControl.Width, objControl.Height);
                    if (moveControlCoordinates.IntersectsWith(objectCoordinates))
                        returnControlOverlapped = objControl;
                }
                else
                {
                    if (objDeviceInstance.IsRegionBased && Convert.ToInt16(objControl.GetValue(LED.ProductId)) == productId && Convert.ToInt16(objControl.GetValue(LED.StripNumber)) != Convert.ToInt16((objMovingControl as FrameworkElement).GetValue(LED.StripNumber)))
                    {
                        Rect objectCoordinates = new Rect(Canvas.GetLeft(objControl), Canvas.GetTop(objControl), objControl.Width, objControl.Height);
                        if (moveControlCoordinates.IntersectsWith(objectCoordinates))
                            returnControlOverlapped = objControl;
                    }
                }


            }

            return returnControlOverlapped;

        }
        /// <summary>
        /// Shows rectMove at the dragged control's size, at its current position snapped to the
        /// grid.
        /// </summary>
        void DisplayDropZone_Normal()
        {
            Rectangle moveRectangle;
            if ((((UserControl)objMovingControl).Parent as Canvas).Name == "cnvMousePlacement")
            {
                moveRectangle = ((((((UserControl)objMovingControl).Parent as Canvas).Parent as Canvas).Parent as UserControl).Parent as Canvas).FindName("rectMove") as Rectangle;
            }
            else
            {
                moveRectangle = (((UserControl)objMovingControl).Parent as Canvas).FindName("rectMove") as Rectangle;
            }
            moveRectangle.Visibility = Visibility.Visible;
            moveRectangle.Width = ((UserControl)objMovingControl).Width;
            moveRectangle.Height = ((UserControl)objMovingControl).Height;
            // Example: left 173 and top 190 give 4.325 and 4.75, which round to 4 and 5, so the
            // rectangle sits at 160,200.
            double rectMouseLeft = Convert.ToDouble(Canvas.GetLeft((UserControl)objMovingControl));

            rectMouseLeft = GridCellSize * Math.Round(rectMouseLeft / GridCellSize);

            double rectMouseTop = Convert.ToDouble(Canvas.GetTop((UserControl)objMovingControl));
            rectMouseTop = GridCellSize * Math.Round(rectMouseTop / GridCellSize);

            moveRectangle.SetValue(Canvas.LeftProperty, rectMouseLeft);
            moveRectangle.SetValue(Canvas.TopProperty, rectMouseTop);
        }
        void DisplayDropZone_Irregular(UserControl objOverlappedControl)
        {

            Rectangle moveRectangle;
            if ((((UserControl)objMovingControl).Parent as Canvas).Name == "cnvMousePlacement")
            {
                // For a mouse still parented by a slot, rectMove is taken from the overlapped
                // control's canvas instead.
                moveRectangle = ((objOverlappedControl.Parent as Canvas).FindName("rectMove") as Rectangle);
            }
            else
            {
                moveRectangle = ((((UserControl)objMovingControl).Parent as Canvas).FindName("rectMove") as Rectangle);
            }
            moveRectangle.Visibility = Visibility.Visible;
            moveRectangle.Width = ((UserControl)objMovingControl).Width;
            moveRectangle.Height = ((UserControl)objMovingControl).Height;
            // Absolute distances from the drag start decide whether the suggested spot is beside
            // or above and below the overlapped control.
            double mouseleft = Canvas.GetLeft((UserControl)objMovingControl),
                 mouseTop = Canvas.GetTop((UserControl)objMovingControl),
                 originalleft = this.originalPosition.X,
                 originalTop = this.originalPosition.Y,
                 horizontalMove = mouseleft - originalleft,
                 verticalMove = mouseTop - originalTop;

            if (horizontalMove < 0)
                horizontalMove = horizontalMove * (-1);
            if (verticalMove < 0)
                verticalMove = verticalMove * (-1);
            // The second test makes horizontal the usual choice: vertical is used only when the
            // vertical move exceeds the horizontal move plus the rectangle width. With width 120,
            // 10 across and 100 down gives 130 > 100, so horizontal; 10 across and 200 down goes
            // vertical.
            if (horizontalMove > verticalMove || horizontalMove + moveRectangle.Width > verticalMove)
            {
                DisplayHorizontal(moveRectangle, objOverlappedControl);
            }
            else
            {
                DisplayVertical(moveRectangle, objOverlappedControl);
            }
        }
        /// <summary>
        /// Places the drop zone above or below the overlapped control, on the same canvas the
        /// overlap was found on.
        /// </summary>
        void DisplayVertical(Rectangle moveRectangle, UserControl objOverlappedControl)
        {
            Canvas parentCanvas;

            if ((((UserControl)objMovingControl).Parent as Canvas).Name == "cnvMousePlacement")
            {
                parentCanvas = (objOverlappedControl.Parent as Canvas);
            }
            else
            {
                parentCanvas = (((UserControl)objMovingControl).Parent as Canvas);
            }

            double mouseTop = Canvas.GetTop((UserControl)objMovingControl),
                 overlappedTop = Canvas.GetTop(objOverlappedControl);

            // Moving down onto the overlapped control from above: more than half the dragged
            // height past its top puts the zone below it, otherwise above. Height 80, overlapped
            // top 200, dragged top 150 give (150 + 80 - 200) / 80 = 0.375, so above, at 120 when
            // that spot is free.
            if (mouseTop < overlappedTop && mouseTop > originalPosition.Y)
            {
                if (((mouseTop + moveRectangle.ActualHeight - overlappedTop) / moveRectangle.Height) > 0.5)
                {
                    Point locationPoint = FindEmptyLocation(objMovingControl as UserControl, Canvas.GetLeft(objOverlappedControl), Canvas.GetTop(objOverlappedControl) + objOverlappedControl.ActualHeight, parentCanvas);
                    moveRectangle.SetValue(Canvas.LeftProperty, locationPoint.X);
                    moveRectangle.SetValue(Canvas.TopProperty, locationPoint.Y);
                }
                else
                {
                    Point locationPoint = FindEmptyLocation(objMovingControl as UserControl, Canvas.GetLeft(objMovingControl as UserControl), Canvas.GetTop(objOverlappedControl) - ((UserControl)objMovingControl).ActualHeight, parentCanvas);

                    moveRectangle.SetValue(Canvas.LeftProperty, locationPoint.X);
                    moveRectangle.SetValue(Canvas.TopProperty, locationPoint.Y);
                }

            }
            else if (mouseTop < originalPosition.Y)
            {
                // Moving up: an overlap of more than half the dragged height puts the zone above
                // the overlapped control, otherwise below it. Any other case, such as moving down
                // past the overlapped top, leaves the rectangle where it was.
                if (((Canvas.GetTop(objOverlappedControl) + objOverlappedControl.ActualHeight - mouseTop) / moveRectangle.Height) > 0.5)
                {
                    Point locationPoint = FindEmptyLocation(objMovingControl as UserControl, Canvas.GetLeft(objMovingControl as UserControl), Canvas.GetTop(objOverlappedControl) - ((UserControl)objMovingControl).ActualHeight, parentCanvas);
                    moveRectangle.SetValue(Canvas.LeftProperty, locationPoint.X);
                    moveRectangle.SetValue(Canvas.TopProperty, locationPoint.Y);
                }
                else
                {
                    Point locationPoint = FindEmptyLocation(objMovingControl as UserControl, Canvas.GetLeft(objOverlappedControl), Canvas.GetTop(objOverlappedControl) + objOverlappedControl.ActualHeight, parentCanvas);
                    moveRectangle.SetValue(Canvas.LeftProperty, locationPoint.X);
                    moveRectangle.SetValue(Canvas.TopProperty, locationPoint.Y);
                }
            }
        }
        /// <summary>
        /// Places the drop zone to the left or right of the overlapped control, aligned with its
        /// top.
        /// </summary>
        void DisplayHorizontal(Rectangle moveRectangle, UserControl objOverlappedControl)
        {
            Canvas parentCanvas;
            if ((((UserControl)objMovingControl).Parent as Canvas).Name == "cnvMousePlacement")
            {
                parentCanvas = (objOverlappedControl.Parent as Canvas);
            }
            else
            {
                parentCanvas = (((UserControl)objMovingControl).Parent as Canvas);
            }


            double mouseLeft = Canvas.GetLeft((UserControl)objMovingControl),
                 overlappedLeft = Canvas.GetLeft(objOverlappedControl);

            // Moving left onto the overlapped control from its right: an overlap over half the
            // width puts the zone left of it, otherwise right. Width 100, overlapped at 300 and
            // 200 wide, dragged left 450 give (500 - 450) / 100 = 0.5, not above 0.5, so right, at
            // 500.
            if (mouseLeft > overlappedLeft && mouseLeft < originalPosition.X)
            {
                if (((Canvas.GetLeft(objOverlappedControl) + objOverlappedControl.ActualWidth - mouseLeft) / moveRectangle.Width) > 0.5)
                {
                    Point locationPoint = FindEmptyLocation(objMovingControl as UserControl, Canvas.GetLeft(objOverlappedControl) - moveRectangle.ActualWidth, Canvas.GetTop(objOverlappedControl), parentCanvas);
                    moveRectangle.SetValue(Canvas.LeftProperty, locationPoint.X);
                    moveRectangle.SetValue(Canvas.TopProperty, locationPoint.Y);
                }
                else
                {
                    Point locationPoint = FindEmptyLocation(objMovingControl as UserControl, Canvas.GetLeft(objOverlappedControl) + objOverlappedControl.ActualWidth, Canvas.GetTop(objOverlappedControl), parentCanvas);
                    moveRectangle.SetValue(Canvas.LeftProperty, locationPoint.X);
                    moveRectangle.SetValue(Canvas.TopProperty, locationPoint.Y);
                }


            }
            else if (mouseLeft > originalPosition.X)
            {
                // Moving right: more than half the dragged width past the overlapped left edge
                // puts the zone right of it, otherwise left. Any other case leaves the rectangle
                // where it was.
                if (((Canvas.GetLeft(objMovingControl as UserControl) + (objMovingControl as UserControl).ActualWidth - overlappedLeft) / moveRectangle.Width) > 0.5)
                {
                    Point locationPoint = FindEmptyLocation(objMovingControl as UserControl, Canvas.GetLeft(objOverlappedControl) + objOverlappedControl.ActualWidth, Canvas.GetTop(objOverlappedControl), parentCanvas);
                    moveRectangle.SetValue(Canvas.LeftProperty, locationPoint.X);
                    moveRectangle.SetValue(Canvas.TopProperty, locationPoint.Y);
                }
                else
                {
                    Point locationPoint = FindEmptyLocation(objMovingControl as UserControl, Canvas.GetLeft(objOverlappedControl) - moveRectangle.ActualWidth, Canvas.GetTop(objOverlappedControl), parentCanvas);
                    moveRectangle.SetValue(Canvas.LeftProperty, locationPoint.X);
                    moveRectangle.SetValue(Canvas.TopProperty, locationPoint.Y);

                }
            }

        }

        /// <summary>
        /// Returns false as soon as newPosition intersects a child of the dragged control's canvas
        /// whose product ID differs from the overlapped control's; children sharing that product
        /// ID, including the overlapped control itself, are ignored.
        /// </summary>
        private bool CheckOverlapping(Rect newPosition, UserControl objOverlappedControl)
        {
            var overlappedProductId = Convert.ToInt16(objOverlappedControl.GetValue(LED.ProductId));
            bool isSpaceAvailble = true;
            Canvas parentCanvas = (((UserControl)objMovingControl).Parent as Canvas);

            foreach (UserControl objPluginInCanvas in parentCanvas.Children)
            {
                if (Convert.ToInt16(objPluginInCanvas.GetValue(LED.ProductId)) != overlappedProductId)
                {
                    Rect rectOps = new Rect(Canvas.GetLeft(objPluginInCanvas), Canvas.GetTop(objPluginInCanvas), objPluginInCanvas.Width, objPluginInCanvas.Height);
                    if (newPosition.IntersectsWith(rectOps))
                    {
                        return false;
                    }
                }
            }
            return (isSpaceAvailble);
        }

        /// <summary>
        /// To get maximum height and width which is required to place the plugin controls.
        /// </summary>
        /// <param name="parentCanvas"></param>
        /// <returns></returns>
        public Point GetMaximumHeightAndWidth(Canvas parentCanvas)
        {

            // An empty canvas needs no space.
            if (parentCanvas.Children.Count == 0)
                return new Point(0, 0);

            UserControl objFirstChild = (UserControl)parentCanvas.Children[0];

            // For first chroma added
            if (parentCanvas.Children.Count == 1)
            {
                // A single control reports its own size, falling back to its declared Width and
                // Height while ActualWidth or ActualHeight is still 0 before the first layout
                // pass.
                var width = objFirstChild.ActualWidth > 0 ? objFirstChild.ActualWidth : objFirstChild.Width;
                var height = objFirstChild.ActualHeight > 0 ? objFirstChild.ActualHeight : objFirstChild.Height;

                return new Point(width, height);
            }

            double left = Canvas.GetLeft(objFirstChild);
            double right = Canvas.GetLeft(objFirstChild) + objFirstChild.ActualWidth;
            double top = Canvas.GetTop(objFirstChild);
            double bottom = Canvas.GetTop(objFirstChild) + objFirstChild.ActualHeight;

            foreach (UserControl objPluginControl in parentCanvas.Children)
            {
                // UpdateLayout forces a layout pass so ActualWidth and ActualHeight are current.
                // Children at left 40 with width 300 and at left 400 with width 200 give a
                // required width of 600 - 40 = 560.
                objPluginControl.UpdateLayout();
                if (left > Canvas.GetLeft(objPluginControl))
                    left = Canvas.GetLeft(objPluginControl);
                if (right < Canvas.GetLeft(objPluginControl) + objPluginControl.ActualWidth)
                    right = Canvas.GetLeft(objPluginControl) + objPluginControl.ActualWidth;
                if (top > Canvas.GetTop(objPluginControl))
                    top = Canvas.GetTop(objPluginControl);
                if (bottom < Canvas.GetTop(objPluginControl) + objPluginControl.ActualHeight)
                    bottom = Canvas.GetTop(objPluginControl) + objPluginControl.ActualHeight;
            }
            return new Point(right - left, bottom - top);
        }

        public DeviceInstance GetDeviceInstance(int productId)
        {
            // Looks up the plugged device with this product ID in the application settings and
            // resolves its instance through DeviceHelper; when no device matches, the lookup
            // passes null on.
            return DeviceHelper.GetDeviceInstance(ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.FirstOrDefault(t => t.Product_ID == productId));
        }
    }
}
