/*
 * Code-behind for the lighting view's canvas of device controls, covering effect changes,
 * undo/redo snapshots, toolbar tooltips, zoom, and LightPac switching. When the profile selects a
 * new effect, the view rewires change handlers on that effect and on its Properties object, then
 * resets the canvas in one of two ways chosen by one-shot flags on the profile. Property edits
 * outside the Pen and Paint tools push device and region snapshots to the undo manager. The fields
 * LastPropertyName, UndoRedoCount, updateCounter and callfromEffectTypeChange tie these handlers
 * together. When the LightPac combo box switches away from an uncommitted profile, the view asks
 * whether to save it, and callFromAutomaticSelectionChange stops the view's own reselections from
 * running that check again.
 */
#region

using Contract.LightingEffectsLib;
using Microsoft.Win32;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.CS.Common;
using Ixtelin.Welbevia.CustomProperties;
using Ixtelin.Welbevia.EffectPropertiesBase;
using Ixtelin.Welbevia.LightingEffectsModel;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.LightpacExportWindow;
using Ixtelin.Welbevia.LightpacImportWindow;
using Ixtelin.Welbevia.LigthingStudioModel;
using Ixtelin.Welbevia.PreviewEffectUtilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using UndoMethods;
using System.Threading.Tasks;
#endregion

namespace Ixtelin.Welbevia.LS.PluginView
{
    using LightingEffects = Ixtelin.Welbevia.LightingEffectsModel.LightingEffects;
    using App = System.Windows.Application;
    /// <summary>
    ///     Interaction logic for PluginView.xaml
    /// </summary>
    public partial class PluginView : System.Windows.Controls.UserControl
    {

        #region Implementations

       
       
