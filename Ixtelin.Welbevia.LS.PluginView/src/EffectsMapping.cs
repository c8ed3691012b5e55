/*
 * Converts lighting effects between stored per-region data and the typed property objects that the
 * editor binds to, and pushes them onto the device controls placed on a canvas.
 * GetEffectFromRegion builds a properties object from an EffectRegion, getColorForLED reduces such
 * an object to one brush color, and getDeviceRegions turns properties plus selected devices back
 * into regions. The ControlInterface methods walk the canvas children, casting each to
 * ControlInterface, and for two product types also reach the first control inside its
 * "cnvMousePlacement" canvas. CalculateDeviceAndRegions clears and rebuilds the selected effect's
 * device and region lists from the controls' current selections, so ClearEffects and
 * UpdateEffectOnSelectedPlugin call it after changing the controls. Each method that takes a
 * DataContext casts it to ChromaStudioVM and works on
 * StudioModel.SelectedLightingProfile.SelectedEffect.
 */
using Contract.Common;
using Contract.LightingEffectsLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.CustomProperties;
using Ixtelin.Welbevia.EffectPropertiesBase;
using Ixtelin.Welbevia.LightingEffectsModel;
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Welbevia.ChromaStudio.ControlInterface;
using Ixtelin.Synpase3.FireEffectProperties;
using Ixtelin.Synpase3.StaticEffectProperties;
using Ixtelin.Synpase3.ReactiveEffectProperties;
using Ixtelin.Synpase3.RippleEffectProperties;
using Ixtelin.Synpase3.StarlightEffectProperties;
using Ixtelin.Synpase3.SpectrumEffectProperties;
using Ixtelin.Synpase3.WaveEffectProperties;
using Ixtelin.Synpase3.BreathingEffectProperties;

namespace Ixtelin.Welbevia.LS.PluginView
{
    using EffectPropertiesBase = Ixtelin.Welbevia.EffectPropertiesBase.EffectPropertiesBase;
    using LightingEffects = Ixtelin.Welbevia.LightingEffectsModel.LightingEffects;

    public partial class EffectsMapping
    {

        #region Event Handlers

        /// <summary>
        /// Builds a new properties object for the effect's type and copies this region's colors,
        /// timing and motion values into it. Each case casts to one concrete properties class, so
        /// it relies on PropertiesFactory returning the class that matches the type name; a
        /// mismatch throws InvalidCastException. An effect type with no matching case returns the
        /// factory defaults unchanged.
        /// </summary>
        public object GetEffectFromRegion(EffectRegion objRegion, LightingEffects effect)
        {
            EffectPropertiesBase properties = PropertiesFactory.getProperties(effect.EffectType);

