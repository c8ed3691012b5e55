/*
 * Drives the lighting studio toolbar. When a toolbar radio button becomes checked,
 * btnLS_Toolbar_Checked clears any move-mode state and sets the view model's ToolBarState. It then
 * adjusts the selected effect's properties and device selection, and sets a cursor that GetCursor
 * picks by DpiPixelSize. The Select*Tool methods switch tools by checking a button, so they run
 * through that same handler. The Remove button records an undo entry, clears effects on the
 * selected LEDs and then falls back to the selector tool. The remaining helpers reset or reload
 * the controls held in canvasItems.
 */
using Contract.Common;
using Ixtelin.Welbevia.ChromaStudio.ControlInterface;
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Welbevia.CS.Common;
using Ixtelin.Welbevia.EffectPropertiesBase;
using Ixtelin.Welbevia.ChromaStudio.GridBackground;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.HueModel;
using Ixtelin.Welbevia.LigthingStudioModel;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.PreviewEffectUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Contract.ZentevikHue;
using Ixtelin.Welbevia.ChromaStudio.ChromaUtilities;
using Ixtelin.Welbevia.ChromaStudio.PluginFactory;
using Ixtelin.Welbevia.ChromaStudio.LayoutInterface;
using System.Windows.Markup;
using System.Windows.Resources;