        /// <summary>
        /// Acts only on the "SelectedEffect" change of the selected profile and ignores other
        /// property names. DataContext is cast to the studio view model on each access, so it must
        /// hold that type.
        /// </summary>
        private void SelectedLightingProfile_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Rule for the name check: with any other property name, the handler does nothing,
            // including the empty-list reset further down.
            if (e.PropertyName == "SelectedEffect")
            {
                RzLogger.WriteLine("SelectedLightingProfile_PropertyChanged: started");

                // With a null SelectedEffect, the handler skips the rewiring and the reset
                // branches. Otherwise SelectedEffect_PropertyChanged1 is removed and then added
                // again, so the handler is attached exactly once, even if the same effect is
                // selected again.
                if (((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect != null)
                {


                    // In the LightPac toolbar state, selecting an effect also disables the
                    // properties panel.
                    if (((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).ToolBarState == ToolBarState.LightPac)
                    {

                        ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).PropertiesPanelEnabled = false;
                    }

                    ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(SelectedEffect_PropertyChanged1);
                    ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(SelectedEffect_PropertyChanged1);

                    // IsOpened is a one-shot flag. When it is set, the whole canvas is reset and
                    // the flag is cleared, so the next selection goes through the flag checks
                    // below.
                    if (((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).IsOpened)
                    {
                        ResetCnavasDevices(true);

                        ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).IsOpened = false;

                    }
                    else
                    {
                        // The flags are checked in the order selection-changed, delete, add. The
                        // first one found set causes a full canvas reset and is then cleared, so
                        // each flag affects a single SelectedEffect change.
                        if (!((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.IsEffectSelectionChanged)
                        {
                            if (!((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.IsEffectDeleteCalled)
                            {
                                if (!((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.IsEffectAddCalled)
                                {
                                    // With none of the flags set, this is an ordinary switch
                                    // between effects, and only the reset tied to the changed
                                    // effect runs.
                                    ResetCnavasDevicesOnChangeEffect();

                                }
                                else
                                {
                                    ResetCnavasDevices(true);
                                    ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.IsEffectAddCalled = false;
                                }
                            }
                            else
                            {
                                ResetCnavasDevices(true);
                                ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.IsEffectDeleteCalled = false;
                            }
                        }
                        else
                        {
                            ResetCnavasDevices(true);
                            ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.IsEffectSelectionChanged = false;
                        }

                    }
                    // After whichever reset ran, the new effect's colours are assigned to the LEDs
                    // on the canvas.
                    objEffectMapping.AssignColorstoLeds(canvasItems, DataContext);

                }

                // Checked whether or not an effect is selected: a profile with no effects always
                // ends with a cleared canvas.
                if (((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.LightingEffectsList.Count == 0)
                    ResetCnavasDevices(true);

                RzLogger.WriteLine("SelectedLightingProfile_PropertyChanged: finished");
            }
        }

        /// <summary>
        /// Listens on the selected effect and reacts to "GroupName", "EffectType" and "Properties".
        /// Other property names are ignored.
        /// </summary>
        private void SelectedEffect_PropertyChanged1(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "GroupName")
            {
                // Only a main group passes its name down: each effect in Groupeffects gets the
                // main group's GroupName. Renaming a member leaves the group unchanged.
                if (((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.IsMainGroup)
                {
                    foreach (LightingEffects item in ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.Groupeffects)
                    {
                        item.GroupName = ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.GroupName;
                    }
                }
            }
            else if (e.PropertyName == "EffectType")
            {
                // After a type change, an effect with a region list gets the per-effect reset, and
                // one without a list gets a full canvas reset.
                if (((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList != null)
                {
                    ResetCnavasDevicesOnChangeEffect();

                }
                else
                    ResetCnavasDevices(true);

                ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged -= new PropertyChangedEventHandler(SelectedEffect_PropertyChanged);
                ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged += new PropertyChangedEventHandler(SelectedEffect_PropertyChanged);
                // Set after SelectedEffect_PropertyChanged (which marks the profile uncommitted)
                // has been rewired onto Properties. Properties_PropertyChanged reads the flag so
                // that the first property change after a type switch is not stored as an undo
                // step, and it clears the flag when it next runs outside the Pen and Paint tools.
                callfromEffectTypeChange = true;
            }
            else if (e.PropertyName == "Properties")
            {
                // A newly assigned Properties object gets Properties_PropertyChanged, removed
                // first so it stays attached once. With null Properties nothing is wired.
                if (((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.Properties != null)
                {
                    ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged -= new PropertyChangedEventHandler(Properties_PropertyChanged);
                    ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged += new PropertyChangedEventHandler(Properties_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Reapplies the properties carried by an undo/redo event to every currently selected LED,
        /// under the event's property name.
        /// </summary>
        void Properties_UndoRedoPropertiesChanged(object sender, EffectPropertiesEventArgs e)
        {
            // The LED selection is read at the time of the event, not when the change was first
            // made.
            List<DeviceInfo> selectedleds = GetAllSelectedLeds();
            AssignEffectProperties(e.Properties, e.PropertyName, false, selectedleds);
        }

        /// <summary>
        /// Does nothing while the Pen or Paint tool is active, so drawing neither records undo
        /// steps nor refreshes the plugin here.
        /// </summary>
        private void Properties_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).ToolBarState != ToolBarState.Pen && ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).ToolBarState != ToolBarState.Paint)
            {
                // A snapshot is recorded only when the property name differs from the last one
                // recorded. Repeated changes to the same property, such as a slider firing one
                // name many times, therefore collapse into a single undo step.
                if (!callfromEffectTypeChange && e.PropertyName.ToString() != LastPropertyName)
                {
                    LastPropertyName = e.PropertyName.ToString();

                    // UndoRedoCount advances on every recorded change except the first after
                    // updateCounter is cleared. Example: the count is 3, an undo clears
                    // updateCounter, the next change records with 3, and the one after uses 4.
                    if (updateCounter)
                        UndoRedoCount++;
                    updateCounter = true;

                    // Deep copies are passed so later edits to the live effect cannot alter the
                    // stored state. false means record only.
                    AssignDeviceRegionsForUndoRedo(((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.objDevices.DeepCopy(), UtilityFunctions.XMLDeepCopy(((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList), false);

                }
                // Cleared on every accepted change, so the type-switch exemption lasts for one
                // change only.
                callfromEffectTypeChange = false;

                // Every accepted change, recorded or not, updates the effect on the plugin and
                // then refreshes positioning after the drag.
                objEffectMapping.UpdateEffectOnSelectedPlugin(this.canvasItems, DataContext);
                objPositioning.UpdatePositioningAfterDrag(this.canvasItems, DataContext);
            }
        }
     
        /// <summary>
        /// Both records and applies snapshots. With v false (a live edit), it pushes an operation
        /// that later calls this method with the captured snapshot and v true. With v true, it
        /// first pushes the state now on screen under the same name, then applies the snapshot.
        /// Names are LastPropertyName + "." + UndoRedoCount, for example "Speed.4". Any exception
        /// is logged and swallowed.
        /// </summary>
        private void AssignDeviceRegionsForUndoRedo(System.Collections.Generic.List<Ixtelin.Welbevia.Common.DeviceInfo> objDevices, List<EffectRegion> regionsList, bool v)
        {
            try
            {
                    // During a redo, message holds the name of the replayed operation. The part
                    // before the first dot restores LastPropertyName, so "Speed.4" gives "Speed".
                    if (isRedoCalled)
                    {
                        LastPropertyName = message.Split('.')[0];
                    }
                    // An empty device snapshot is replaced by devices recalculated from the canvas
                    // and copied from the selected effect.
                    if (objDevices.Count == 0)
                    {
                        objEffectMapping.CalculateDevices(canvasItems, DataContext);
                        objDevices = ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.objDevices.DeepCopy();
                    }
                    // Live-edit path: the lambda keeps the snapshot passed in and replays it later
                    // with v true.
                    if (!v)
                    {
                        UndoRedoManager.Instance().Push(new UndoRedoOperation<PluginView>((PluginView a) => this.AssignDeviceRegionsForUndoRedo(objDevices, regionsList, true)), this, string.Format(LastPropertyName + "." + UndoRedoCount.ToString()));                        
                        // After the push, the first redo record with the same name is removed, so
                        // no redo entry shares the name of the new operation.
                        if (UndoRedoManager.Instance().RedoStack.Any(p => p.Name == string.Format(LastPropertyName + "." + UndoRedoCount.ToString())))
                        {
                            IUndoRedoRecord record = UndoRedoManager.Instance().RedoStack.FirstOrDefault(p => p.Name == string.Format(LastPropertyName + "." + UndoRedoCount.ToString()));
                            if (record != null)
                            {
                                UndoRedoManager.Instance().RedoStack.Remove(record);
                            }
                        }
                    }
                    else
                    {
                        // Replay path: copies of the current devices and regions are taken before
                        // the snapshot is applied, so the pushed record holds the state being
                        // replaced.
                        List<DeviceInfo> listDevices = ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.objDevices.DeepCopy();
                        List<EffectRegion> regions = UtilityFunctions.XMLDeepCopy(((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList);

                        UndoRedoManager.Instance().Push(new UndoRedoOperation<PluginView>((PluginView a) => this.AssignDeviceRegionsForUndoRedo(listDevices, regions, true)), this, string.Format(LastPropertyName + "." + UndoRedoCount.ToString()));

                    }

                    // Applies the snapshot. For each device, the matching canvas control is reset
                    // and its LED states are restored from the snapshot.
                    if (v)
                    {
                        foreach (DeviceInfo objDevicesInfo in objDevices)
                        {
                        // A control matches when its attached ProductId and EditionID values,
                        // converted to Int16, equal the device's product and edition ids.
                        UserControl userCtrl = canvasItems.Children.OfType<UserControl>().Where(p => (Convert.ToInt16(p.GetValue(LED.ProductId)) == objDevicesInfo.Product_ID && Convert.ToInt16(p.GetValue(LED.EditionID)) == objDevicesInfo.Edition_ID)).FirstOrDefault();
                        ((ChromaStudio.ControlInterface.ControlInterface)(object)userCtrl).ResetCanvas();
                            ((ChromaStudio.ControlInterface.ControlInterface)(object)userCtrl).updateStateOfLEDs_UndoRedo(objDevicesInfo);
                        }

                        // The order matters: LED states first, then region colours, then
                        // Properties rebuilt from the LEDs, so the properties shown reflect the
                        // restored canvas before the preview refreshes.
                        AssignColorstoLedsForUndoRedo(regionsList, objDevices);
                        ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = objEffectMapping.LoadEffectsFromLED(canvasItems, DataContext);
                        PreviewDelegate.SetPreview();

                    }

                    // When an undo targets the operation with the current name, updateCounter and
                    // LastPropertyName are cleared. The next live change of any property then
                    // records a step without advancing the count.
                    if (isUndoCalled)
                    {
                        if (message == LastPropertyName + "." + UndoRedoCount.ToString())
                        {
                            updateCounter = false;
                            LastPropertyName = string.Empty;
                        }
                    }
                
            }
            catch (Exception ex)
            {
                // Any failure in recording or applying is only logged, so the undo stack may hold
                // a partly applied step.
                RzLogger.WriteLine("Exception in AssignDeviceRegionsForUndoRedo" + Environment.NewLine + ex.ToString());
            }
        }
        #endregion
        #region Toolbar

        /// <summary>
        /// Fills the single shared "ToolTipPanel" resource according to the hovered element's Name.
        /// Because one panel serves every button, width and visibility are reset on each opening.
        /// Unknown names leave the previous texts with width 225.
        /// </summary>
        private void btnLS_Toolbar_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            FrameworkElement item = (FrameworkElement)sender;

            StackPanel stkTooltip = (StackPanel)this.FindResource("ToolTipPanel");
            if (stkTooltip != null)
            {
                stkTooltip.Width = 225;

                TextBlock txtType = (TextBlock)UtilityFunctions.FindChild(stkTooltip, "txtType");
                TextBlock txtShortcut = (TextBlock)UtilityFunctions.FindChild(stkTooltip, "txtShortcut");
                TextBlock txtDescription = (TextBlock)UtilityFunctions.FindChild(stkTooltip, "txtDescription");
                StackPanel stkCTRLOptions = (StackPanel)UtilityFunctions.FindChild(stkTooltip, "stkCTRLOptions");
                // Defaults for each opening: the CTRL options are hidden and the description is
                // shown. Only the selector shows the CTRL options, and only undo and redo hide the
                // description.
                stkCTRLOptions.Visibility = Visibility.Hidden;
                txtDescription.Visibility = Visibility.Visible;

                // Each case sets title, shortcut and description from application resources looked
                // up by key.
                switch (item.Name)
                {
                    case "btnLS_Selector":
                        // The shortcut reads " (" + the control-key label resource + "+ " + letter
                        // + ")". With a label L, the selector shows " (L+ S)".
                        txtType.Text = Application.Current.TryFindResource("selector").ToString();
                        txtShortcut.Text = " (" + Application.Current.TryFindResource("ControlText").ToString() + "+ S)";
                        txtDescription.Text = Application.Current.TryFindResource("selectLED").ToString();
                        stkCTRLOptions.Visibility = Visibility.Visible;
                        break;
                    case "btnLS_Pen":
                        txtType.Text = Application.Current.TryFindResource("pen").ToString();
                        txtShortcut.Text = " (" + Application.Current.TryFindResource("ControlText").ToString() + "+ P)";
                        txtDescription.Text = Application.Current.TryFindResource("drawOnLED").ToString();
                        break;
                    case "btnLS_Paint":
                        txtType.Text = Application.Current.TryFindResource("paint").ToString();
                        txtShortcut.Text = " (" + Application.Current.TryFindResource("ControlText").ToString() + "+ B)";
                        txtDescription.Text = Application.Current.TryFindResource("fillArea").ToString();
                        break;
                    case "btnLS_Clone":
                        txtType.Text = Application.Current.TryFindResource("cloneEffect").ToString();
                        txtShortcut.Text = " (" + Application.Current.TryFindResource("ControlText").ToString() + "+ E)";
                        txtDescription.Text = Application.Current.TryFindResource("duplicateCurrSelection").ToString();
                        break;
                    case "btnLS_EffectExtender":
                        txtType.Text = Application.Current.TryFindResource("effectsExtender").ToString();
                        txtShortcut.Text = " (" + Application.Current.TryFindResource("ControlText").ToString() + "+ X)";
                        txtDescription.Text = Application.Current.TryFindResource("extendTheEffect").ToString();
                        break;
                    case "btnLS_Move":
                        txtType.Text = Application.Current.TryFindResource("move").ToString();
                        txtShortcut.Text = " (" + Application.Current.TryFindResource("ControlText").ToString() + "+ M)";
                        txtDescription.Text = Application.Current.TryFindResource("rePosition").ToString();
                        break;
                    case "btnLS_Remove":
                        // The remove tooltip is wider, and its shortcut text comes from a resource
                        // instead of a control-key letter.
                        stkTooltip.Width = 350;
                        txtType.Text = Application.Current.TryFindResource("clearSelection").ToString();
                        txtShortcut.Text = " " + Application.Current.TryFindResource("delOrBackspace").ToString();
                        txtDescription.Text = Application.Current.TryFindResource("removeSelection").ToString();
                        break;
                    case "btnBack":
                        // Undo and redo show only the title and shortcut, in a narrower panel.
                        stkTooltip.Width = 145;
                        txtDescription.Visibility = Visibility.Hidden;
                        txtType.Text = Application.Current.TryFindResource("undo").ToString();
                        txtShortcut.Text = " (" + Application.Current.TryFindResource("ControlText").ToString() + "+ Z)";
                        break;
                    case "btnForward":
                        stkTooltip.Width = 145;
                        txtDescription.Visibility = Visibility.Hidden;
                        txtType.Text = Application.Current.TryFindResource("redo").ToString();
                        txtShortcut.Text = " (" + Application.Current.TryFindResource("ControlText").ToString() + "+ Y)";
                        break;
                }
            }

        }

        /// <summary>
        /// Attached to the selected effect's Properties. Any change marks the profile uncommitted,
        /// which makes cmbLightPac_SelectionChanged offer to save when the user switches away.
        /// </summary>
        private void SelectedEffect_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.IsCommitted = false;
        }

        #endregion
        #region EVENT HANDLERS

        /// <summary>
        /// Zoom items are percentage strings. The "%" is stripped and the number divided by 100, so
        /// "50%" gives a scale of 0.5. The "Fitall" entry computes the scale instead, and Separator
        /// items are skipped.
        /// </summary>
        private void cmbZoomer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (((ComboBox)sender).SelectedValue.ToString() != string.Empty)
            {
                Ixtelin.Welbevia.ChromaStudio.GridBackground.MoveToolBackground objMoveBackground = null;
                // The move tool's grid background is adjusted only while the Move tool is active.
                if (DataContext != null && ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).ToolBarState == ToolBarState.Move)
                {
                    objMoveBackground = mainGridLS.Children.OfType<Ixtelin.Welbevia.ChromaStudio.GridBackground.MoveToolBackground>().FirstOrDefault();
                }

                if (((ComboBox)sender).SelectedValue.ToString() != this.TryFindResource("Fitall").ToString())
                {
                    if (((ComboBox)sender).SelectedValue.GetType() != typeof(Separator))
                    {
                        double ZoomValue = Convert.ToDouble(((ComboBox)sender).SelectedValue.ToString().Replace("%", "")) / 100;

                        this.stZoomer.ScaleX = ZoomValue;
                        this.stZoomer.ScaleY = ZoomValue;
                        if (objMoveBackground != null)
                        {
                            // At 25% and 10% the grid lines use size 6, and at every other zoom,
                            // fit-all included, size 2.
                            if (ZoomValue == 0.25 || ZoomValue == 0.1)
                            {
                                objMoveBackground.SetGridLinesHeightWidth(6);
                            }
                            else
                            {
                                objMoveBackground.SetGridLinesHeightWidth(2);
                            }
                        }
                        // The viewport is recalculated after each scale change so the scroll area
                        // matches the scaled canvas.
                        objPositioning.SetViewPortForCanvas(scvPluginItems, canvasItems, ZoomValue, ZoomValue);

                    }
                }
                else
                {
                    SetFitAllZoomLevel();
                    if (objMoveBackground != null)
                    {
                        objMoveBackground.SetGridLinesHeightWidth(2);
                    }
                }

            }

            // Marked handled on every selection, including empty values, so the event goes no
            // further.
            e.Handled = true;
        }

    

        /// <summary>
        /// Picks the largest scale, to two decimals, that fits the device extents into the scroll
        /// viewer with 80 pixels spare. Example: a 1000x700 viewer with 1840x620 content gives
        /// width ratio 920/1840 = 0.5 and height ratio 620/620 = 1.0, so 0.5 is used. Before layout
        /// (zero size) or with empty extents, nothing changes.
        /// </summary>
        private void SetFitAllZoomLevel()
        {
            if (scvPluginItems.ActualWidth != 0 && scvPluginItems.ActualHeight != 0)
            {
                Point maxsizes = objPositioning.GetMaximumHeightAndWidth(canvasItems);

                if (maxsizes.X > 0 && maxsizes.Y > 0)
                {
                    Point scrollSize = new Point(scvPluginItems.ActualWidth, scvPluginItems.ActualHeight);

                    double widthRatio = (scrollSize.X - 80 /*Take offset distance to avoid vertical and horizontal scroll bar*/) / maxsizes.X;
                    double heightRatio = (scrollSize.Y - 80 /*Take offset distance to avoid vertical and horizontal scroll bar*/) / maxsizes.Y;
                    double zoomValue = Math.Round(Math.Min(widthRatio, heightRatio), 2);

                    this.stZoomer.ScaleX = zoomValue;
                    this.stZoomer.ScaleY = zoomValue;
                    // The computed scale is kept in fitAll_ZoomValue alongside being applied.
                    fitAll_ZoomValue = zoomValue;
                    objPositioning.SetViewPortForCanvas(scvPluginItems, canvasItems, zoomValue, zoomValue);
                }

            }

        }
        #endregion
        #region Properties
        /// <summary>
        /// Every visible Canvas in canvasItems' visual tree, at any depth. The query is
        /// re-evaluated on each enumeration.
        /// </summary>
        public IEnumerable<Canvas> AllDevices
        {
            get
            {
                return  Ixtelin.Welbevia.Common.UtilityFunctions.FindVisualChildren<Canvas>(canvasItems).Where(p => p.Visibility == Visibility.Visible);
            }
        }
        #endregion

       

        /// <summary>
        /// Runs when the LightPac combo box changes selection. It is skipped while
        /// SaveRemappedResult reselects profiles itself, which it signals with
        /// callFromAutomaticSelectionChange.
        /// </summary>
        private async void cmbLightPac_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!callFromAutomaticSelectionChange && ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile != null)
            {
                if (e.RemovedItems.Count > 0)
                {
                    LightingStudioProfile objOldProfile = (LightingStudioProfile)e.RemovedItems[0];
                    // An uncommitted previous profile resets CommitCount to 0 and shows the save
                    // dialog.
                    if (!objOldProfile.IsCommitted)
                    {
                        ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.CommitCount = 0;
                        Ixtelin.Welbevia.SaveRemappedButton.MainWindow objWindow = new Ixtelin.Welbevia.SaveRemappedButton.MainWindow();
                        objWindow.titleText.Text = Application.Current.TryFindResource("saveLightPac").ToString();
                        objWindow.Owner = App.Current.MainWindow;
                        // The main window is dimmed while the modal dialog is open and restored
                        // after the dialog and any awaited save finish.
                        App.Current.MainWindow.Opacity = 0.5;
                        if (objWindow.ShowDialog() == true)
                        {
                            await SaveRemappedResult(objWindow, objOldProfile, (LightingStudioProfile)e.AddedItems[0]);
                        }
                        App.Current.MainWindow.Opacity = 1;
                    }
                    else if (e.AddedItems.Count > 0)
                    {
                        // After a committed profile, CommitCount becomes 2 when the new profile
                        // has an empty id. Otherwise it is the number of profiles with a non-empty
                        // id, so three profiles with one empty id give 2.
                        if (((LightingStudioProfile)e.AddedItems[0]).Id == System.Guid.Empty)
                        {
                            ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.CommitCount = 2;
                        }
                        else
                        {
                            ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.CommitCount = ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.LightingProfiles.Where(p => p.Id != Guid.Empty).Count();
                        }
                    }

                    // SelectedEffect_PropertyChanged is detached from the Properties of the effect
                    // now selected, whichever profile that belongs to.
                    if (((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile != null && ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect != null)
                    {
                        if (((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.Properties != null)
                        {
                            ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged -= new PropertyChangedEventHandler(SelectedEffect_PropertyChanged);
                        }
                    }
                }

            }

        }
      

        #region SAVEREMAPPED

        /// <summary>
        /// Acts on the dialog's result string. Any value other than the three handled leaves the
        /// selection and the profiles as they are.
        /// </summary>
        private async Task SaveRemappedResult(Ixtelin.Welbevia.SaveRemappedButton.MainWindow objWindow, LightingStudioProfile objOldProfile, LightingStudioProfile objNewProfile)
        {
            switch (objWindow.result)
            {
                case "Cancel":
                    // Cancel reselects the old profile, with the flag set so the selection handler
                    // ignores the change. The profile is marked committed so the next switch does
                    // not prompt again.
                    callFromAutomaticSelectionChange = true;
                    ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile = objOldProfile;
                    objOldProfile.IsCommitted = true;
                    callFromAutomaticSelectionChange = false;
                    break;

                case "DontSave":
                    // Don't save: reload the stored copy of the old profile and put it in place of
                    // the edited one, found by profile id, before saving the model.
                    List<Contract.LightingEffectsLib.LightingEffects> listLightpacs = await _lightingClient.LoadLightPacs();
                    // The stored LightPac is matched to the old profile by Guid. If conversion
                    // returns null, the handler stops without saving or marking the profile
                    // committed.
                    Contract.LightingEffectsLib.LightingEffects objEffects = listLightpacs.Where(p => p.Guid == objOldProfile.Id).FirstOrDefault();
                    LightingStudioProfile profile = ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).GetModelFromLightPac(objEffects);
                    if (profile == null)
                        break;
                    // A reloaded profile with an empty id is not swapped into the list, but the
                    // model is still saved.
                    if (profile.Id != Guid.Empty)
                    {
                        var index = ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.LightingProfiles.IndexOf(((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.LightingProfiles.Where(p => p.Id == objOldProfile.Id).FirstOrDefault());
                        ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.LightingProfiles[index] = profile;
                    }
                    // Saving with true follows the replacement, and only then is the old profile
                    // marked committed.
                    await ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).SaveLightingModel(true);
                    objOldProfile.IsCommitted = true;
                    break;

                case "Save":
                    // Save briefly reselects the old profile so that SaveLightingModel(false) runs
                    // with it selected. It then switches to the new profile, with the flag
                    // guarding both changes.
                    callFromAutomaticSelectionChange = true;
                    ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile = objOldProfile;
                    await ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).SaveLightingModel(false);
                    objOldProfile.IsCommitted = true;
                    ((ChromaStudioViewModel.ChromaStudioVM)(DataContext)).StudioModel.SelectedLightingProfile = objNewProfile;
                    callFromAutomaticSelectionChange = false;
                    break;
            }
        }
        #endregion

    }

}