            // The switch matches on the lower-cased name of EffectType, so the case labels must
            // stay lower-case to match.
            switch (effect.EffectType.ToString().ToLower())
            {

                #region static

                case "static":
                    // Only the first region color is read; an empty Colors list leaves the
                    // factory's default SelectedColor in place.
                    if (objRegion.Colors.Count > 0)
                    {
                        // A blank entry becomes Transparent instead of its RGB bytes. Other
                        // methods such as getColorForLED check for Transparent to detect this, and
                        // FromRgb always yields an opaque color, so a real color cannot be
                        // mistaken for blank.
                        if (objRegion.Colors[0].IsBlank)
                        {
                            (((StaticEffectProperties)properties)).SelectedColor = System.Windows.Media.Colors.Transparent;
                        }
                        else
                        {
                            (((StaticEffectProperties)properties)).SelectedColor = System.Windows.Media.Color.FromRgb(objRegion.Colors[0].Red, objRegion.Colors[0].Green, objRegion.Colors[0].Blue);
                        }
                    }
                    break;

                #endregion

                #region fire

                // Colors[0] feeds TopColor and Colors[1] feeds BottomColor. Each is guarded
                // separately, so a region with one color keeps the factory's default BottomColor.
                case "fire":
                    if (objRegion.Colors.Count > 0)
                    {
                        if (objRegion.Colors[0].IsBlank)
                        {
                            (((FireEffectProperties)properties)).TopColor = System.Windows.Media.Colors.Transparent;
                        }
                        else
                        {
                            (((FireEffectProperties)properties)).TopColor = System.Windows.Media.Color.FromRgb(objRegion.Colors[0].Red, objRegion.Colors[0].Green, objRegion.Colors[0].Blue);
                        }
                    }

                    if (objRegion.Colors.Count > 1)
                    {
                        if (objRegion.Colors[1].IsBlank)
                        {
                            (((FireEffectProperties)properties)).BottomColor = System.Windows.Media.Colors.Transparent;
                        }
                        else
                        {
                            (((FireEffectProperties)properties)).BottomColor = System.Windows.Media.Color.FromRgb(objRegion.Colors[1].Red, objRegion.Colors[1].Green, objRegion.Colors[1].Blue);
                        }
                    }
                    break;

                #endregion

                #region reactive

                // Unlike breathing, the duration here is read only inside the Count > 0 block, so
                // a reactive region with no colors keeps the factory's default duration.
                case "reactive":
                    if (objRegion.Colors.Count > 0)
                    {
                        if (objRegion.Colors[0].IsBlank)
                        {
                            (((ReactiveEffectProperties)properties)).Color1 = System.Windows.Media.Colors.Transparent;
                        }
                        else
                        {
                            (((ReactiveEffectProperties)properties)).Color1 = System.Windows.Media.Color.FromRgb(objRegion.Colors[0].Red, objRegion.Colors[0].Green, objRegion.Colors[0].Blue);
                        }

                        // Reactive reads its duration whenever a colour exists. The second colour
                        // is read only when present.
                        (((ReactiveEffectProperties)properties)).EffectDurationValue = UtilityFunctions.AssignEffectDuration(objRegion.Duration);

                        // Color2 is nested under the first check, so it is set only when Color1
                        // was also set from the region.
                        if (objRegion.Colors.Count > 1)
                        {
                            if (objRegion.Colors[1].IsBlank)
                            {
                                (((ReactiveEffectProperties)properties)).Color2 = System.Windows.Media.Colors.Transparent;
                            }
                            else
                            {
                                (((ReactiveEffectProperties)properties)).Color2 = System.Windows.Media.Color.FromRgb(objRegion.Colors[1].Red, objRegion.Colors[1].Green, objRegion.Colors[1].Blue);
                            }
                        }
                    }
                    break;

                #endregion

                #region breathing

                // Both colors are optional, but duration, playback start and end, the random flag
                // and Cycle are copied for every breathing region, even one with no colors.
                case "breathing":
                    if (objRegion.Colors.Count > 0)
                    {
                        if (objRegion.Colors[0].IsBlank)
                        {
                            (((BreathingEffectProperties)properties)).Color1= System.Windows.Media.Colors.Transparent;
                        }
                        else
                        {
                            (((BreathingEffectProperties)properties)).Color1 = System.Windows.Media.Color.FromRgb(objRegion.Colors[0].Red, objRegion.Colors[0].Green, objRegion.Colors[0].Blue);
                        }


                        // With one color, Color2 keeps its factory default while Color1 takes the
                        // region's value.
                        if (objRegion.Colors.Count > 1)
                        {
                            if (objRegion.Colors[1].IsBlank)
                            {
                                (((BreathingEffectProperties)properties)).Color2 = System.Windows.Media.Colors.Transparent;
                            }
                            else
                            {
                                (((BreathingEffectProperties)properties)).Color2 = System.Windows.Media.Color.FromRgb(objRegion.Colors[1].Red, objRegion.Colors[1].Green, objRegion.Colors[1].Blue);
                            }
                        }
                    }
                    (((BreathingEffectProperties)properties)).EffectDurationValue = UtilityFunctions.AssignEffectDuration( objRegion.Duration);
                    (((BreathingEffectProperties)properties)).PlayBackStart = UtilityFunctions.AssignPlaybackStartValue(objRegion.Start);
                    (((BreathingEffectProperties)properties)).PlayBackEnd = UtilityFunctions.AssignPlaybackEndValue(objRegion.End);
                    (((BreathingEffectProperties)properties)).IsRandom = objRegion.RandomColor;
                    (((BreathingEffectProperties)properties)).Cycle = objRegion.Cycle;
                    break;

                #endregion

                #region spectrum

                // Spectrum takes only the duration from the region; its colors and stops are not
                // read.
                case "spectrum":
                    (((SpectrumEffectProperties)properties)).EffectDurationValue = UtilityFunctions.AssignEffectDuration(objRegion.Duration);
                    break;

                #endregion
                #region starlight

                // Starlight builds its gradient from Colors and Stops together, so both lists come
                // from the same region and are passed as they are.
                case "starlight":
                    (((StarlightEffectProperties)properties)).EffectDurationValue = UtilityFunctions.AssignEffectDuration(objRegion.Duration);
                    (((StarlightEffectProperties)properties)).IsRandom = objRegion.RandomColor;
                    (((StarlightEffectProperties)properties)).ColorGradient = UtilityFunctions.GetGradientColor(objRegion.Colors, objRegion.Stops);
                    break;

                #endregion

                #region ripple

                // Ripple copies the gradient plus pause, playback range, speed, width and cycle;
                // it reads no duration from the region.
                case "ripple":
                    (((RippleEffectProperties)properties)).ColorGradient = UtilityFunctions.GetGradientColor(objRegion.Colors, objRegion.Stops);
                    (((RippleEffectProperties)properties)).Pause = objRegion.Pause;
                    (((RippleEffectProperties)properties)).PlayBackStart = UtilityFunctions.AssignPlaybackStartValue(objRegion.Start);
                    (((RippleEffectProperties)properties)).PlayBackEnd = UtilityFunctions.AssignPlaybackEndValue(objRegion.End);
                    (((RippleEffectProperties)properties)).Speed = objRegion.Speed;
                    (((RippleEffectProperties)properties)).Width = objRegion.Width;
                    (((RippleEffectProperties)properties)).Cycle = objRegion.Cycle;

                    break;

                #endregion

                #region wave
                // Wave copies the same fields as ripple and adds Split and Angle.
                case "wave":
                    (((WaveEffectProperties)properties)).ColorGradient = UtilityFunctions.GetGradientColor(objRegion.Colors, objRegion.Stops);
                    (((WaveEffectProperties)properties)).Pause = objRegion.Pause;
                    (((WaveEffectProperties)properties)).PlayBackStart = UtilityFunctions.AssignPlaybackStartValue(objRegion.Start);
                    (((WaveEffectProperties)properties)).PlayBackEnd = UtilityFunctions.AssignPlaybackEndValue(objRegion.End);
                    (((WaveEffectProperties)properties)).Speed = objRegion.Speed;
                    (((WaveEffectProperties)properties)).Width = objRegion.Width;
                    (((WaveEffectProperties)properties)).Split = objRegion.Split;
                    (((WaveEffectProperties)properties)).Angle = objRegion.Angle;
                    (((WaveEffectProperties)properties)).Cycle = objRegion.Cycle;

                    break;

                    #endregion
            }