namespace Ixtelin.Welbevia.LS.PluginView
{
	public partial class PluginView : UserControl, IComponentConnector, IStyleConnector
	{
        /// <summary>
        /// Handles Checked for the toolbar radio buttons in stcToolbar. It undoes move mode first,
        /// then runs the branch for the checked button's Name, and finally reports that name to
        /// objPositioning. A button whose name matches no case still gets the move-mode cleanup and
        /// the name report.
        /// </summary>
        private void btnLS_Toolbar_Checked
            (
        object sender
            , RoutedEventArgs e
            )
        {
            // we find our chosen button
            var chosenButton = stcToolbar.Children.OfType<RadioButton>().FirstOrDefault(r => r.IsChecked==true);

            // Move mode adds a MoveToolBackground to mainGridLS and turns hover styling on for
            // each canvas control. Both are reversed here before any branch runs, so leaving Move
            // restores the normal look, and re-entering Move removes the old background before
            // inserting a new one.
            if (mainGridLS != null)
            {
                MoveToolBackground control = mainGridLS.Children.OfType<MoveToolBackground>().FirstOrDefault();
                if (control != null)
                    mainGridLS.Children.Remove(control);
                // The foreach casts every child of canvasItems to ControlInterface, so any other
                // element type placed there throws InvalidCastException.
                foreach (ControlInterface child in canvasItems.Children)
                {
                    child.toggleHoverStyle(false);
                }
            }

            //when going from move to something else we will change the controls state since in move mode they have other behavior
            ChangeControlsState(state: true);

            // Branches on the Name of the checked button, so a button renamed in the markup
            // matches no case here.
            switch (chosenButton.Name)
            {
                case "btnLS_Selector":
                    // Each branch guards its view-model work with a null check on DataContext; the
                    // cast itself throws if DataContext holds a different type.
                    if ((ChromaStudioVM)DataContext != null)
                    {
                        ((ChromaStudioVM)DataContext).ToolBarState = ToolBarState.Select;
                        ((ChromaStudioVM)DataContext).PropertiesPanelEnabled = false;
                        // Only when both a profile and an effect are selected, the effect's
                        // Properties are replaced with whatever PropertiesFactory.getProperties
                        // returns for its EffectType.
                        if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile != null && ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect != null)
                        {
                            ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = PropertiesFactory.getProperties(((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.EffectType);
                        }
                    }
                    if (mainGridLS != null)
                        this.mainGridLS.Cursor = GetCursor(ToolBarState.Select);
                    break;
                case "btnLS_Pen":
                    if ((ChromaStudioVM)DataContext != null)
                    {
                        ((ChromaStudioVM)DataContext).ToolBarState = ToolBarState.Pen;

                        // Entering Pen clears device selection on the canvas first, so the pen
                        // starts with no devices selected.
                        objSelectionHelper.RemoveSelectionOfDevices(this.canvasItems);

                        // The handler is detached before Properties may be replaced, so it is not
                        // left attached to an object the effect no longer holds.
                        if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties != null)
                        {
                            //Unregister for PropertyChanged event
                            ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged -= SelectedEffect_PropertyChanged;

                            // When the current properties equal a default-constructed instance of
                            // their type (see HasDefaultProperties), they are swapped for
                            // ChromaUtilities.GetDefaultProperties for the effect type. Properties
                            // the user has changed are kept.
                            if (HasDefaultProperties(((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties))
                            {
                                ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = ChromaUtilities.GetDefaultProperties(((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.EffectType);
                            }

                            // Checked again after the possible replacement, since the object now
                            // held may differ from the one tested above.
                            if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties != null)
                            {
                                var selectedLEDs = GetAllSelectedLeds();
                                // The handler is attached again only when at least one selected
                                // device has at least one LED. For example, two devices with 0 and
                                // 3 LEDs qualify, while two with 0 each do not. The -= before +=
                                // keeps it from being attached twice.
                                if (selectedLEDs.Any(q => q.LEDs.Any()))
                                {
                                    //Register for Property changed event
                                    ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged -= SelectedEffect_PropertyChanged;
                                    ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged += SelectedEffect_PropertyChanged;
                                }
                            }
                        }

                        if (mainGridLS != null)
                            this.mainGridLS.Cursor = GetCursor(ToolBarState.Pen);
                    }
                    break;
                case "btnLS_Paint":
                    if ((ChromaStudioVM)DataContext != null)
                    {
                        ((ChromaStudioVM)DataContext).ToolBarState = ToolBarState.Paint;

                        // Paint repeats the Pen steps but never re-attaches
                        // SelectedEffect_PropertyChanged, so the handler stays detached from the
                        // current properties while Paint is active.
                        objSelectionHelper.RemoveSelectionOfDevices(this.canvasItems);

                        if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties != null)
                        {
                            //Unregister for PropertyChanged event
                            ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties.PropertyChanged -= SelectedEffect_PropertyChanged;

                            if (HasDefaultProperties(((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties))
                            {
                                ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = ChromaUtilities.GetDefaultProperties(((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.EffectType);
                            }
                        }

                        if (mainGridLS != null)
                            this.mainGridLS.Cursor = GetCursor(ToolBarState.Paint);
                    }
                    break;
                // Clone and EffectExtender only set ToolBarState. They leave the cursor, selection
                // and effect properties as they were.
                case "btnLS_Clone":
                    if ((ChromaStudioVM)DataContext != null)
                    {
                        ((ChromaStudioVM)DataContext).ToolBarState = ToolBarState.Clone;
                    }
                    break;
                case "btnLS_EffectExtender":
                    if ((ChromaStudioVM)DataContext != null)
                    {
                        ((ChromaStudioVM)DataContext).ToolBarState = ToolBarState.EffectExtender;
                    }
                    break;
                case "btnLS_Move":
                    if ((ChromaStudioVM)DataContext != null)
                    {
                        ((ChromaStudioVM)DataContext).ToolBarState = ToolBarState.Move;
                    }

                    if (mainGridLS != null)
                        this.mainGridLS.Cursor = GetCursor(ToolBarState.Move);

                    var background = new MoveToolBackground();

                    // Index 0 puts the background first among the mainGridLS children, so with
                    // equal ZIndex it renders beneath the elements already in the grid.
                    mainGridLS.Children.Insert(0, background);

                    foreach (ControlInterface child in canvasItems.Children)
                    {
                        child.toggleHoverStyle(true);
                    }
                    // This is the counterpart of the ChangeControlsState(true) call at the top of
                    // the handler, which is why any later tool change restores the controls.
                    ChangeControlsState(state: false);


                    break;

                case "btnLS_Remove":
                    if ((ChromaStudioVM)DataContext != null)
                    {
                        ((ChromaStudioVM)DataContext).ToolBarState = ToolBarState.Remove;
                    }
                    // The undo entry is taken before ClearEffects so that its snapshot of devices
                    // and regions reflects the state before clearing.
                    AddUndoRedoEntryForDeleteEffect();
                 
                    objEffectMapping.ClearEffects(canvasItems, DataContext);
                    UpdateQuickSelections();

                    // Checking btnLS_Selector raises Checked and re-enters this handler
                    // synchronously. The whole Select branch, which sets PropertiesPanelEnabled to
                    // false, runs before control returns here.
                    this.btnLS_Selector.IsChecked = true;
                    chosenButton.IsChecked = false;

                    // Because the nested Select call has already finished, this assignment is what
                    // leaves the properties panel enabled after a Remove.
                    if ((ChromaStudioVM)DataContext != null)
                        ((ChromaStudioVM)DataContext).PropertiesPanelEnabled = true;

                    ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.IsCommitted = false;
                    // The profile was just marked as not committed, and this refreshes the preview
                    // so the cleared effects show. e.Handled stops the Checked event from routing
                    // further.
                    PreviewDelegate.SetPreview();
                    e.Handled = true;
                    break;
            }
   

            // For Remove, this runs after the nested Select call has written its own value. The
            // value left is therefore the name captured at the top of this outer call.
            if (objPositioning != null)
                objPositioning.SelectedToolbarOption = chosenButton.Name;
        }
        /// <summary>
        /// Reports whether properties equal a new, default-constructed instance of the same exact
        /// runtime type. Eight types are recognised: Ripple, Wave and Starlight compare with
        /// compareNullGradients true, and the other five with false. Any other type returns false,
        /// including a subclass of a listed type because GetType is matched exactly, so callers
        /// keep such properties unchanged.
        /// </summary>
        private bool HasDefaultProperties(Ixtelin.Welbevia.EffectPropertiesBase.EffectPropertiesBase properties)
        {
            if (properties.GetType() == typeof(Ixtelin.Synpase3.StaticEffectProperties.StaticEffectProperties))
            {
                return properties.Compare(new Ixtelin.Synpase3.StaticEffectProperties.StaticEffectProperties(), compareNullGradients: false);
            }
            else if (properties.GetType() == typeof(Ixtelin.Synpase3.BreathingEffectProperties.BreathingEffectProperties))
            {
                return properties.Compare(new Ixtelin.Synpase3.BreathingEffectProperties.BreathingEffectProperties(), compareNullGradients: false);
            }
            else if (properties.GetType() == typeof(Ixtelin.Synpase3.ReactiveEffectProperties.ReactiveEffectProperties))
            {
                return properties.Compare(new Ixtelin.Synpase3.ReactiveEffectProperties.ReactiveEffectProperties(), compareNullGradients: false);
            }
            else if (properties.GetType() == typeof(Ixtelin.Synpase3.RippleEffectProperties.RippleEffectProperties))
            {
                return properties.Compare(new Ixtelin.Synpase3.RippleEffectProperties.RippleEffectProperties(), compareNullGradients: true);
            }
            else if (properties.GetType() == typeof(Ixtelin.Synpase3.WaveEffectProperties.WaveEffectProperties))
            {
                return properties.Compare(new Ixtelin.Synpase3.WaveEffectProperties.WaveEffectProperties(), compareNullGradients: true);
            }
            else if (properties.GetType() == typeof(Ixtelin.Synpase3.FireEffectProperties.FireEffectProperties))
            {
                return properties.Compare(new Ixtelin.Synpase3.FireEffectProperties.FireEffectProperties(), compareNullGradients: false);
            }
            else if (properties.GetType() == typeof(Ixtelin.Synpase3.SpectrumEffectProperties.SpectrumEffectProperties))
            {
                return properties.Compare(new Ixtelin.Synpase3.SpectrumEffectProperties.SpectrumEffectProperties(), compareNullGradients: false);
            }
            else if (properties.GetType() == typeof(Ixtelin.Synpase3.StarlightEffectProperties.StarlightEffectProperties))
            {
                return properties.Compare(new Ixtelin.Synpase3.StarlightEffectProperties.StarlightEffectProperties(), compareNullGradients: true);
            }
            return false;
        }
        /// <summary>
        /// Method to fetch SelectedLED's and add undo/redo record for DeleteEffect Tool
        /// </summary>
        private void AddUndoRedoEntryForDeleteEffect()
        {
            // Any exception while collecting LEDs or building the entry is logged and swallowed,
            // so a failed snapshot does not stop the Remove branch from clearing effects.
            try
            {
                List<DeviceInfo> selectedDevices = GetAllSelectedLeds();
                bool hasEffect = selectedDevices.Any(p => p.LEDs.Any());
                // hasEffect needs at least one LED among the selected devices. allEffects is true
                // when every such LED's AssignedEffect is a string, and also when there are no
                // LEDs. For example, device A with two string-assigned LEDs and device B with one
                // LED holding an effect object gives true and false, so an entry is recorded;
                // without B both are true and nothing is recorded.
                bool allEffects = selectedDevices.All(p => p.LEDs.All(q => q.AssignedEffect.GetType() == typeof(string)));

                if (hasEffect && !allEffects)
                {
                    // The snapshot takes the selected effect's objDevices through
                    // UtilityFunctions.DeepCopy and its RegionsList through XMLDeepCopy, passing
                    // false as the third argument.
                    AssignDeviceRegionsForUndoRedo
                            (
                             UtilityFunctions.DeepCopy(((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.objDevices),
                             UtilityFunctions.XMLDeepCopy(((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList),
                             false
                            );
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("Exception in AddUndoRedoEntryForDeleteEffect" + Environment.NewLine + ex.ToString());
            }
        }
        /// <summary>
        /// Calls ResetCanvas on each control in canvasItems, in child order; every child must be a
        /// ControlInterface for the foreach cast.
        /// </summary>
        public void ResetCnavasDevices(bool removeSelection)
        {
            foreach (ControlInterface control in canvasItems.Children)
            {
                 control.ResetCanvas();
            }
        }
        /// <summary>
        /// Requires a selected profile and effect. It reads the effect's Properties once and asks
        /// objEffectMapping for the matching brush once, then passes that same pair to every canvas
        /// control, so all devices are reset against one colour.
        /// </summary>
        private void ResetCnavasDevicesOnChangeEffect()
        {
            var Effect = ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties;
            SolidColorBrush brush = objEffectMapping.getColorForLED(((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties);
            foreach (ControlInterface control in canvasItems.Children)
            {
                control.ResetCnavasDevicesOnChangeEffect(Effect, brush);
            }
        }
        /// <summary>
        /// Takes the first entry in deviceCollection whose Type is 00000007. When such an entry
        /// exists, its converted form is removed and then loaded again through RemoveDevice and
        /// LoadDevice; with no match nothing is removed or loaded.
        /// </summary>
        public void RefreshChromaDevices()
        {
            var objTypeStreadKeyboard = deviceCollection.Where(p => p.Type == 00000007)
                                            .FirstOrDefault();

            var objDevice = UtilityFunctions.ConvertDevice(objTypeStreadKeyboard);

            if (objTypeStreadKeyboard != null)
            {
                RemoveDevice(objDevice);
                LoadDevice(objDevice);
            }
        }

        /// <summary>
        /// Select the move toll from the context menu of other tool 
        /// e.g:Select move toll when the device are moved to top from center
        /// </summary>
        public void SelectMoveTool()
        {
            // Setting IsChecked raises Checked, which runs the Move branch of
            // btnLS_Toolbar_Checked. WPF raises Checked only when the value changes, so calling
            // this while Move is already checked does nothing.
            if (btnLS_Move != null)
                btnLS_Move.IsChecked = true;
        }

        /// <summary>
		/// Select the selector tool from the context menu
		/// e.g:Select selector toll when selector is not selected after quick selection 
		/// </summary>
		public void SelectSelectorTool()
        {
            // As with SelectMoveTool, checking the button routes through btnLS_Toolbar_Checked and
            // runs its Select branch.
            if (btnLS_Selector != null)
                btnLS_Selector.IsChecked = true;
        }
        /// <summary>
        /// Switches to the Pen tool by checking its button, which runs the Pen branch of
        /// btnLS_Toolbar_Checked, including clearing device selection.
        /// </summary>
        public void SelectPenTool()
        {
            if (btnLS_Pen != null)
                btnLS_Pen.IsChecked = true;
        }
        /// <summary>
        /// Switches to the paint bucket by checking btnLS_Paint, which runs the Paint branch of the
        /// toolbar handler.
        /// </summary>
        public void SelectPaintBucketTool()
        {
            if (btnLS_Paint != null)
                btnLS_Paint.IsChecked = true;
        }
        /// <summary>
        /// Maps a tool state to a cursor loaded from .cur resources in the resources assembly. For
        /// Pen, Paint, Move and Select, the file is chosen by the view model's DpiPixelSize.
        /// </summary>
        public Cursor GetCursor(ToolBarState state)
        {

            StreamResourceInfo cursor = new StreamResourceInfo();

            switch (state)
            {
                // None always uses the 32-pixel selector cursor, whatever DpiPixelSize is.
                case ToolBarState.None:

                    cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Selector-32.cur"));
                    break;

                case ToolBarState.Pen:
                    // Sizes 32, 48, 64, 72, 96 and 128 each have their own file; any other value,
                    // for example 80, falls back to the 32-pixel file.
                    switch ((DataContext as ChromaStudioVM).DpiPixelSize)
                    {
                        case 32:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Pen-32.cur"));
                            break;
                        case 48:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Pen-48.cur"));
                            break;
                        case 64:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Pen-64.cur"));
                            break;
                        case 72:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Pen-72.cur"));
                            break;
                        case 96:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Pen-96.cur"));
                            break;
                        case 128:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Pen-128.cur"));
                            break;
                        default:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Pen-32.cur"));
                            break;
                    }



                    break;

                case ToolBarState.Paint:
                    switch ((DataContext as ChromaStudioVM).DpiPixelSize)
                    {
                        case 32:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Paint-Bucket-32.cur"));
                            break;
                        case 48:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Paint-Bucket-48.cur"));
                            break;
                        case 64:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Paint-Bucket-64.cur"));
                            break;
                        case 72:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Paint-Bucket-72.cur"));
                            break;
                        case 96:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Paint-Bucket-96.cur"));
                            break;
                        case 128:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Paint-Bucket-128.cur"));
                            break;
                        default:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Paint-Bucket-32.cur"));
                            break;
                    }


                    break;

                // Clone, EffectExtender and Remove load no cursor file here, and
                // btnLS_Toolbar_Checked never asks GetCursor for these states.
                case ToolBarState.Clone:
                    break;

                case ToolBarState.EffectExtender:
                    break;

                case ToolBarState.Move:
                    switch ((DataContext as ChromaStudioVM).DpiPixelSize)
                    {
                        case 32:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Move-32.cur"));
                            break;
                        case 48:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Move-48.cur"));
                            break;
                        case 64:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Move-64.cur"));;
                            break;
                        case 72:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Move-72.cur"));
                            break;
                        case 96:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Move-96.cur"));
                            break;
                        case 128:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Move-128.cur"));
                            break;
                        default:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Move-32.cur"));
                            break;
                    }
                    break;

                case ToolBarState.Remove:
                    break;

                // Select and any state not listed above share the selector cursors, using the same
                // size mapping as Pen.
                case ToolBarState.Select:
                default:
                    switch ((DataContext as ChromaStudioVM).DpiPixelSize)
                    {
                        case 32:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Selector-32.cur"));
                            break;
                        case 48:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Selector-48.cur"));
                            break;
                        case 64:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Selector-64.cur"));
                            break;
                        case 72:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Selector-72.cur"));
                            break;
                        case 96:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Selector-96.cur"));
                            break;
                        case 128:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Selector-128.cur"));
                            break;
                        default:
                            cursor = Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.IxtelinChromaStudio.Resources;component/Cursors/Selector-32.cur"));
                            break;
                    }
                    break;
            }
            // A new Cursor is built from the resource stream on every call, so each tool switch
            // creates its own instance.
            return new Cursor(cursor.Stream);
        }
    }
}
