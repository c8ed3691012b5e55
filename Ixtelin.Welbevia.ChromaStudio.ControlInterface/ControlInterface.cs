using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Contract.Common;
using Contract.LedBoxLib;
using Contract.LightingEffectsLib;
using Contract.ZentevikHue;
using Ixtelin.Welbevia.ButtonPresets;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.PresetGroups;

namespace Ixtelin.Welbevia.ChromaStudio.ControlInterface
{
    using EffectPropertiesBase = Ixtelin.Welbevia.EffectPropertiesBase.EffectPropertiesBase;
    /// <summary>
    /// A device's control on the Chroma Studio canvas. Each device plug-in assembly exports one
    /// UserControl implementing this; PluginFactory.getPlugin creates it and the studio places it on
    /// the canvas, then asks it where it stands and what it is when saving a light pac.
    /// </summary>
    public interface ControlInterface
    {
        /// <summary>Where the device sits on the canvas: X, Y, layer Z, angle and alignment offsets.</summary>
        DevPos GetPositioning();

        /// <summary>
        /// The control's identifying values; element 0 is the lighting region id the control
        /// shows (a device with several regions, such as an addressable strip, has one control per
        /// region).
        /// </summary>
        List<object> GetProperties();

        /// <summary>
        /// Every LED of the given device (or of its region, for a region-based device) as the
        /// control lays them out, by row and column, each carrying the effect assigned to it.
        /// </summary>
        List<DeviceLED> GetAllLEDs(DeviceInfo device);

        // The members below are what the studio canvas (125 PluginView and its helpers) asks of a
        // placed control. Positions passed as (left, top) are the control's own Canvas.Left/Top on
        // the studio canvas, so the control can turn canvas coordinates into its own.

        /// <summary>The device this control shows; the studio matches controls to devices by its Handle.</summary>
        DeviceInfo objDeviceInfo { get; }

        /// <summary>Moves the control to a stored position (X, Y, layer Z, angle).</summary>
        void SetPositioning(DevPos position);

        /// <summary>Turns the control by one step (the canvas's rotate command).</summary>
        void Rotate();

        /// <summary>Binds a Zentevik Hue light-bulb control to the bulb at the given index of the active entertainment group.</summary>
        void IntializeDevice(int index, LightBulb lightBulb);

        /// <summary>Binds an addressable-strip control to the strip at the given index of the LED box.</summary>
        void IntializeDevice(int index, LedStrip strip);

        /// <summary>Shows or hides the hover outline that marks the control as movable (Move tool).</summary>
        void toggleHoverStyle(bool isEnabled);

        /// <summary>Selects the LEDs inside the selection rectangle (selector tool).</summary>
        void SelectLED(double left, double top, Rect selectionArea);

        /// <summary>Selects the LED under the mouse point (pen tool).</summary>
        void SelectLEDForPenTool(double left, double top, Point mousePoint);

        /// <summary>Selects the lighting zone under the mouse point (paint bucket tool).</summary>
        void SelectLEDForPaintTool(double left, double top, Point mousePoint);

        /// <summary>Clears the control's LED selection.</summary>
        void RemoveSelection();

        /// <summary>The selected LEDs of this device, each with its assigned effect; null when nothing is selected.</summary>
        DeviceInfo GetSelectedLEDs();

        /// <summary>The effect shared by the selected LEDs; null when none is selected or they differ.</summary>
        EffectPropertiesBase getSelectedLEDEffect();

        /// <summary>
        /// Assigns the given properties to the selected LEDs and returns the device with those
        /// LEDs (the lighting zones the effect now covers); null when none is selected.
        /// </summary>
        DeviceInfo getSelectedLightZones(EffectPropertiesBase properties);

        /// <summary>Paints the selected LEDs with the effect's preview colour and stores the properties on them.</summary>
        void UpdateEffectOnLightZone(SolidColorBrush color, EffectPropertiesBase properties);

        /// <summary>Undo/redo of UpdateEffectOnLightZone: applies colour and properties to the LEDs listed in the device.</summary>
        void UpdateEffectOnLightZone_UndoRedo(DeviceInfo device, SolidColorBrush color, EffectPropertiesBase properties);

        /// <summary>
        /// Shows one region of an effect: colours the cells of this control's device that are in
        /// the region (cells of other devices are ignored).
        /// </summary>
        void AssignEffectToLED(KeyValuePair<Device, List<DeviceCell>> cells, EffectRegion region, EffectType effectType, Color defaultColor, object effect);

        /// <summary>Removes every effect from the control's LEDs.</summary>
        void ClearEffects();

        /// <summary>Redraws every LED in its idle state.</summary>
        void ResetCanvas();

        /// <summary>Redraws the LEDs that carry the given effect with the given colour after the effect was changed.</summary>
        void ResetCnavasDevicesOnChangeEffect(EffectPropertiesBase effect, SolidColorBrush color);

        /// <summary>Restores the LED states (assigned effect per LED) recorded in the device, for undo/redo.</summary>
        void updateStateOfLEDs_UndoRedo(DeviceInfo device);

        /// <summary>Selects (or, with revertSelection, deselects) the LEDs recorded in the device, for undo/redo.</summary>
        void UndoRedoSelection(DeviceInfo device, bool revertSelection);

        /// <summary>Resets a keyboard control's key state; returns the device with its LEDs, or null if there is nothing to report.</summary>
        DeviceInfo ResetKeyboardControl();

        /// <summary>The LED path inside the area (canvas coordinates), or null.</summary>
        Path CheckClickedLED(double left, double top, Rect area);

        /// <summary>Selects every LED that carries the same effect as the clicked LED.</summary>
        void HighlightSameEffectLED(Path clickedLED);

        /// <summary>The quick-selection presets (LED groups) of the device.</summary>
        PresetGroup getQuickSelection(DeviceInfo device);

        /// <summary>The quick-selection presets of a region-based device, one per strip shown on the canvas.</summary>
        PresetGroup getQuickSelection(DeviceInfo device, List<int> stripNumbers);

        /// <summary>Selects or deselects the LEDs of one preset.</summary>
        void CheckPreset(Presets preset, PresetGroup group, string presetName, bool isSelected);

        /// <summary>Selects or deselects every LED of the control.</summary>
        void CheckEverything(bool isSelected);

        /// <summary>True when every LED of the preset is selected on this control for the given product.</summary>
        bool checkAllSelected(uint productId, Presets preset);
    }
}