            // Returned as object; AssignColorstoLeds passes this instance on to every control
            // without further casting.
            return properties;
        }

        /// <summary>
        /// Picks one color to paint an LED with for a given properties object. The type tests use
        /// exact GetType equality, so a subclass of a listed class, an unlisted type or null all
        /// return a new brush whose Color is the default value with every channel zero.
        /// </summary>
        public SolidColorBrush getColorForLED(Object properties)
        {
            SolidColorBrush objColor = new SolidColorBrush();

            if (properties != null)
            {
                if (properties.GetType() == typeof(StaticEffectProperties))
                {
                    objColor.Color = (((StaticEffectProperties)properties)).SelectedColor;
                }
                else if (properties.GetType() == typeof(BreathingEffectProperties))
                {
                    // A random breathing effect uses a fixed color string regardless of its own
                    // colors. Otherwise Color1 wins unless it is Transparent (blank), and then
                    // Color2 is used even if it is Transparent too.
                    if ((((BreathingEffectProperties)properties)).IsRandom)
                    {
                        objColor.Color = UtilityFunctions.ConvertStringToColor("#00ff00");
                    }
                    else if ((((BreathingEffectProperties)properties)).Color1 != System.Windows.Media.Colors.Transparent)
                    {
                        objColor.Color = (((BreathingEffectProperties)properties)).Color1;
                    }
                    else
                    {
                        objColor.Color = (((BreathingEffectProperties)properties)).Color2;
                    }
                }
                else if (properties.GetType() == typeof(SpectrumEffectProperties))
                {
                    // Spectrum gets the fixed Purple color whatever its settings.
                    objColor.Color = System.Windows.Media.Colors.Purple;
                }
                else if (properties.GetType() == typeof(ReactiveEffectProperties))
                {
                    objColor.Color = (((ReactiveEffectProperties)properties)).Color1;
                }
                else if (properties.GetType() == typeof(FireEffectProperties))
                {
                    // Fire shows only its TopColor; BottomColor is not considered.
                    objColor.Color = (((FireEffectProperties)properties)).TopColor;
                }
                else if (properties.GetType() == typeof(WaveEffectProperties))
                {
                    // Wave, ripple and non-random starlight all show the first color of their
                    // gradient brush.
                    objColor.Color = UtilityFunctions.GetFirstColorFromGradient((((WaveEffectProperties)properties)).ColorGradient);
                }
                else if (properties.GetType() == typeof(RippleEffectProperties))
                {
                    objColor.Color = UtilityFunctions.GetFirstColorFromGradient((((RippleEffectProperties)properties)).ColorGradient);
                }
                else if (properties.GetType() == typeof(StarlightEffectProperties))
                {
                    // Random starlight uses the same fixed color string as random breathing.
                    if ((((StarlightEffectProperties)properties)).IsRandom)
                    {
                        objColor.Color = UtilityFunctions.ConvertStringToColor("#00ff00");
                    }
                    else
                    {
                        objColor.Color = UtilityFunctions.GetFirstColorFromGradient((((StarlightEffectProperties)properties)).ColorGradient);
                    }
                }


            }

            return objColor;

        }


        #region getDeviceRegions

        /// <summary>
        /// Dispatches to the GetRegions method of the exact properties class, using the same type
        /// tests as getColorForLED. A null argument throws at GetType, and a type not listed
        /// returns null rather than a list.
        /// </summary>
        public List<EffectRegion> getDeviceRegions(Object properties, List<DeviceInfo> deviceList)
        {
            if (properties.GetType() == typeof(StaticEffectProperties))
            {
                return ((StaticEffectProperties)properties).GetRegions(deviceList);
            }

            if (properties.GetType() == typeof(BreathingEffectProperties))
            {
                return ((BreathingEffectProperties)properties).GetRegions(deviceList);
            }

            if (properties.GetType() == typeof(SpectrumEffectProperties))
            {
                return ((SpectrumEffectProperties)properties).GetRegions(deviceList);
            }
            if (properties.GetType() == typeof(ReactiveEffectProperties))
            {
                return ((ReactiveEffectProperties)properties).GetRegions(deviceList);
            }
            if (properties.GetType() == typeof(FireEffectProperties))
            {
                return ((FireEffectProperties)properties).GetRegions(deviceList);

            }
            if (properties.GetType() == typeof(WaveEffectProperties))
            {
                return ((WaveEffectProperties)properties).GetRegions(deviceList);

            }
            if (properties.GetType() == typeof(RippleEffectProperties))
            {
                return ((RippleEffectProperties)properties).GetRegions(deviceList);

            }
            if (properties.GetType() == typeof(StarlightEffectProperties))
            {
                return ((StarlightEffectProperties)properties).GetRegions(deviceList);
            }
            return null;

        }

        #endregion
        #endregion

        #region ControlInterface Methods

        /// <summary>
        /// Every child of the canvas must be a UserControl that implements ControlInterface, or the
        /// cast throws. After the controls clear, the device and region lists are rebuilt so
        /// RegionsList and IsDeleteEffectEnabled follow whatever selections the controls now
        /// report.
        /// </summary>
        public void ClearEffects(Canvas parentCanvas, object DataContext)
        {
            foreach (object objDeviceControl in parentCanvas.Children)
            {
                ((ControlInterface)(UserControl)objDeviceControl).ClearEffects();
            }

            CalculateDeviceAndRegions(parentCanvas, DataContext);
        }

        /// <summary>
        /// Layers LEDs by z-index on canvases whose ProductType converts to 1, looking only at
        /// Paths whose TagNumber is not -1. A path whose effect matches the given LED under
        /// Compare(..., false) is selected and raised to 2, a mapped non-matching one goes to 1,
        /// and one holding a string effect goes to 0. A path with a non-string effect that neither
        /// matches nor is mapped keeps its z-index, and no path has IsSelected cleared here.
        /// </summary>
        public void HighlightSameEffectLED(IEnumerable<Canvas> AllDevices, Path objSingleLED)
        {
            AllDevices.Where(x => Convert.ToInt32(x.GetValue(LED.ProductType)) == 1)
             .ToList()
            .ForEach(p =>
            {
                p.Children.OfType<Path>().Where(z => !Convert.ToInt16(z.GetValue(LED.TagNumber)).Equals(-1))
                .ToList()
                .ForEach(c =>
                {
                    // A string value cannot be cast to EffectPropertiesBase, so such paths skip
                    // the comparison and are put on the bottom layer.
                    if (c.GetValue(LED.CurrentEffect).GetType() != typeof(string))
                    {
                        if (((EffectPropertiesBase)c.GetValue(LED.CurrentEffect)).Compare(objSingleLED.GetValue(LED.CurrentEffect), false))
                        {
                            c.SetValue(LED.IsSelectedProperty, true);
                            Panel.SetZIndex(c, 2);
                            // This return leaves only the lambda for the current path, skipping
                            // the mapped check so the matched path keeps z-index 2; ForEach goes
                            // on with the next path.
                            return;
                        }

                        if (Convert.ToBoolean(c.GetValue(LED.IsMapped)))
                        {
                            Panel.SetZIndex(c, 1);
                        }
                    }
                    else
                    {
                        Panel.SetZIndex(c, 0);
                    }

                });
            });
        }

        /// <summary>
        /// Returns the effect to show in the properties panel and sets PropertiesPanelEnabled. The
        /// loop stops at the first control that reports a selected effect, so LED counts from
        /// controls after it are never added. That count matters only when no effect was found, and
        /// then every control has been counted.
        /// </summary>
        public EffectPropertiesBase LoadEffectsFromLED(Canvas parentCanvas, object DataContext)
        {
            EffectPropertiesBase selectedEffect = null;
            int iLedsSelected = 0;
            // Get selected effect from plugins
            foreach (UserControl objDeviceControl in parentCanvas.Children)
            {
                // Each iteration overwrites selectedEffect, so after a full loop it is null unless
                // the last control returned an effect, which the break below would already have
                // caught.
                selectedEffect = ((ControlInterface)objDeviceControl).getSelectedLEDEffect();

                // Count number of LEDs across plugins
                iLedsSelected += GetSelectedLedsCount(objDeviceControl);

                // Break, if effect found
                if (selectedEffect != null)
                {
                    ((ChromaStudioVM)DataContext).PropertiesPanelEnabled = true;
                    break;
                }
            }

            // Use current selected tab to get effect if no LEDs are mapped
            if (selectedEffect == null)
            {
                // Falls back to fresh properties for the effect type of the profile's selected
                // effect; this assumes the profile and its SelectedEffect are not null.
                selectedEffect = PropertiesFactory.getProperties(((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.EffectType);

                // Use blank LED effect, if LEDs are selected
                if (iLedsSelected > 0)
                {
                    ((ChromaStudioVM)DataContext).PropertiesPanelEnabled = true;
                    // Selected LEDs with no mapped effect get an object whose colors are
                    // Transparent or an empty gradient instead of the factory colors.
                    AssignBlankLEDDefaultValues(selectedEffect);
                }
                // Disable properties panel, if no LEDs are selected
                else
                {
                    ((ChromaStudioVM)DataContext).PropertiesPanelEnabled = false;
                }
            }

            // Reset cycle to 1 if more than 100
            return UpdateEndCycleForUI(selectedEffect);
        }

        /// <summary>
        /// Sums the LEDs selected on one device control, plus those on the first UserControl inside
        /// its "cnvMousePlacement" canvas for the two product types tested. A null DeviceInfo adds
        /// nothing.
        /// </summary>
        private static int GetSelectedLedsCount(UserControl objDeviceControl)
        {
            int iLedsSelected = 0;
            // Add number of LEDs for the device
            DeviceInfo SelectedLEDList = ((ControlInterface)objDeviceControl).GetSelectedLEDs();
            if (SelectedLEDList != null)
            {
                iLedsSelected += SelectedLEDList.LEDs.Count;
            }

            // Add number of LEDs for the built-in mouse mat, if any
            if ((uint)objDeviceControl.GetValue(LED.ProductType) == (int)SynapseProductType.ProductType_ChromaMouseMat_RZ07_00891 || (uint)objDeviceControl.GetValue(LED.ProductType) == (int)SynapseProductType.ProductType_MousePad)
            {
                // The product test above unboxes ProductType with (uint), so it needs the stored
                // value to be a boxed uint; CalculateDevices reads the same property through
                // Convert.ToInt32. FindName with as gives null when no such element exists, which
                // the next check handles.
                Canvas objMouseMatCanvas = objDeviceControl.FindName("cnvMousePlacement") as Canvas;
                if (objMouseMatCanvas != null && objMouseMatCanvas.Children.Count > 0)
                {
                    DeviceInfo inMouseMatSelectedLEDList = ((ControlInterface)objMouseMatCanvas.Children.OfType<UserControl>().First()).GetSelectedLEDs();

                    if (inMouseMatSelectedLEDList != null)
                    {
                        iLedsSelected += inMouseMatSelectedLEDList.LEDs.Count;
                    }
                }
            }

            return iLedsSelected;
        }

        /// <summary>
        /// Mutates the given object in place. Reactive has only Color1 cleared, and wave, ripple
        /// and starlight get a new LinearGradientBrush with no stops; spectrum and any other type
        /// are left untouched.
        /// </summary>
        private void AssignBlankLEDDefaultValues(EffectPropertiesBase objEffect)
        {
            if (objEffect.GetType() == typeof(BreathingEffectProperties))
            {
                (((BreathingEffectProperties)objEffect)).Color1 = System.Windows.Media.Colors.Transparent;
                (((BreathingEffectProperties)objEffect)).Color2 = System.Windows.Media.Colors.Transparent;
            }
            else if (objEffect.GetType() == typeof(StaticEffectProperties))
            {
                (((StaticEffectProperties)objEffect)).SelectedColor = System.Windows.Media.Colors.Transparent;
            }
            else if (objEffect.GetType() == typeof(FireEffectProperties))
            {
                (((FireEffectProperties)objEffect)).TopColor = System.Windows.Media.Colors.Transparent;
                (((FireEffectProperties)objEffect)).BottomColor = System.Windows.Media.Colors.Transparent;
            }
            else if (objEffect.GetType() == typeof(ReactiveEffectProperties))
            {
                (((ReactiveEffectProperties)objEffect)).Color1 = System.Windows.Media.Colors.Transparent;
            }
            else if (objEffect.GetType() == typeof(WaveEffectProperties))
            {
                (((WaveEffectProperties)objEffect)).ColorGradient = new LinearGradientBrush();
            }
            else if (objEffect.GetType() == typeof(RippleEffectProperties))
            {
                (((RippleEffectProperties)objEffect)).ColorGradient = new LinearGradientBrush();
            }
            else if (objEffect.GetType() == typeof(StarlightEffectProperties))
            {
                (((StarlightEffectProperties)objEffect)).ColorGradient = new LinearGradientBrush();
            }
        }

        /// <summary>
        /// For breathing and ripple only, a Cycle above 100 is reset to 1; for example 150 becomes
        /// 1 while 100 stays 100. Wave also has a Cycle but is not changed, and the same object is
        /// returned so the call can be chained.
        /// </summary>
        private EffectPropertiesBase UpdateEndCycleForUI(EffectPropertiesBase objEffect)
        {
            if (objEffect.GetType() == typeof(BreathingEffectProperties))
            {
                if ((((BreathingEffectProperties)objEffect)).Cycle > 100)
                {
                    (((BreathingEffectProperties)objEffect)).Cycle = 1;
                }
            }
            else if (objEffect.GetType() == typeof(RippleEffectProperties))
            {
                if ((((RippleEffectProperties)objEffect)).Cycle > 100)
                {
                    (((RippleEffectProperties)objEffect)).Cycle = 1;
                }
            }

            return objEffect;
        }

        /// <summary>
        /// Returns quietly when DataContext, the selected profile, its selected effect or that
        /// effect's properties is null. Otherwise it sends one color and the properties to every
        /// control on the canvas and then rebuilds the device and region lists.
        /// </summary>
        public void UpdateEffectOnSelectedPlugin(Canvas parentCanvas, object DataContext)
        {
            if (DataContext == null)
            {
                return;
            }
            if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile == null || ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect == null)
            {
                return;
            }
            if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties == null)
            {
                return;
            }
            // The brush is computed once, so every control receives the same SolidColorBrush
            // instance.
            SolidColorBrush SelectedColor = getColorForLED(((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties);
            foreach (object objDeviceControl in parentCanvas.Children)
            {
                ((ControlInterface)(UserControl)objDeviceControl).UpdateEffectOnLightZone(SelectedColor, ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties);
            }

            CalculateDeviceAndRegions(parentCanvas, DataContext);

        }



        /// <summary>
        /// Both lists are cleared first because CalculateDevices only appends; without this,
        /// devices and regions from earlier selections would remain. If no device reports a
        /// selection, RegionsList stays empty, which disables deletion below.
        /// </summary>
        public void CalculateDeviceAndRegions(Canvas parentCanvas, object DataContext)
        {
            ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.objDevices.Clear();
            ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList.Clear();

            CalculateDevices(parentCanvas, DataContext);

            if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.objDevices.Count() > 0)
            {

                // The result replaces the cleared list with a new one rather than filling it, so
                // code still holding the old RegionsList reference does not see the new regions.
                List<EffectRegion> regionsList = getDeviceRegions(((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties, ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.objDevices);

                ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList = regionsList;
            }
            // Deleting the effect is allowed exactly when at least one region exists after the
            // rebuild.
            if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList.Count > 0)
            {
                ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.IsDeleteEffectEnabled = true;

            }
            else
            {
                ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.IsDeleteEffectEnabled = false;
            }

        }



        /// <summary>
        /// Appends to the selected effect's objDevices the DeviceInfo each control reports for the
        /// current properties, skipping nulls; it does not clear the list, so
        /// CalculateDeviceAndRegions clears it before calling. For the two product types, the
        /// nested control's zones are added as a separate entry right after its parent's.
        /// </summary>
        public void CalculateDevices(Canvas parentCanvas, object DataContext)
        {
            foreach (object objDeviceControl in parentCanvas.Children)
            {
                DeviceInfo objInfo = ((ControlInterface)(UserControl)objDeviceControl).getSelectedLightZones(((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties);

                if (objInfo != null)
                {
                    ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.objDevices.Add(objInfo);
                }

                // Convert.ToInt32 accepts the boxed ProductType value whatever its numeric type,
                // unlike the (uint) unboxing in GetSelectedLedsCount.
                if (Convert.ToInt32(((UserControl)objDeviceControl).GetValue(LED.ProductType)) == (int)CustomProperties.SynapseProductType.ProductType_ChromaMouseMat_RZ07_00891 || Convert.ToInt32(((UserControl)objDeviceControl).GetValue(LED.ProductType)) == (int)CustomProperties.SynapseProductType.ProductType_MousePad)
                {
                    Canvas objMouseMatCanvas = ((UserControl)objDeviceControl).FindName("cnvMousePlacement") as Canvas;

                    if (objMouseMatCanvas != null && objMouseMatCanvas.Children.Count > 0)
                    {
                        // Children[0] is cast straight to ControlInterface, so the first child of
                        // the nested canvas must implement it.
                        DeviceInfo objAddInfo = ((ControlInterface)objMouseMatCanvas.Children[0]).getSelectedLightZones(((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.Properties);

                        if (objAddInfo != null)
                        {
                            ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.objDevices.Add(objAddInfo);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Pushes every region of the selected effect onto the LEDs. For each region and each
        /// device entry in its Cells, every control on the canvas and any nested control receives
        /// the call, so each control sees cells of every device. For example, 2 regions with 3
        /// device entries each and 4 top-level controls make 24 calls, plus one per nested control
        /// per cell group.
        /// </summary>
        public void AssignColorstoLeds(Canvas parentCanvas, object DataContext)
        {
            if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile != null && ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect != null)
            {
                foreach (EffectRegion region in ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList)
                {
                    // Built once per region and shared by every cell group and control for that
                    // region, so all of them receive the same properties instance.
                    Object EffectObject = GetEffectFromRegion(region, ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect);
                    foreach (KeyValuePair<Device, List<DeviceCell>> regionCells in region.Cells)
                    {
                        foreach (object objDeviceControl in parentCanvas.Children)
                        {
                            ((ControlInterface)(UserControl)objDeviceControl).AssignEffectToLED(regionCells, region, ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.EffectType, ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.DefaultLEDColor, EffectObject);

                            if (Convert.ToInt32(((UserControl)objDeviceControl).GetValue(LED.ProductType)) == (int)CustomProperties.SynapseProductType.ProductType_ChromaMouseMat_RZ07_00891 || Convert.ToInt32(((UserControl)objDeviceControl).GetValue(LED.ProductType)) == (int)CustomProperties.SynapseProductType.ProductType_MousePad)
                            {
                                Canvas objMouseMatCanvas = ((UserControl)objDeviceControl).FindName("cnvMousePlacement") as Canvas;
                                // The nested control gets the same arguments as its parent, so
                                // both see every region's cells.
                                if (objMouseMatCanvas.Children.Count > 0)
                                {
                                    Object objControl = objMouseMatCanvas.Children[0];
                                    ((ControlInterface)objControl).AssignEffectToLED(regionCells, region, ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.EffectType, ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.DefaultLEDColor, EffectObject);
                                }
                            }
                        }
                    }
                }
            }

        }

        #endregion

    }
}
