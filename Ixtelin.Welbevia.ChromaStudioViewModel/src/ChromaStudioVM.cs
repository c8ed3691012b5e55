/*
 * Keeps the view state for a lighting studio screen: a LightingStudioModel of editable profiles,
 * the list of connected devices, and the commands that add, delete, rename and duplicate light
 * pacs. Loading turns each stored light pac from the LightingEffectsClient into a
 * LightingStudioProfile, and saving turns the selected profile back into pac layers through
 * AddEffectstoPac and GetAllEffect before writing it with Set or SetAsync. After most writes the
 * pac is read back by name or reloaded so the model learns the Guid the store assigned.
 * IsFirstLoad must run first; it is serialised across instances by a static semaphore. The
 * isCallFromDuplicate flag changes how both SaveLightingModel overloads behave while a duplicate
 * is being saved. The class also serves as the drag-and-drop target for the effect list, and
 * pushes an undo snapshot before each change it makes to that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.ViewModelCommon;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.ChromaStudio.ControlInterface;
using Ixtelin.Welbevia.PresetGroups;
using Ixtelin.Welbevia.ChromaStudio.PluginFactory;
using Ixtelin.Welbevia.LightingEffectsModel;
using Ixtelin.Welbevia.LigthingStudioModel;
using Ixtelin.Welbevia.EffectPropertiesBase;
using Ixtelin.Synpase3.StaticEffectProperties;
using Ixtelin.Synpase3.BreathingEffectProperties;
using Ixtelin.Synpase3.RippleEffectProperties;
using Ixtelin.Synpase3.ReactiveEffectProperties;
using Ixtelin.Synpase3.StarlightEffectProperties;
using LightingStudio.WPF.DragDrop;
using LightingStudio.WPF.DragDrop.Utilities;
using Ixtelin.Welbevia.CS.Common;
using System.Windows.Input;
using UndoMethods;
using Ixtelin.Synpase3.SpectrumEffectProperties;
using Ixtelin.Synpase3.WaveEffectProperties;
using Ixtelin.Synpase3.FireEffectProperties;
using System.Reflection;
using System.Windows.Interop;

namespace Ixtelin.Welbevia.ChromaStudioViewModel
{
    /// <summary>
    /// Implements IDropTarget, so the drag-drop library calls DragOver while an effect is dragged
    /// over the list and Drop when it is released. All other entry points are the public load and
    /// save methods and the four ICommand properties built in the constructor.
    /// </summary>
    public class ChromaStudioVM : ObservableObject, IDropTarget
    {
        /// <summary>
        /// Holds three things every method here uses: the working profiles (LightingProfiles), the
        /// snapshots taken at load or save time (SavedLightingProfiles), and the current selection
        /// (SelectedLightingProfile).
        /// </summary>
        private LightingStudioModel studioModel;
        /// <summary>
        /// Set by the view when editing is cancelled. EditLightPac then skips the rename and clears
        /// the flag again, so the next edit starts with it unset.
        /// </summary>
        private bool isEscapeKey;
        /// <summary>
        /// The device passed to the constructor. GetClientDeviceContract converts it into a
        /// contract device on request.
        /// </summary>
        private DeviceInfo opened_from;
        private bool isOpened;
        /// <summary>
        /// Connected devices that every pac-building loop walks. It starts empty, so pac creation
        /// and layout writing do nothing until a caller assigns the real list.
        /// </summary>
        private List<DeviceInfo> chromaConnectedDevices;
        /// <summary>
        /// True only while DuplicateLightPac awaits SaveLightingModel(string). During that time the
        /// string overload finds or creates the pac by name, and the parameterless overload returns
        /// without saving.
        /// </summary>
        private bool isCallFromDuplicate;
        private bool isMoveToolDisabled;
        private bool propertiesPanelEnabled;
        /// <summary>
        /// The single client for all reads and writes of light pacs: load, get, set, rename, delete
        /// and the active-pac query.
        /// </summary>
        private LightingEffectsClient _lightingClient;
        private ToolBarState _toolBarState;
        private bool _isPrevewing;

        /// <summary>
        /// Only sets the initial flags, creates the model and client, and wires the four commands.
        /// It loads nothing, so IsFirstLoad must be awaited before the model holds any profiles.
        /// </summary>
        public ChromaStudioVM(DeviceInfo device)
        {
            isMoveToolDisabled = true;
            isCallFromDuplicate = false;
            propertiesPanelEnabled = true;
            isOpened = true;
            opened_from = device;
            chromaConnectedDevices = new List<DeviceInfo>();
            studioModel = new LightingStudioModel();
            _lightingClient = new LightingEffectsClient();
            CreateAddProfileCommand();
            CreateDeleteProfileCommand();
            CreateEditProfileCommand();
            CreateDuplicateProfileCommand();
        }

        /// <summary>
        /// Start-up load. If the store has no pacs, one is built from the connected devices'
        /// current effects. Otherwise all pacs are loaded into the model, and a fresh pac is added
        /// when the AddNewLightpac setting asks for it. Returns false only when an exception is
        /// caught. The semaphore is released in finally on both paths.
        /// </summary>
        public async Task<bool> IsFirstLoad()
        {
            try
            {
                RzLogger.WriteLine("IsFirstLoad started");
                // The semaphore is static with a count of one, so a second IsFirstLoad call, even
                // on another instance, waits here until the first call has released it.
                await semaphore.WaitAsync();
                List<Contract.LightingEffectsLib.LightingEffects> packs = await _lightingClient.LoadLightPacs();
                // An empty store is the first-run case. The new pac is built from whatever the
                // devices are currently showing rather than from defaults.
                if (packs.Count == 0)
                {
                    CreateFirstLoadLightPac();
                }
                else
                {
                    LoadLightPacIntoModel();
                    if(ApplicationSetting.GetApplicationSettingInstance().AddNewLightpac)
                    {
                        // AddLightPac is the command handler and ignores its argument, so any
                        // object will do. It creates a new pac and selects it, which is why
                        // LoadLightPacIntoModel skips restoring the stored selection when this
                        // setting is on.
                        AddLightPac(new object());
                    }

                }

            }
            catch(Exception ex)
            {
                RzLogger.WriteLine("Exception in IsFirstLoad" + ex);
                // The finally block still runs after this return, so the failure is logged and the
                // semaphore is released.
                return false;
            }
            finally
            {

                RzLogger.WriteLine("IsFirstLoad completed");
                semaphore.Release();
            }


            return true;
        }

        /// <summary>
        /// Builds the first pac from what each connected device is already showing. For each device
        /// it reads the current effect under the device's active profile, turns it into a
        /// properties object and gives that object to every LED. It then makes one layer per
        /// properties class, records the layout, saves with Set and reloads the model. With no
        /// connected devices, nothing is saved or loaded here.
        /// </summary>
        private void CreateFirstLoadLightPac()
        {

            try
            {
             
                Contract.LightingEffectsLib.LightingEffects effectpac = new Contract.LightingEffectsLib.LightingEffects();
             
                effectpac.Mode = "advanced";
                // GetNewName returns the first numbered name not already used in
                // StudioModel.LightingProfiles, so the new pac gets a name unique within the
                // model.
                effectpac.Name = GetNewName();

                List<DeviceInfo> chromaEffects = new List<DeviceInfo>();

                effectpac.EffectLayers.Clear();
                effectpac.Devices.Clear();
                effectpac.Profiles.Clear();
                if (ChromaConnectedDevices.Count > 0)
                {
                    foreach (DeviceInfo deviceItem in ChromaConnectedDevices)
                    {
                        // The device's active profile is put on the request pac so that Get
                        // returns the effect stored for that profile.
                        Contract.Common.Profile deviceActiveProfile = new ProfileControllerClient().GetActiveProfileByDeviceHandle(deviceItem.Handle);


                        Contract.LightingEffectsLib.LightingEffects effect = new Contract.LightingEffectsLib.LightingEffects();
                        effect.Devices.Clear();
                        effect.Devices.Add(UtilityFunctions.ConvertDevice(deviceItem));

                        effect.Device = UtilityFunctions.ConvertDevice(deviceItem);

                        effect.Profiles.Clear();
                        effect.Profiles.Add(deviceActiveProfile);

                        // Get fills the request object by reference with the device's effect name,
                        // colours, duration and random flag. Everything below reads those fields.
                        _lightingClient.Get(ref effect);

                        Contract.LightingEffectsLib.EffectLayer effectLayer = new Contract.LightingEffectsLib.EffectLayer();
                        LightingEffectsModel.LightingEffects tt = new LightingEffectsModel.LightingEffects();

                        // Devices whose effect is "none" get no LEDs assigned and are not added to
                        // chromaEffects, so no layer covers them. They are still added to Devices
                        // and the layout in the loop further down.
                        if (effect != null && effect.Effect != "none")
                        {
                            // A null effect or one IsValidEffect rejects becomes "spectrum". For
                            // example "fire" is not in IsValidEffect's list, so such a device is
                            // treated as spectrum from here on.
                            if (effect.Effect == null || !IsValidEffect(effect.Effect))
                            {
                                effect.Effect = "spectrum";
                            }
                            // "spectrum" maps straight to EffectType.Spectrum. Any other name is
                            // parsed without regard to case, so "starlight" becomes "Starlight"
                            // and then EffectType.Starlight. A name with no matching enum member
                            // throws and ends the method in the catch below.
                            tt.EffectType = (EffectType)(effect.Effect == "spectrum" ? EffectType.Spectrum : Enum.Parse(typeof(EffectType), UtilityFunctions.UppercaseFirst(effect.Effect), true));
                            tt.UniqueEffectString = tt.EffectType.ToString();

                            tt.EffectName = UtilityFunctions.GetLocalizedValue(tt.EffectType);

                            tt.IsMainGroup = false;

                            // Each cast requires tt.Properties to be of the class that matches
                            // effect.Effect once EffectType is set. The colour indexing requires
                            // at least one colour, and two for breathing and starlight, or the
                            // index throws and the method ends in the catch.
                            switch (effect.Effect)
                            {
                                case "static":
                                    ((StaticEffectProperties)tt.Properties).SelectedColor = UtilityFunctions.RzColorToColor(effect.Colors[0]);
                                    break;
                                case "breathing":
                                    ((BreathingEffectProperties)tt.Properties).Color1 = UtilityFunctions.RzColorToColor(effect.Colors[0]);
                                    ((BreathingEffectProperties)tt.Properties).Color2 = UtilityFunctions.RzColorToColor(effect.Colors[1]);
                                    ((BreathingEffectProperties)tt.Properties).IsRandom = effect.RandomColor;
                                    break;
                                case "ripple":
                                    // Ripple gets a gradient with a single stop at offset 0,
                                    // coloured from the first stored colour.
                                    GradientStopCollection stopCol1 = new GradientStopCollection();
                                    stopCol1.Add(new GradientStop { Color = UtilityFunctions.RzColorToColor(effect.Colors[0]), Offset = 0 });
                                    ((RippleEffectProperties)tt.Properties).ColorGradient = new LinearGradientBrush(stopCol1);
                                    break;
                                case "reactive":
                                    ((ReactiveEffectProperties)tt.Properties).Color1 = UtilityFunctions.RzColorToColor(effect.Colors[0]);
                                    ((ReactiveEffectProperties)tt.Properties).EffectDurationValue = UtilityFunctions.AssignEffectDuration(effect.Duration);
                                    break;
                                case "starlight":
                                    // Starlight gets two stops, the first colour at offset 0 and
                                    // the second at 0.5. Duration and the random flag are copied
                                    // alongside.
                                    GradientStopCollection stopCol = new GradientStopCollection();
                                    stopCol.Add(new GradientStop { Color = UtilityFunctions.RzColorToColor(effect.Colors[0]), Offset = 0 });
                                    stopCol.Add(new GradientStop { Color = UtilityFunctions.RzColorToColor(effect.Colors[1]), Offset = 0.5 });
                                    ((StarlightEffectProperties)tt.Properties).ColorGradient = new LinearGradientBrush(stopCol);
                                    ((StarlightEffectProperties)tt.Properties).EffectDurationValue = UtilityFunctions.AssignEffectDuration(effect.Duration);
                                    ((StarlightEffectProperties)tt.Properties).IsRandom = effect.RandomColor;
                                    break;
                            }
                            effectLayer.Effect = effect.Effect;

                            List<DeviceLED> ledList = new List<DeviceLED>();
                            var pres = new PresetGroup();

                            // The plugin is chosen from the device and whether it is region based,
                            // and it returns every LED. All LEDs then receive the same properties
                            // object, which is why the grouping below only needs to inspect the
                            // first LED.
                            ledList = PluginFactory.getPlugin(deviceItem, DeviceHelper.GetDeviceInstance(deviceItem).IsRegionBased).GetAllLEDs(deviceItem);

                            foreach (DeviceLED led in ledList)
                            {
                                led.AssignedEffect = tt.Properties;
                            }
                            // This writes the LED list onto the object held in
                            // ChromaConnectedDevices itself, so the connected-device entries keep
                            // these LED assignments after the method returns.
                            deviceItem.LEDs = ledList;
                            chromaEffects.Add(deviceItem);
                        }
                    }
                    // One layer variable is reused. The static block fills this first instance,
                    // and each later block that matches replaces it with a new instance before
                    // filling it.
                    Contract.LightingEffectsLib.EffectLayer static_layer = new Contract.LightingEffectsLib.EffectLayer();
                    //Static--------------------------------------
                    var staticDevices = chromaEffects.Where(p => p.LEDs[0].AssignedEffect.GetType() == typeof(StaticEffectProperties));

                    // Each block adds at most one layer, for all devices whose properties are of
                    // that class, with regions computed by a new instance of the class. Two static
                    // devices and one breathing device, for example, give a static layer covering
                    // two devices and then a breathing layer covering one. Layer order is static,
                    // breathing, ripple, reactive, spectrum, starlight, wave, fire.
                    if (staticDevices.Count() > 0)
                    {
                        var newstaticDevices = new List<DeviceInfo>();
                        newstaticDevices.AddRange(staticDevices);
                        static_layer.Effect = "static";
                        static_layer.Regions.AddRange(new StaticEffectProperties().GetRegions(newstaticDevices));
                        static_layer.Visible = true;
                        effectpac.EffectLayers.Add(static_layer);
                    }
                    //breathing ----------------------------------
                    var breathingDevices = chromaEffects.Where(p => p.LEDs[0].AssignedEffect.GetType() == typeof(BreathingEffectProperties));

                    if (breathingDevices.Count() > 0)
                    {
                        static_layer = new Contract.LightingEffectsLib.EffectLayer();
                        var newbreathingDevices = new List<DeviceInfo>();
                        newbreathingDevices.AddRange(breathingDevices);
                        static_layer.Effect = "breathing";
                        static_layer.Regions.AddRange(new BreathingEffectProperties().GetRegions(newbreathingDevices));
                        static_layer.Visible = true;
                        effectpac.EffectLayers.Add(static_layer);
                    }
                    // Ripple----
                    var rippleDevices = chromaEffects.Where(p => p.LEDs[0].AssignedEffect.GetType() == typeof(RippleEffectProperties));

                    if (rippleDevices.Count() > 0)
                    {
                        static_layer = new Contract.LightingEffectsLib.EffectLayer();
                        var newRippleDevices = new List<DeviceInfo>();
                        newRippleDevices.AddRange(rippleDevices);
                        static_layer.Effect = "ripple";
                        static_layer.Regions.AddRange(new RippleEffectProperties().GetRegions(newRippleDevices));
                        static_layer.Visible = true;
                        effectpac.EffectLayers.Add(static_layer);
                    }

                    // Reactive ---
                    var reactiveDevices = chromaEffects.Where(p => p.LEDs[0].AssignedEffect.GetType() == typeof(ReactiveEffectProperties));

                    if (reactiveDevices.Count() > 0)
                    {
                        static_layer = new Contract.LightingEffectsLib.EffectLayer();
                        var newreactiveDevices = new List<DeviceInfo>();
                        newreactiveDevices.AddRange(reactiveDevices);
                        static_layer.Effect = "reactive";
                        static_layer.Regions.AddRange(new ReactiveEffectProperties().GetRegions(newreactiveDevices));
                        static_layer.Visible = true;
                        effectpac.EffectLayers.Add(static_layer);
                    }


                    // spectrum -----
                    var spectrumDevices = chromaEffects.Where(p => p.LEDs[0].AssignedEffect.GetType() == typeof(SpectrumEffectProperties));

                    if (spectrumDevices.Count() > 0)
                    {
                        static_layer = new Contract.LightingEffectsLib.EffectLayer();
                        var newspectrum = new List<DeviceInfo>();
                        newspectrum.AddRange(spectrumDevices);
                        static_layer.Effect = "spectrum";
                        static_layer.Regions.AddRange(new SpectrumEffectProperties().GetRegions(newspectrum));
                        static_layer.Visible = true;
                        effectpac.EffectLayers.Add(static_layer);
                    }
                    //starlight---
                    var starlight = chromaEffects.Where(p => p.LEDs[0].AssignedEffect.GetType() == typeof(StarlightEffectProperties));

                    if (starlight.Count() > 0)
                    {
                        static_layer = new Contract.LightingEffectsLib.EffectLayer();
                        var newspectrum = new List<DeviceInfo>();
                        newspectrum.AddRange(starlight);
                        static_layer.Effect = "starlight";
                        static_layer.Regions.AddRange(new StarlightEffectProperties().GetRegions(newspectrum));
                        static_layer.Visible = true;
                        effectpac.EffectLayers.Add(static_layer);
                    }

                    // wave
                    var wave = chromaEffects.Where(p => p.LEDs[0].AssignedEffect.GetType() == typeof(WaveEffectProperties));

                    if (wave.Count() > 0)
                    {
                        static_layer = new Contract.LightingEffectsLib.EffectLayer();
                        var newspectrum = new List<DeviceInfo>();
                        newspectrum.AddRange(wave);
                        static_layer.Effect = "wave";
                        static_layer.Regions.AddRange(new WaveEffectProperties().GetRegions(newspectrum));
                        static_layer.Visible = true;
                        effectpac.EffectLayers.Add(static_layer);
                    }
                    // fire--
                    var fire = chromaEffects.Where(p => p.LEDs[0].AssignedEffect.GetType() == typeof(FireEffectProperties));

                    if (fire.Count() > 0)
                    {
                        static_layer = new Contract.LightingEffectsLib.EffectLayer();
                        var newspectrum = new List<DeviceInfo>();
                        newspectrum.AddRange(fire);
                        static_layer.Effect = "fire";
                        static_layer.Regions.AddRange(new FireEffectProperties().GetRegions(newspectrum));
                        static_layer.Visible = true;
                        effectpac.EffectLayers.Add(static_layer);
                    }
                    // This second pass covers every connected device, including those left out of
                    // chromaEffects, so each one appears once in Devices and has an entry in the
                    // layout.
                    foreach (var deviceItem in ChromaConnectedDevices)
                    {
                        Contract.Common.Device device = UtilityFunctions.ConvertDevice(deviceItem);

                        // Removing an equal device before adding it keeps a single entry per
                        // device even if the list already held one.
                        if (effectpac.Devices.Contains(device))
                        {
                            effectpac.Devices.Remove(device);
                        }
                        effectpac.Devices.Add(device);

                        // If the device has a control on the studio canvas, the control's
                        // on-screen position is used and also copied back onto the DeviceInfo.
                        // Otherwise the position already stored on the DeviceInfo is written.
                        var uiElement = GetDeviceControl(device);
                        if (uiElement == null)
                        {
                            // Removing the key first lets AddLayout write the position fresh
                            // whether or not the device already had an entry.
                            effectpac.DeviceLayout.DevPositions.Remove(device);
                            effectpac.DeviceLayout.AddLayout(device, deviceItem.DevicePosition.X, deviceItem.DevicePosition.Y, deviceItem.DevicePosition.Z,
                                deviceItem.DevicePosition.Angle, deviceItem.DevicePosition.AlignmentOffsetX, deviceItem.DevicePosition.AlignmentOffsetY);
                        }
                        else
                        {
                            var control = (uiElement as ChromaStudio.ControlInterface.ControlInterface);
                            Contract.LightingEffectsLib.DevPos pos = control.GetPositioning();
                            deviceItem.DevicePosition = pos;
                            effectpac.DeviceLayout.DevPositions.Remove(device);
                            effectpac.DeviceLayout.AddLayout(device, pos.X, pos.Y, pos.Z, pos.Angle, pos.AlignmentOffsetX, pos.AlignmentOffsetY);
                        }
                    }

                   // Set stores the pac. LoadLightPacIntoModel then rebuilds the profiles from the
                   // store, so the model picks up the Guid the store gave the new pac.
                   _lightingClient.Set(effectpac);
                    LoadLightPacIntoModel();
                }

            }
            catch (System.Exception ex)
            {
                // Errors are only logged. IsFirstLoad has no way to see this failure and still
                // returns true.
                RzLogger.WriteLine("Create new light pac, chorma open first time" + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Case-insensitive membership test against eight EffectType names: Breathing, Static,
        /// None, Reactive, Ripple, Spectrum, Starlight and Wave. The caller checks for null first,
        /// because ToLower on a null string throws.
        /// </summary>
        private bool IsValidEffect(string effect)
        {
            if ((effect.ToLower() == EffectType.Breathing.ToString().ToLower()) || 
                 (effect.ToLower() == EffectType.Static.ToString().ToLower()) ||
                 (effect.ToLower() == EffectType.None.ToString().ToLower()) ||
                  (effect.ToLower() == EffectType.Reactive.ToString().ToLower()) ||
                 (effect.ToLower() == EffectType.Ripple.ToString().ToLower()) ||
                 (effect.ToLower() == EffectType.Spectrum.ToString().ToLower()) ||
                 (effect.ToLower() == EffectType.Starlight.ToString().ToLower()) ||
                 (effect.ToLower() == EffectType.Wave.ToString().ToLower()))
                
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// Finds the control that draws a device on the studio canvas. It looks up the grid by name
        /// in the main window, takes its first child as the canvas, and compares each UserControl's
        /// attached ProductId property with the device. Returns null when the grid, the canvas or a
        /// matching control is missing.
        /// </summary>
        private UserControl GetDeviceControl(Contract.Common.Device device)
        {
            Grid mainGrid = UtilityFunctions.FindElementByName<Grid>(Application.Current.MainWindow, "mainGridLS");
            if (mainGrid == null)
            {

                return null;
            }

            // The canvas must be the grid's first child. Any other element in that slot makes the
            // cast yield null, and the method returns null.
            Canvas deviceCanvas = mainGrid.Children[0] as Canvas;
            if (deviceCanvas == null)
            {
                return null;
            }

            foreach (UserControl item in deviceCanvas.Children.OfType<UserControl>())
            {
                uint pId = Convert.ToUInt32(item.GetValue(CustomProperties.LED.ProductId));
                uint eId = Convert.ToUInt32(item.GetValue(CustomProperties.LED.EditionID));
                uint tId = Convert.ToUInt32(item.GetValue(CustomProperties.LED.ProductType));
                uint sId = Convert.ToUInt32(item.GetValue(CustomProperties.LED.StripNumber));

                // For a device that is not region based, product id alone decides, so the first
                // control on the canvas with that product id is returned.
                if (!DeviceHelper.GetDeviceInstance(device).IsRegionBased && pId == device.Product_ID)
                {
                    return item;
                }
                else
                {
                    // For region-based devices, the first value from GetProperties must equal the
                    // device's RegionId as well. Every UserControl that reaches this branch must
                    // implement ControlInterface, or calling through the null cast throws.
                    var control = (item as ChromaStudio.ControlInterface.ControlInterface);
                    var ItemProperties = control.GetProperties();
                    if (pId == device.Product_ID && Convert.ToUInt32(ItemProperties[0]) == device.RegionId)
                        return item;
                }


            }
            return null;
        }

        /// <summary>
        /// Like the other notifying properties here, the setter raises PropertyChanged only when
        /// the value actually changes, so assigning the same value produces no binding update.
        /// </summary>
        public bool IsMoveToolDisabled
        {
            get
            {
                return isMoveToolDisabled;
            }
            set
            {
                if (isMoveToolDisabled != value)
                {
                    var old = isMoveToolDisabled;
                    isMoveToolDisabled = value;
                    
                    OnPropertyChanged("IsMoveToolDisabled");
                }
            }
        }

        public bool PropertiesPanelEnabled
        {
            get { return propertiesPanelEnabled; }
            set
            {
                if (propertiesPanelEnabled != value)
                {
                    var old = propertiesPanelEnabled;
                    propertiesPanelEnabled = value;
                    OnPropertyChanged("PropertiesPanelEnabled");
                }
            }
        }

        public bool IsPrevewing
        {
            get
            {
                return _isPrevewing;
            }
            set
            {
                if (_isPrevewing != value)
                {
                    var old = _isPrevewing;
                    _isPrevewing = value;

                    OnPropertyChanged("IsPrevewing");
                }
            }
        }


        /// <summary>
        /// Unlike the neighbouring properties, this setter raises no PropertyChanged, so a bound
        /// view sees a new value only when it reads the property again.
        /// </summary>
        public ToolBarState  ToolBarState
        {
            get
            {
                return _toolBarState;
            }
            set
            {
                    _toolBarState = value;
            }
        }
        /// <summary>
        /// Turns the main window's device-to-WPF scale into a size bucket of 32, 48, 64, 72, 96 or
        /// 128. TransformFromDevice.M11 is 96 divided by the horizontal DPI, so at 150 percent
        /// scaling M11 is about 0.667, 32 / 0.667 gives 48, and the result is 48. At 125 percent
        /// the raw value is 40, which falls to 32. At 200 percent it is 64, which stays 64.
        /// </summary>
        public int DpiPixelSize
        {
            get
            {


                PresentationSource ps = PresentationSource.FromVisual(Application.Current.MainWindow);
                Matrix m;
                // Before the main window has a presentation source, a temporary HwndSource is
                // created only to read the system transform. The using block disposes it straight
                // away.
                if (ps != null)
                    m = ps.CompositionTarget.TransformFromDevice;
                else
                    using (HwndSource source = new HwndSource(new HwndSourceParameters()))
                        m = source.CompositionTarget.TransformFromDevice;

                // The cast truncates toward zero before bucketing. Each bucket takes the largest
                // listed size not above the raw value, and anything from 128 upward becomes 128.
                int dpi = (int)(32.00 / m.M11);
                if (dpi < 48)
                    dpi = 32;
                else if (dpi < 64)
                    dpi = 48;
                else if (dpi < 72)
                    dpi = 64;

                else if (dpi < 96)
                    dpi = 72;
                else if (dpi < 128)
                    dpi = 96;
                else if (dpi >= 128)
                    dpi = 128;

                return dpi;
            }
        }
        public bool IsOpened
        {
            get { return isOpened; }
            set { isOpened = value; }
        }

        /// <summary>
        /// The list is replaced as a whole. Notification fires only when a different list object is
        /// assigned, so adding or removing devices in the existing list raises nothing.
        /// </summary>
        public List<DeviceInfo> ChromaConnectedDevices
        {
            get { return chromaConnectedDevices; }
            set
            {
                if (chromaConnectedDevices != value)
                {
                    var old = chromaConnectedDevices;
                    chromaConnectedDevices = value;
                    OnPropertyChanged("ChromaConnectedDevices");

                }
            }
        }


        /// <summary>
        /// Deletes every stored pac, one call per Guid. It does not touch StudioModel, so the
        /// profiles in memory still list the deleted pacs until the next reload.
        /// </summary>
        private async Task DeleteLightPac()
        {
            List<Contract.LightingEffectsLib.LightingEffects> packs = await _lightingClient.LoadLightPacs();
            foreach (Contract.LightingEffectsLib.LightingEffects pac in packs)
            {
                _lightingClient.DeleteLightPac(pac.Guid);
            }
        }

        public LightingStudioModel StudioModel
        {
            get
            {
                return studioModel;
            }

            set
            {
                if (studioModel != value)
                {
                    var old = studioModel;
                    studioModel = value;
                    OnPropertyChanged("StudioModel");

                }
            }
        }

        /// <summary>
        /// Adds only the pacs whose Guid is not yet in LightingProfiles. Profiles already present
        /// are neither updated nor removed. Each layer is converted the same way
        /// LoadLightPacIntoModel converts it, and a snapshot of each new profile goes into
        /// SavedLightingProfiles. Returns false if any exception is caught; profiles added before
        /// the failure stay in the model.
        /// </summary>
        public async Task<bool> ReloadLightPacsIntoModel()
        {
            try
            {
                
                var effectList = await _lightingClient.LoadLightPacs();
                if (effectList != null)
                {
                    // Except gives the set difference of Guids. If the store holds A, B and C and
                    // the model already has A, then B and C are processed.
                    List<Guid> ownGuids = effectList.Select(x => x.Guid).Except(StudioModel.LightingProfiles.Select(x => x.Id)).ToList();

                    List<Contract.LightingEffectsLib.LightingEffects> newPacs = new List<Contract.LightingEffectsLib.LightingEffects>();
                    foreach (Guid guid in ownGuids)
                    {
                        if (effectList.Where(x => x.Guid == guid) != null)
                        {
                            newPacs.Add(effectList.Where(x => x.Guid == guid).FirstOrDefault());
                        }
                    }
                    foreach (Contract.LightingEffectsLib.LightingEffects pac in newPacs)
                    {
                        LightingStudioProfile profile = new LightingStudioProfile();
                        profile.ProfileName = pac.Name;
                        profile.Id = pac.Guid;
                        // Profiles built from stored pacs match the store, so they start as
                        // committed.
                        profile.IsCommitted = true;

                        foreach (Contract.LightingEffectsLib.EffectLayer effect_item in pac.EffectLayers)
                        {
                            LightingEffectsModel.LightingEffects effect = new LightingEffectsModel.LightingEffects();
                            // The layer's effect string decides the type. "spectrum" goes through
                            // the display name "Spectrum Cycling" to EffectType.Spectrum, and
                            // "wave" becomes "Wave" and then EffectType.Wave. An unrecognised
                            // string makes Enum.Parse throw, which aborts the whole reload.
                            effect.EffectName = effect_item.Effect == "spectrum" ? "Spectrum Cycling" : UtilityFunctions.UppercaseFirst(effect_item.Effect);

                            effect.EffectType = (EffectType)(effect.EffectName == "Spectrum Cycling" ? EffectType.Spectrum : Enum.Parse(typeof(EffectType),  UtilityFunctions.UppercaseFirst(effect.EffectName), true));

                            // A null or empty layer name is replaced by the localized name of the
                            // type, and so is the name "0" in a pac whose Version is below 2. For
                            // example, Version 1 with name "0" on a Static layer shows the
                            // localized Static name, while Version 2 with name "0" keeps "0".
                            if ((pac.Version < 2 && effect_item.Name == "0") || (effect_item.Name == string.Empty) || (effect_item.Name == null))
                                effect.EffectName = UtilityFunctions.GetLocalizedValue(effect.EffectType);
                            else
                                effect.EffectName = effect_item.Name;

                            if (effect.Properties != null)
                            {
                                // A stored name that is one of the properties class's default
                                // names is also swapped for the localized type name, even though
                                // it was kept by the step above.
                                if (effect.Properties.GetDefaultNames().Contains(effect_item.Name))
                                    effect.EffectName = UtilityFunctions.GetLocalizedValue(effect.EffectType);
                            }

                            // Here UniqueEffectString is the localized name. GetModelFromLightPac
                            // and GetProfileCopy store EffectType.ToString() instead.
                            effect.UniqueEffectString = UtilityFunctions.GetLocalizedValue(effect.EffectType);

                            effect.IsMainGroup = false;
                            effect.RegionsList = effect_item.Regions;
                            effect.IsVisible = effect_item.Visible;
                            // An effect can be deleted only when its layer covers at least one
                            // region.
                            effect.IsDeleteEffectEnabled = effect.RegionsList.Count > 0 ? true : false;

                            if (!string.IsNullOrEmpty(effect_item.GroupId))
                            {
                                // Layers that carry a GroupId are gathered under a header entry:
                                // one item per group id, marked IsMainGroup and holding the id in
                                // GroupName.
                                if (!profile.LightingEffectsList.Any(p => p.GroupName.Equals(effect_item.GroupId) && p.IsMainGroup))
                                {
                                    LightingEffectsModel.LightingEffects item = new LightingEffectsModel.LightingEffects();
                                    item.GroupName = effect_item.GroupId;
                                    item.IsMainGroup = true;
                                    profile.LightingEffectsList.Add(item);
                                    item.IsVisible = true;
                                }
                                else
                                {
                                    // A layer whose group header already exists goes into that
                                    // header's Groupeffects and is marked IsPartofGroup. The
                                    // header is then visible if any of its children is visible.
                                    var groupItem = profile.LightingEffectsList.Where(p => p.GroupName.Equals(effect_item.GroupId) && p.IsMainGroup).FirstOrDefault();
                                    effect.IsPartofGroup = true;
                                    effect.GroupName = groupItem.GroupName;
                                    groupItem.Groupeffects.Add(effect);
                                    groupItem.IsVisible = groupItem.Groupeffects.Any(x => x.IsVisible);
                                }

                            }
                            else
                            {
                                profile.LightingEffectsList.Add(effect);
                            }
                        }

                        // Fills the profile's DevicePositions from the pac's layout dictionary.
                        AddDevicesInLocalLightPac(ref profile, pac);
                        StudioModel.LightingProfiles.Add(profile);

                        // SavedLightingProfiles receives a reduced copy holding only the name, Id,
                        // and top-level names, types and regions. Other methods match against
                        // these snapshots by name.
                        StudioModel.SavedLightingProfiles.Add(GetProfileCopy(profile));
                    }

                    RzLogger.WriteLogs("Chroma Studio: Synapse Model loading" + Environment.NewLine + UtilityFunctions.GetSerializedString(StudioModel.LightingProfiles));
                }


            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("======================ReloadLightPacsIntoModel()===================");
                RzLogger.WriteLine("Function = ReloadLightPacsIntoModel" + Environment.NewLine + ex.ToString());
                RzLogger.WriteLine("=========================================");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Synchronous full reload. LightingProfiles is cleared and rebuilt from every stored pac,
        /// the active pac's Guid is saved to the application setting, and the selection is restored
        /// from that setting. Returns false if any exception is caught, which leaves the profiles
        /// converted so far in the list.
        /// </summary>
        private bool LoadLightPacIntoModel()
        {
            try
            {
                List<Contract.LightingEffectsLib.LightingEffects> packs = _lightingClient.LoadLightPacsSync();
                StudioModel.LightingProfiles.Clear();
                // The active pac is read once before the loop and compared with every profile's Id
                // to find which profile should be selected.
                var active_pac = _lightingClient.GetActiveLightPacSync();
                foreach (Contract.LightingEffectsLib.LightingEffects pac in packs)
                {
                    LightingStudioProfile profile = new LightingStudioProfile();
                    profile.ProfileName = pac.Name;
                    profile.Id = pac.Guid;
                    profile.IsCommitted = true;

                    // A pac without layers is logged and skipped completely. It appears neither in
                    // LightingProfiles nor in SavedLightingProfiles.
                    if(!pac.EffectLayers.Any())
                    {
                        RzLogger.WriteLine(string.Format("Error: {0} does not have any effect layers", pac.Name));
                        continue;
                    }
                    foreach (Contract.LightingEffectsLib.EffectLayer effect_item in pac.EffectLayers)
                    {
                        LightingEffectsModel.LightingEffects effect = new LightingEffectsModel.LightingEffects();

                        effect.EffectName = effect_item.Effect == "spectrum" ? "Spectrum Cycling" : UtilityFunctions.UppercaseFirst(effect_item.Effect);

                        effect.EffectType = (EffectType)(effect.EffectName == "Spectrum Cycling" ? EffectType.Spectrum : Enum.Parse(typeof(EffectType), UtilityFunctions.UppercaseFirst(effect.EffectName), true));

                        if ((pac.Version < 2 && effect_item.Name == "0") || (effect_item.Name == string.Empty) || (effect_item.Name == null))
                            effect.EffectName = UtilityFunctions.GetLocalizedValue(effect.EffectType);
                        else
                            effect.EffectName = effect_item.Name;

                        if (effect.Properties != null)
                        {
                            if (effect.Properties.GetDefaultNames().Contains(effect_item.Name))
                                effect.EffectName = UtilityFunctions.GetLocalizedValue(effect.EffectType);
                        }

                        effect.UniqueEffectString = UtilityFunctions.GetLocalizedValue(effect.EffectType);

                        effect.IsMainGroup = false;
                        effect.RegionsList = effect_item.Regions;
                        effect.IsVisible = effect_item.Visible;
                        effect.IsDeleteEffectEnabled = effect.RegionsList.Count > 0 ? true : false;

                        if (!string.IsNullOrEmpty(effect_item.GroupId))
                        {
                            if (!profile.LightingEffectsList.Any(p => p.GroupName.Equals(effect_item.GroupId) && p.IsMainGroup))
                            {
                                LightingEffectsModel.LightingEffects item = new LightingEffectsModel.LightingEffects();
                                item.GroupName = effect_item.GroupId;
                                item.IsMainGroup = true;
                                profile.LightingEffectsList.Add(item);
                                item.IsVisible = true;
                            }
                            else
                            {
                                var groupItem = profile.LightingEffectsList.Where(p => p.GroupName.Equals(effect_item.GroupId) && p.IsMainGroup).FirstOrDefault();
                                effect.IsPartofGroup = true;
                                effect.GroupName = groupItem.GroupName;
                                groupItem.Groupeffects.Add(effect);
                                groupItem.IsVisible = groupItem.Groupeffects.Any(x => x.IsVisible);
                            }

                        }
                        else
                        {
                            profile.LightingEffectsList.Add(effect);
                        }
                    }

                    AddDevicesInLocalLightPac(ref profile, pac);
                    StudioModel.LightingProfiles.Add(profile);
                    // Only the pac the store reports as active updates SelectedLightingPac. If no
                    // pac is active, the earlier setting value stays.
                    if (active_pac != null)
                    {
                        if (profile.Id.Equals(active_pac.Guid))
                        {
                            ApplicationSetting._instance.SelectedLightingPac = profile.Id;
                        }
                    }

                    StudioModel.SavedLightingProfiles.Add(GetProfileCopy(profile));

                  
                }

                // When AddNewLightpac is set, IsFirstLoad adds and selects a fresh pac right after
                // this call, so the stored selection is not restored here. Otherwise the profile
                // whose Id matches the setting is selected, or null if none matches.
                if (!ApplicationSetting.GetApplicationSettingInstance().AddNewLightpac)
                {
                   StudioModel.SelectedLightingProfile = StudioModel.LightingProfiles.FirstOrDefault(x => x.Id.Equals(ApplicationSetting._instance.SelectedLightingPac));
                   
                }
                RzLogger.WriteLogs("Chroma Studio: Synapse Model loading" + Environment.NewLine + UtilityFunctions.GetSerializedString(StudioModel.LightingProfiles));
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("======================LoadLightPacIntoModel()===================");
                RzLogger.WriteLine("Function = LoadLightPacIntoModel" + Environment.NewLine + ex.ToString());
                RzLogger.WriteLine("=========================================");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts a single pac into a profile without adding it to the model, using the same
        /// layer, naming and grouping rules as the loaders. Returns null when an exception is
        /// caught.
        /// </summary>
        public LightingStudioProfile GetModelFromLightPac(Contract.LightingEffectsLib.LightingEffects item)
        {
            try
            {
                LightingStudioProfile profile = new LightingStudioProfile();
                profile.ProfileName = item.Name;
                profile.Id = item.Guid;
                profile.IsCommitted = true;

                foreach (Contract.LightingEffectsLib.EffectLayer effect_item in item.EffectLayers)
                {
                    LightingEffectsModel.LightingEffects effect = new LightingEffectsModel.LightingEffects();
                    effect.EffectName = effect_item.Effect == "spectrum" ? "Spectrum Cycling" : UtilityFunctions.UppercaseFirst(effect_item.Effect);

                    effect.EffectType = (EffectType)(effect.EffectName == "Spectrum Cycling" ? EffectType.Spectrum : Enum.Parse(typeof(EffectType), UtilityFunctions.UppercaseFirst(effect.EffectName), true));


                    if ((item.Version < 2 && effect_item.Name == "0") || (effect_item.Name == string.Empty) || (effect_item.Name == null))
                        effect.EffectName = UtilityFunctions.GetLocalizedValue(effect.EffectType);
                    else
                        effect.EffectName = effect_item.Name;

                    if (effect.Properties != null)
                    {
                        if (effect.Properties.GetDefaultNames().Contains(effect_item.Name))
                            effect.EffectName = UtilityFunctions.GetLocalizedValue(effect.EffectType);
                    }

                    // UniqueEffectString is the enum name here, for example "Spectrum", not the
                    // localized name the loaders use.
                    effect.UniqueEffectString = effect.EffectType.ToString();
                    effect.IsMainGroup = false;
                    effect.RegionsList = effect_item.Regions;
                    effect.IsVisible = effect_item.Visible;
                    effect.IsDeleteEffectEnabled = effect.RegionsList.Count > 0 ? true : false;

                    if (!string.IsNullOrEmpty(effect_item.GroupId))
                    {
                        if (!profile.LightingEffectsList.Any(p => p.GroupName.Equals(effect_item.GroupId) && p.IsMainGroup))
                        {
                            LightingEffectsModel.LightingEffects effectitem = new LightingEffectsModel.LightingEffects();
                            effectitem.GroupName = effect_item.GroupId;
                            effectitem.IsMainGroup = true;
                            profile.LightingEffectsList.Add(effectitem);
                            effectitem.IsVisible = true;
                        }
                        else
                        {
                            var groupItem = profile.LightingEffectsList.Where(p => p.GroupName.Equals(effect_item.GroupId) && p.IsMainGroup).FirstOrDefault();
                            effect.IsPartofGroup = true;
                            effect.GroupName = groupItem.GroupName;
                            groupItem.Groupeffects.Add(effect);
                            groupItem.IsVisible = groupItem.Groupeffects.Any(x => x.IsVisible);
                        }

                    }
                    else
                    {
                        profile.LightingEffectsList.Add(effect);
                    }
                }
                AddDevicesInLocalLightPac(ref profile, item);
                RzLogger.WriteLogs("Chroma Studio: Synapse Model loading" + Environment.NewLine + UtilityFunctions.GetSerializedString(StudioModel.LightingProfiles));
                return profile;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("======================LoadLightPacIntoModel(item)===================");
                RzLogger.WriteLine("Function = LoadLightPacIntoModel" + Environment.NewLine + ex.ToString());
                RzLogger.WriteLine("=========================================");
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the profile's DevicePositions from the pac's layout dictionary. Each key
        /// becomes a new DeviceInfo with the six position fields copied from its value. If an
        /// exception occurs part way, the devices added before it remain in the list.
        /// </summary>
        private void AddDevicesInLocalLightPac(ref LightingStudioProfile localProfile, Contract.LightingEffectsLib.LightingEffects backendProfile)
        {
            try
            {
                localProfile.DevicePositions.Clear();
                foreach (KeyValuePair<Contract.Common.Device, Contract.LightingEffectsLib.DevPos> o in backendProfile.DeviceLayout.DevPositions)
                {
                    DeviceInfo device = UtilityFunctions.ConvertToDeviceInfo(o.Key);
                    device.DevicePosition.X = o.Value.X;
                    device.DevicePosition.Y = o.Value.Y;
                    device.DevicePosition.Z = o.Value.Z;
                    device.DevicePosition.Angle = o.Value.Angle;
                    device.DevicePosition.AlignmentOffsetX = o.Value.AlignmentOffsetX;
                    device.DevicePosition.AlignmentOffsetY = o.Value.AlignmentOffsetY;
                    localProfile.DevicePositions.Add(device);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("======================AddDevicesInLocalLightPac()===================");
                RzLogger.WriteLine("Function = AddDevicesInLocalLightPac" + Environment.NewLine + ex.ToString());
                RzLogger.WriteLine("=========================================");
            }
        }

        /// <summary>
        /// Converts a duration to the lowercase string the store uses. Short, Medium and Long map
        /// to "short", "medium" and "long", and any other value falls back to "short".
        /// </summary>
        private string AssignEffectDurationtoBackend(EffectDuration duration)
        {
            switch (duration)
            {
                case EffectDuration.Short:
                    return "short";

                case EffectDuration.Medium:
                    return "medium";

                case EffectDuration.Long:
                    return "long";
                default:
                    return "short";
            }
        }

        /// <summary>
        /// OnKeyPress maps to "onkeypress". Auto and any unlisted value map to "auto".
        /// </summary>
        private string AssignPlaybackStartValuetoBackend(EffectPlaybackStart value)
        {
            switch (value)
            {
                case EffectPlaybackStart.Auto:
                    return "auto";

                case EffectPlaybackStart.OnKeyPress:
                    return "onkeypress";

                default:
                    return "auto";
            }
        }
        /// <summary>
        /// Returns "Never" with a capital N, or "after 1 cycle" for OneCycle. Any other value falls
        /// back to "Never".
        /// </summary>
        private string AssignPlaybackEndValuetoBackend(EffectPlaybackEnd value)
        {
            switch (value)
            {
                case EffectPlaybackEnd.Never:
                    return "Never";

                case EffectPlaybackEnd.OneCycle:
                    return "after 1 cycle";

                default:
                    return "Never";
            }
        }




       /// <summary>
       /// Function to save current model as new Lightpac. Can be called explicitly and thats why is public. 
       /// Used while duplicating the item, because no name change happens in the current selected item to get stored.
       /// </summary>
       /// <param name="lightPacName"></param>
       /// <returns></returns>
        public async Task SaveLightingModel(string lightPacName)
        {
            // The studio-enabled setting is switched on before writing if it is off. What happens
            // next depends on isCallFromDuplicate. Without it, the pac is found by the selected
            // profile's Id; if there is none and devices are connected, a one-layer spectrum pac
            // is written and the method returns early. With it, the pac is found by name or
            // created. Every path that continues rebuilds the pac's layers from the selected
            // profile.
            try
            {
                Contract.LightingEffectsLib.LightingEffects pac;
                ProfileControllerClient _profileClient = new ProfileControllerClient();
                var packs = await _lightingClient.LoadLightPacs();
                // The store reports whether the studio is enabled. Saving forces it on so the pac
                // just written can take effect.
                bool ss = await _lightingClient.GetChromaStudioSetting();
                if (!ss)
                {
                    await _lightingClient.SetEnableChromaStudio(true);
                }
                if (!isCallFromDuplicate)
                {
                    // An existing pac keeps its Guid and takes the current profile name. Its
                    // layers are rebuilt from the model further down.
                    if (packs.Where(p => p.Guid == StudioModel.SelectedLightingProfile.Id).Count() > 0)
                    {
                        pac = packs.Where(p => p.Guid == StudioModel.SelectedLightingProfile.Id).First();
                        pac.Name = StudioModel.SelectedLightingProfile.ProfileName;
                    }
                    else
                    {
                        pac = new Contract.LightingEffectsLib.LightingEffects(); ;

                        pac.Mode = "advanced";
                        pac.Name = lightPacName;

                        List<DeviceInfo> chromaEffects = new List<DeviceInfo>();

                        pac.EffectLayers.Clear();
                        pac.Devices.Clear();
                        pac.Profiles.Clear();
                        // This branch runs only for a pac unknown to the store while devices are
                        // connected. It writes a default pac with a single spectrum layer over all
                        // devices instead of the profile's own effects. With no devices connected,
                        // the new pac falls through to the general rebuild below.
                        if (ChromaConnectedDevices.Count > 0)
                        {

                            Contract.LightingEffectsLib.LightingEffects effect = new Contract.LightingEffectsLib.LightingEffects(); ;

                            // The effect is fixed to spectrum, so tt becomes a Spectrum entry
                            // whose properties object is given to every LED below.
                            effect.Effect = "spectrum";

                            Contract.LightingEffectsLib.EffectLayer effectLayer = new Contract.LightingEffectsLib.EffectLayer();
                            LightingEffectsModel.LightingEffects tt = new LightingEffectsModel.LightingEffects();

                            if (effect != null && effect.Effect != "none")
                            {

                                tt.EffectType = (EffectType)(effect.Effect == "spectrum" ? EffectType.Spectrum : Enum.Parse(typeof(EffectType), UtilityFunctions.UppercaseFirst(effect.Effect), true));
                                tt.UniqueEffectString = tt.EffectType.ToString();

                                tt.EffectName = UtilityFunctions.GetLocalizedValue(tt.EffectType);

                                tt.IsMainGroup = false;

                                effectLayer.Effect = effect.Effect;
                            }

                            List<DeviceInfo> objDevices = new List<DeviceInfo>();

                            List<DeviceLED> listLED = new List<DeviceLED>();
                            var pres = new PresetGroup();

                            foreach (DeviceInfo deviceItem in ChromaConnectedDevices)
                            {
                                // A fresh DeviceInfo carrying the identity fields receives the LED
                                // list. Unlike CreateFirstLoadLightPac, the entries in
                                // ChromaConnectedDevices are therefore not changed.
                                var device = new DeviceInfo();
                                device.Product_ID = deviceItem.Product_ID;
                                device.Edition_ID = deviceItem.Edition_ID;
                                device.Handle = deviceItem.Handle;
                                device.Vendor_ID = deviceItem.Vendor_ID;
                                device.Firmware_Version = deviceItem.Firmware_Version;
                                device.SKU_ID = deviceItem.SKU_ID;
                                device.Type = deviceItem.Type;
                                device.RegionId = deviceItem.RegionId;
                                device.Serial_Number = deviceItem.Serial_Number;
                                listLED = PluginFactory.getPlugin(deviceItem, DeviceHelper.GetDeviceInstance(deviceItem).IsRegionBased).GetAllLEDs(deviceItem);

                                foreach (DeviceLED led in listLED)
                                {
                                    led.AssignedEffect = tt.Properties;
                                }
                                device.LEDs = listLED;


                                objDevices.Add(device);
                            }

                            // A single spectrum layer covers the regions of all connected devices.
                            List<Contract.LightingEffectsLib.EffectRegion> objRegions = new SpectrumEffectProperties().GetRegions(objDevices);

                            effectLayer.Regions = objRegions;

                            pac.EffectLayers.Add(effectLayer);
                            foreach (var deviceItem in ChromaConnectedDevices)
                            {

                                Contract.Common.Device device = UtilityFunctions.ConvertDevice(deviceItem);

                                // Each device's active profile is added once. Devices without an
                                // active profile add nothing.
                                Contract.Common.Profile abc1 = _profileClient.GetActiveProfileByDeviceHandle(deviceItem.Handle);


                                if (abc1 != null)
                                {
                                    if (!pac.Profiles.Contains(abc1))
                                    {
                                        pac.Profiles.Add(abc1);
                                    }
                                }

                                if (pac.Devices.Contains(device))
                                {
                                    pac.Devices.Remove(device);
                                }
                                pac.Devices.Add(device);

                                // Removing the key before AddLayout leaves exactly one layout
                                // entry per device, holding the DeviceInfo's current position.
                                pac.DeviceLayout.DevPositions.Remove(device);

                                pac.DeviceLayout.AddLayout(device, deviceItem.DevicePosition.X, deviceItem.DevicePosition.Y, deviceItem.DevicePosition.Z,
                                    deviceItem.DevicePosition.Angle, deviceItem.DevicePosition.AlignmentOffsetX, deviceItem.DevicePosition.AlignmentOffsetY);
                            }
                            RzLogger.WriteLogs("Chroma Studio: SaveLightingModel" + Environment.NewLine + UtilityFunctions.GetSerializedString(pac));
                            _lightingClient.Set(pac);
                            // After this early return the model is reloaded from the store. The
                            // selected profile's Id and its snapshot are not updated on this path.
                            LoadLightPacIntoModel();
                            return;
                        }
                    }
                }

                else if (packs.Any(p => p.Name == lightPacName))
                {
                    pac = packs.Where(p => p.Name == lightPacName).First();
                }
                else
                {


                    pac = new Contract.LightingEffectsLib.LightingEffects();

                    pac.Mode = "advanced";
                    pac.Name = lightPacName;
                }


                // Layers, devices and profiles are cleared and rebuilt entirely from the selected
                // profile. Clearing the layout as well means devices that are not currently
                // connected lose their layout entries.
                pac.EffectLayers.Clear();
                pac.Devices.Clear();
                pac.Profiles.Clear();

                AddEffectstoPac(pac);
                pac.DeviceLayout.DevPositions.Clear();

                foreach (DeviceInfo deviceItem in ChromaConnectedDevices)
                {

                    Contract.Common.Device device = UtilityFunctions.ConvertDevice(deviceItem);

                    Contract.Common.Profile abc1 = _profileClient.GetActiveProfileByDeviceHandle(deviceItem.Handle);


                    if (abc1 != null)
                    {
                        if (!pac.Profiles.Contains(abc1))
                        {
                            pac.Profiles.Add(abc1);
                        }
                    }

                    if (pac.Devices.Contains(device))
                    {
                        pac.Devices.Remove(device);
                    }
                    pac.Devices.Add(device);
                    pac.DeviceLayout.DevPositions.Remove(device);
                    pac.DeviceLayout.AddLayout(device, deviceItem.DevicePosition.X, deviceItem.DevicePosition.Y, deviceItem.DevicePosition.Z,
                        deviceItem.DevicePosition.Angle, deviceItem.DevicePosition.AlignmentOffsetX, deviceItem.DevicePosition.AlignmentOffsetY);
                }
                RzLogger.WriteLogs("Chroma Studio: SaveLightingModel" + Environment.NewLine + UtilityFunctions.GetSerializedString(pac));
                _lightingClient.Set(pac);

                var packagin = await _lightingClient.LoadLightPacs();
                // The write is followed by a name lookup, which is how the Guid given to a new pac
                // is learned. If no pac has this name, pac is null, the next line throws, and the
                // catch logs it.
                pac = packagin.FirstOrDefault(p => p.Name == pac.Name);
                StudioModel.SelectedLightingProfile.Id = pac.Guid;
                ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac = pac.Guid;
                StudioModel.SelectedLightingProfile.IsCommitted = true;

            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("======================SaveLightingModel(string lightPacName)===================");
                RzLogger.WriteLine("Function = SaveLightingModel" + Environment.NewLine + ex.ToString());
                RzLogger.WriteLine("=========================================");
            }

        }


        public async Task  SaveLightingModel(bool isPreview = false)
        {
            try
            {
                Contract.LightingEffectsLib.LightingEffects pac;
                // The profile is marked committed before the write starts. The catch at the end
                // sets it back to false if anything throws.
                if (!isPreview && StudioModel != null && StudioModel.SelectedLightingProfile != null)
                StudioModel.SelectedLightingProfile.IsCommitted = true;
                // Nothing is saved without a selected profile or while a duplicate is being saved.
                // DuplicateLightPac saves through the string overload instead.
                if (StudioModel == null || StudioModel.SelectedLightingProfile == null || isCallFromDuplicate)
                {
                    return;
                }
                ProfileControllerClient _profileClient = new ProfileControllerClient();
                // Previews skip the studio-enabled check, so only a real save can switch that
                // setting on.
                if (!isPreview)
                {
                    bool ss = await _lightingClient.GetChromaStudioSetting();
                    if (!ss)
                    {
                        await _lightingClient.SetEnableChromaStudio(true);
                    }
                }
                var packs = await _lightingClient.LoadLightPacs();

                if (!isCallFromDuplicate)
                {
                    // An existing pac is found by the selected profile's Id and renamed to the
                    // profile's current name before its layers are rebuilt.
                    if (packs.Where(p => p.Guid == StudioModel.SelectedLightingProfile.Id).Count() > 0)
                    {
                        pac = packs.Where(p => p.Guid == StudioModel.SelectedLightingProfile.Id).First();
                        pac.Name = StudioModel.SelectedLightingProfile.ProfileName;
                    }
                    else
                    {
                        pac = new Contract.LightingEffectsLib.LightingEffects();
                        pac.Mode = isPreview ? "preview" : "advanced";
                        pac.Mode = "advanced";
                        // A pac unknown to the store gets a generated name here, not the selected
                        // profile's name.
                        pac.Name = GetNewName();

                        List<DeviceInfo> chromaEffects = new List<DeviceInfo>();

                        pac.EffectLayers.Clear();
                        pac.Devices.Clear();
                        pac.Profiles.Clear();
                        // For a real save with devices connected, an unknown pac is written as a
                        // single spectrum layer over all devices and the model is reloaded.
                        // Previews, and saves with no devices, fall through to rebuild the pac
                        // from the profile's own effects.
                        if (!isPreview && ChromaConnectedDevices.Count > 0)
                        {

                            Contract.LightingEffectsLib.LightingEffects effect = new Contract.LightingEffectsLib.LightingEffects(); ;

                            effect.Effect = "spectrum";

                            Contract.LightingEffectsLib.EffectLayer effectLayer = new Contract.LightingEffectsLib.EffectLayer();
                            LightingEffectsModel.LightingEffects tt = new LightingEffectsModel.LightingEffects();

                            if (effect != null && effect.Effect != "none")
                            {

                                tt.EffectType = (EffectType)(effect.Effect == "spectrum" ? EffectType.Spectrum : Enum.Parse(typeof(EffectType), UtilityFunctions.UppercaseFirst(effect.Effect), true));
                                tt.UniqueEffectString = tt.EffectType.ToString();

                                tt.EffectName = UtilityFunctions.GetLocalizedValue(tt.EffectType);

                                tt.IsMainGroup = false;

                                effectLayer.Effect = effect.Effect;
                            }

                            List<DeviceInfo> objDevices = new List<DeviceInfo>();

                            List<DeviceLED> listLED = new List<DeviceLED>();
                            var pres = new PresetGroup();

                            foreach (DeviceInfo deviceItem in ChromaConnectedDevices)
                            {
                                var device = new DeviceInfo();
                                device.Product_ID = deviceItem.Product_ID;
                                device.Edition_ID = deviceItem.Edition_ID;
                                device.Handle = deviceItem.Handle;
                                device.Vendor_ID = deviceItem.Vendor_ID;
                                device.Firmware_Version = deviceItem.Firmware_Version;
                                device.SKU_ID = deviceItem.SKU_ID;
                                device.Type = deviceItem.Type;
                                device.RegionId = deviceItem.RegionId;
                                device.Serial_Number = deviceItem.Serial_Number;
                                listLED = PluginFactory.getPlugin(deviceItem, DeviceHelper.GetDeviceInstance(deviceItem).IsRegionBased).GetAllLEDs(deviceItem);

                                foreach (DeviceLED led in listLED)
                                {
                                    led.AssignedEffect = tt.Properties;
                                }
                                device.LEDs = listLED;


                                objDevices.Add(device);
                            }

                            List<Contract.LightingEffectsLib.EffectRegion> objRegions = new SpectrumEffectProperties().GetRegions(objDevices);

                            effectLayer.Regions = objRegions;

                            pac.EffectLayers.Add(effectLayer);
                            foreach (var deviceItem in ChromaConnectedDevices)
                            {
                                Contract.Common.Device device = UtilityFunctions.ConvertDevice(deviceItem);

                                if (pac.Devices.Contains(device))
                                {
                                    pac.Devices.Remove(device);
                                }
                                pac.Devices.Add(device);

                                pac.DeviceLayout.DevPositions.Remove(device);

                                pac.DeviceLayout.AddLayout(device, deviceItem.DevicePosition.X, deviceItem.DevicePosition.Y, deviceItem.DevicePosition.Z,
                                    deviceItem.DevicePosition.Angle, deviceItem.DevicePosition.AlignmentOffsetX, deviceItem.DevicePosition.AlignmentOffsetY);
                            }
                            _lightingClient.Set(pac);
                            LoadLightPacIntoModel();
                            return;


                        }
                    }
                }

                else if (packs.Where(p => p.Guid == StudioModel.SelectedLightingProfile.Id).Count() > 0)
                {
                    pac = packs.Where(p => p.Guid == StudioModel.SelectedLightingProfile.Id).First();
                    pac.Name = StudioModel.SelectedLightingProfile.ProfileName;
                }
                else
                {


                    pac = new Contract.LightingEffectsLib.LightingEffects();

                    pac.Mode = "advanced";
                    pac.Name = StudioModel.SelectedLightingProfile.ProfileName;
                }


                pac.EffectLayers.Clear();
                pac.Devices.Clear();
                pac.Profiles.Clear();

                // Layers are produced from the selected profile's effects, group headers and
                // grouped children included, in the order GetAllEffect lists them.
                AddEffectstoPac(pac);

                pac.DeviceLayout.DevPositions.Clear();

                foreach (DeviceInfo deviceItem in ChromaConnectedDevices)
                {

                    Contract.Common.Device device = UtilityFunctions.ConvertDevice(deviceItem);

                    if (pac.Devices.Contains(device))
                    {
                        pac.Devices.Remove(device);
                    }
                    pac.Devices.Add(device);
                    pac.DeviceLayout.DevPositions.Remove(device);
                    pac.DeviceLayout.AddLayout(device, deviceItem.DevicePosition.X, deviceItem.DevicePosition.Y, deviceItem.DevicePosition.Z,
                        deviceItem.DevicePosition.Angle, deviceItem.DevicePosition.AlignmentOffsetX, deviceItem.DevicePosition.AlignmentOffsetY);
                }

                // The mode is set last, so it overrides whatever mode an existing pac had. A
                // preview is written as "preview" and a real save as "advanced".
                pac.Mode = isPreview ? "preview" : "advanced";
                await _lightingClient.SetAsync(pac);
                // Only a real save reads the store back. It picks up the Guid by name, stores it
                // in the selection setting, and replaces the snapshot with the same profile name,
                // or appends one if none exists.
                if (!isPreview)
                {
                    var packagin = await _lightingClient.LoadLightPacs();
                    pac = packagin.FirstOrDefault(p => p.Name == pac.Name);
                    StudioModel.SelectedLightingProfile.Id = pac.Guid;
                    ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac = pac.Guid;
                    var profile = GetProfileCopy(StudioModel.SelectedLightingProfile);
                    // When no snapshot has this name, FirstOrDefault yields null, IndexOf returns
                    // -1, and the snapshot is appended instead.
                    var index = StudioModel.SavedLightingProfiles.IndexOf(StudioModel.SavedLightingProfiles.Where(p => p.ProfileName == StudioModel.SelectedLightingProfile.ProfileName).FirstOrDefault());
                    if (index != -1)
                    {
                        StudioModel.SavedLightingProfiles[index] = profile;
                    }
                    else
                    {
                        StudioModel.SavedLightingProfiles.Add(profile);
                    }
                }



            }
            catch (Exception ex)
            {
                StudioModel.SelectedLightingProfile.IsCommitted = false;

                RzLogger.WriteLine("======================SaveLightingModel()===================");
                RzLogger.WriteLine("Function = SaveLightingModel" + Environment.NewLine + ex.ToString());
                RzLogger.WriteLine("=========================================");
            }

        }



        /// <summary>
        /// Converts the constructor's device into a contract device. If the conversion throws, it
        /// returns a new empty Device after logging.
        /// </summary>
        private Contract.Common.Device GetClientDeviceContract()
        {
            try
            {
                Contract.Common.Device device = new Contract.Common.Device();
                return UtilityFunctions.ConvertDevice(opened_from);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("======================GetClientDeviceContract()===================");
                RzLogger.WriteLine("Function = GetClientDeviceContract" + Environment.NewLine + ex.ToString());
                RzLogger.WriteLine("=========================================");
                return new Contract.Common.Device();
            }
        }


        /// <summary>
        /// Turns the selected profile into pac layers, one for each entry GetAllEffect returns,
        /// group headers included. A layer's effect string is the lowercase enum name, so
        /// EffectType.Spectrum gives "spectrum". Its name is the display name and its GroupId is
        /// the entry's GroupName. If an exception stops the loop, the layers added so far stay in
        /// the pac and the caller still writes it.
        /// </summary>
        private void AddEffectstoPac(Contract.LightingEffectsLib.LightingEffects pac)
        {
            try
            {
                List<LightingEffectsModel.LightingEffects> allLightingEffects = new List<LightingEffectsModel.LightingEffects>();
                GetAllEffect(allLightingEffects);
                foreach (LightingEffectsModel.LightingEffects effect_item in allLightingEffects)
                {
                    Contract.LightingEffectsLib.EffectLayer layer = new Contract.LightingEffectsLib.EffectLayer();
                    layer.Effect = effect_item.EffectType.ToString().ToLower();
                    layer.Name = effect_item.EffectName;

                    // When the effect has devices assigned, regions are recomputed from them. If
                    // that yields no regions, or there are no devices, the regions kept from
                    // loading are used unchanged.
                    if (effect_item.objDevices.Count > 0)
                    {
                        layer.Regions.Clear();
                        layer.Regions = effect_item.Properties.GetRegions(effect_item.objDevices);
                        if (layer.Regions.Count == 0)
                        {
                            layer.Regions = effect_item.RegionsList;
                        }
                    }
                    else
                    {
                        layer.Regions = effect_item.RegionsList;
                    }

                    // Every layer is written with Alpha 100. Visibility comes from the entry's
                    // IsVisible flag.
                    layer.Alpha = 100;
                    layer.Visible = effect_item.IsVisible;
                    layer.GroupId = effect_item.GroupName;
                    pac.EffectLayers.Add(layer);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("======================AddEffectstoPac(Contract.LightingEffectsLib.LightingEffects pac)===================");
                RzLogger.WriteLine("Function = AddEffectstoPac" + Environment.NewLine + ex.ToString());
                RzLogger.WriteLine("=========================================");
            }

        }


        /// <summary>
        /// Flattens the selected profile's effect list one level deep: each top-level entry,
        /// followed by its Groupeffects when it is a group header. For [A, G{B, C}, D] the result
        /// is A, G, B, C, D. The list is appended to, not cleared.
        /// </summary>
        private void GetAllEffect(List<LightingEffectsModel.LightingEffects> allLightingEffects)
        {
            try
            {
                foreach (LightingEffectsModel.LightingEffects item in StudioModel.SelectedLightingProfile.LightingEffectsList)
                {
                    allLightingEffects.Add(item);
                    if (item.IsMainGroup)
                    {
                        foreach (LightingEffectsModel.LightingEffects items in item.Groupeffects)
                        {
                            allLightingEffects.Add(items);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("======================GetAllEffect(List<LightingEffectsModel.LightingEffects> allLightingEffects)===================");
                RzLogger.WriteLine("Function = GetAllEffect" + Environment.NewLine + ex.ToString());
                RzLogger.WriteLine("=========================================");
            }
        }


        /// <summary>
        /// Builds a new pac named name in which every connected device shows spectrum, writes it,
        /// and adds a matching profile to the model directly instead of reloading from the store.
        /// Layers are grouped by properties class, as at first load, and positions come from the
        /// canvas controls where they exist. With no connected devices, nothing is written or
        /// added.
        /// </summary>
        private void AddLightPacPriv(string name)
        {
            try
            {
                Contract.LightingEffectsLib.LightingEffects effectpac = new Contract.LightingEffectsLib.LightingEffects();

                effectpac.Mode = "advanced";
                effectpac.Name = name;

                List<DeviceInfo> chromaEffects = new List<DeviceInfo>();

                effectpac.EffectLayers.Clear();
                effectpac.Devices.Clear();
                effectpac.Profiles.Clear();
                if (ChromaConnectedDevices.Count > 0)
                {
                    foreach (DeviceInfo deviceItem in ChromaConnectedDevices)
                    {
                       
                        
                        Contract.Common.Profile deviceActiveProfile = new ProfileControllerClient().GetActiveProfileByDeviceHandle(deviceItem.Handle);


                        Contract.LightingEffectsLib.LightingEffects effect = new Contract.LightingEffectsLib.LightingEffects(); ;

                        
                        effect.Devices.Clear();
                        effect.Devices.Add(UtilityFunctions.ConvertDevice(deviceItem));

                        effect.Device = UtilityFunctions.ConvertDevice(deviceItem);

                        effect.Profiles.Clear();
                        effect.Profiles.Add(deviceActiveProfile);

                        // The effect is fixed to "spectrum" before any lookup, so every device is
                        // given Spectrum properties regardless of what it currently shows.
                        effect.Effect = "spectrum";
                        LightingEffectsModel.LightingEffects tt = new LightingEffectsModel.LightingEffects();
                        Contract.LightingEffectsLib.EffectLayer effectLayer = new Contract.LightingEffectsLib.EffectLayer();
                        if (effect != null && effect.Effect != "none")
                        {
                            if (effect.Effect == null)
                            {
                                effect.Effect = "spectrum";
                            }
                            tt.EffectType = (EffectType)(effect.Effect == "spectrum" ? EffectType.Spectrum : Enum.Parse(typeof(EffectType), UtilityFunctions.UppercaseFirst(effect.Effect), true));
                            tt.UniqueEffectString = tt.EffectType.ToString();
                            tt.EffectName = UtilityFunctions.GetLocalizedValue(tt.EffectType);

                            tt.IsMainGroup = false;

                            switch (effect.Effect)
                            {
                                case "static":
                                    ((StaticEffectProperties)tt.Properties).SelectedColor = UtilityFunctions.RzColorToColor(effect.Colors[0]);
                                    break;
                                case "breathing":
                                    ((BreathingEffectProperties)tt.Properties).Color1 = UtilityFunctions.RzColorToColor(effect.Colors[0]);
                                    ((BreathingEffectProperties)tt.Properties).Color2 = UtilityFunctions.RzColorToColor(effect.Colors[1]);
                                    ((BreathingEffectProperties)tt.Properties).IsRandom = effect.RandomColor;
                                    break;
                                case "ripple":
                                    GradientStopCollection stopCol1 = new GradientStopCollection();
                                    stopCol1.Add(new GradientStop { Color = UtilityFunctions.RzColorToColor(effect.Colors[0]), Offset = 0 });
                                    ((RippleEffectProperties)tt.Properties).ColorGradient = new LinearGradientBrush(stopCol1);
                                    break;
                                case "reactive":
                                    ((ReactiveEffectProperties)tt.Properties).Color1 = UtilityFunctions.RzColorToColor(effect.Colors[0]);
                                    ((ReactiveEffectProperties)tt.Properties).EffectDurationValue = UtilityFunctions.AssignEffectDuration(effect.Duration);
                                    break;
                                case "starlight":
                                    GradientStopCollection stopCol = new GradientStopCollection();
                                    stopCol.Add(new GradientStop { Color = UtilityFunctions.RzColorToColor(effect.Colors[0]), Offset = 0 });
                                    stopCol.Add(new GradientStop { Color = UtilityFunctions.RzColorToColor(effect.Colors[1]), Offset = 0.5 });
                                    ((StarlightEffectProperties)tt.Properties).ColorGradient = new LinearGradientBrush(stopCol);
                                    ((StarlightEffectProperties)tt.Properties).EffectDurationValue = UtilityFunctions.AssignEffectDuration(effect.Duration);
                                    ((StarlightEffectProperties)tt.Properties).IsRandom = effect.RandomColor;
                                    break;
                            }
                            effectLayer.Effect = effect.Effect;

                            List<DeviceLED> ledList = new List<DeviceLED>();
                            var pres = new PresetGroup();

                            ledList = PluginFactory.getPlugin(deviceItem, DeviceHelper.GetDeviceInstance(deviceItem).IsRegionBased).GetAllLEDs(deviceItem);

                            foreach (DeviceLED led in ledList)
                            {
                                led.AssignedEffect = tt.Properties;
                            }
                            deviceItem.LEDs = ledList;
                            chromaEffects.Add(deviceItem);
                        }
                    }
                    Contract.LightingEffectsLib.EffectLayer static_layer = new Contract.LightingEffectsLib.EffectLayer();
                    //Static--------------------------------------
                    var staticDevices = chromaEffects.Where(p => p.LEDs[0].AssignedEffect.GetType() == typeof(StaticEffectProperties));
                    
                    if (staticDevices.Count() > 0)
                    {
                        var newstaticDevices = new List<DeviceInfo>();
                        newstaticDevices.AddRange(staticDevices);
                        static_layer.Effect = "static";
                        static_layer.Regions.AddRange(new StaticEffectProperties().GetRegions(newstaticDevices));
                        static_layer.Visible = true;
                        effectpac.EffectLayers.Add(static_layer);
                    }
                    //breathing ----------------------------------
                    var breathingDevices = chromaEffects.Where(p => p.LEDs[0].AssignedEffect.GetType() == typeof(BreathingEffectProperties));
                   
                    if (breathingDevices.Count() > 0)
                    {
                        static_layer = new Contract.LightingEffectsLib.EffectLayer();
                        var newbreathingDevices = new List<DeviceInfo>();
                        newbreathingDevices.AddRange(breathingDevices);
                        static_layer.Effect = "breathing";
                        static_layer.Regions.AddRange(new BreathingEffectProperties().GetRegions(newbreathingDevices));
                        static_layer.Visible = true;
                        effectpac.EffectLayers.Add(static_layer);
                    }
                    // Ripple----
                    var rippleDevices = chromaEffects.Where(p => p.LEDs[0].AssignedEffect.GetType() == typeof(RippleEffectProperties));
                   
                    if (rippleDevices.Count() > 0)
                    {
                        static_layer = new Contract.LightingEffectsLib.EffectLayer();
                        var newRippleDevices = new List<DeviceInfo>();
                        newRippleDevices.AddRange(rippleDevices);
                        static_layer.Effect = "ripple";
                        static_layer.Regions.AddRange(new RippleEffectProperties().GetRegions(newRippleDevices));
                        static_layer.Visible = true;
                        effectpac.EffectLayers.Add(static_layer);
                    }

                    // Reactive ---
                    var reactiveDevices = chromaEffects.Where(p => p.LEDs[0].AssignedEffect.GetType() == typeof(ReactiveEffectProperties));
                  
                    if (reactiveDevices.Count() > 0)
                    {
                        static_layer = new Contract.LightingEffectsLib.EffectLayer();
                        var newreactiveDevices = new List<DeviceInfo>();
                        newreactiveDevices.AddRange(reactiveDevices);
                        static_layer.Effect = "reactive";
                        static_layer.Regions.AddRange(new ReactiveEffectProperties().GetRegions(newreactiveDevices));
                        static_layer.Visible = true;
                        effectpac.EffectLayers.Add(static_layer);
                    }


                    // spectrum -----
                    var spectrumDevices = chromaEffects.Where(p => p.LEDs[0].AssignedEffect.GetType() == typeof(SpectrumEffectProperties));
                  
                    if (spectrumDevices.Count() > 0)
                    {
                        static_layer = new Contract.LightingEffectsLib.EffectLayer();
                        var newspectrum = new List<DeviceInfo>();
                        newspectrum.AddRange(spectrumDevices);
                        static_layer.Effect = "spectrum";
                        static_layer.Regions.AddRange(new SpectrumEffectProperties().GetRegions(newspectrum));
                        static_layer.Visible = true;
                        effectpac.EffectLayers.Add(static_layer);
                    }
                    //starlight---
                    var starlight = chromaEffects.Where(p => p.LEDs[0].AssignedEffect.GetType() == typeof(StarlightEffectProperties));
                    
                    if (starlight.Count() > 0)
                    {
                        static_layer = new Contract.LightingEffectsLib.EffectLayer();
                        var newspectrum = new List<DeviceInfo>();
                        newspectrum.AddRange(starlight);
                        static_layer.Effect = "starlight";
                        static_layer.Regions.AddRange(new StarlightEffectProperties().GetRegions(newspectrum));
                        static_layer.Visible = true;
                        effectpac.EffectLayers.Add(static_layer);
                    }

                    // Every connected device is entered once in Devices and in the layout. The
                    // on-screen position is used when the device has a canvas control, otherwise
                    // the stored position.
                    foreach (var deviceItem in ChromaConnectedDevices)
                    {
                        Contract.Common.Device device = UtilityFunctions.ConvertDevice(deviceItem);

                        if (effectpac.Devices.Contains(device))
                        {
                            effectpac.Devices.Remove(device);
                        }
                        effectpac.Devices.Add(device);

                        var uiElement = GetDeviceControl(device);
                        if (uiElement == null)
                        {
                            effectpac.DeviceLayout.DevPositions.Remove(device);
                            effectpac.DeviceLayout.AddLayout(device, deviceItem.DevicePosition.X, deviceItem.DevicePosition.Y, deviceItem.DevicePosition.Z,
                                deviceItem.DevicePosition.Angle, deviceItem.DevicePosition.AlignmentOffsetX, deviceItem.DevicePosition.AlignmentOffsetY);
                        }
                        else
                        {
                            
                            var control = (uiElement as ChromaStudio.ControlInterface.ControlInterface);
                            Contract.LightingEffectsLib.DevPos pos = control.GetPositioning();
                            deviceItem.DevicePosition = pos;
                            effectpac.DeviceLayout.DevPositions.Remove(device);
                            effectpac.DeviceLayout.AddLayout(device, pos.X, pos.Y, pos.Z, pos.Angle, pos.AlignmentOffsetX, pos.AlignmentOffsetY);
                        }
                    }
                    _lightingClient.Set(effectpac);
                    // The new pac's Guid is taken from whatever pac the client reports as active
                    // right after Set. If none is reported, pac is null and the catch logs the
                    // failure.
                    var pac = _lightingClient.GetActiveLightPacSync();
                    effectpac.Guid = pac.Guid;

                    LightingStudioProfile profile = new LightingStudioProfile();
                    profile.ProfileName = effectpac.Name;
                    profile.Id = effectpac.Guid;
                    profile.IsCommitted = true;


                    foreach (var item in effectpac.EffectLayers)
                    {
                        var effect_item = new LightingEffectsModel.LightingEffects();
                        // Layer strings become types through an uppercase first letter and a
                        // case-insensitive parse, so "spectrum" gives EffectType.Spectrum. Both
                        // display name and UniqueEffectString then take the localized value.
                        effect_item.EffectName = UtilityFunctions.UppercaseFirst(item.Effect);
                        effect_item.EffectType = (EffectType)Enum.Parse(typeof(EffectType), UtilityFunctions.UppercaseFirst(effect_item.EffectName), true);
                        effect_item.IsMainGroup = false;
                        effect_item.UniqueEffectString = effect_item.EffectName = UtilityFunctions.GetLocalizedValue(effect_item.EffectType);
                        effect_item.RegionsList = item.Regions;
                        effect_item.IsDeleteEffectEnabled = effect_item.RegionsList.Count > 0 ? true : false;
                        profile.LightingEffectsList.Add(effect_item);
                    }

                    foreach (KeyValuePair<Contract.Common.Device, Contract.LightingEffectsLib.DevPos> o in effectpac.DeviceLayout.DevPositions)
                    {
                        DeviceInfo device = UtilityFunctions.ConvertToDeviceInfo(o.Key);
                        device.DevicePosition.X = o.Value.X;
                        device.DevicePosition.Y = o.Value.Y;
                        device.DevicePosition.Z = o.Value.Z;
                        device.DevicePosition.Angle = o.Value.Angle;
                        device.DevicePosition.AlignmentOffsetX = o.Value.AlignmentOffsetX;
                        device.DevicePosition.AlignmentOffsetY = o.Value.AlignmentOffsetY;
                        profile.DevicePositions.Add(device);
                    }
                    profile.IsCommitted = true;
                    StudioModel.LightingProfiles.Add(profile);
                    // CommitCount counts only profiles that have a real Guid, so uncommitted
                    // profiles with an empty Id are left out.
                    StudioModel.CommitCount = StudioModel.LightingProfiles.Where(p => p.Id != Guid.Empty).Count();
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("======================AddLightPacPriv(string name)===================");
                RzLogger.WriteLine("Function = AddLightPacPriv" + Environment.NewLine + ex.ToString());
                RzLogger.WriteLine("=========================================");
            }
        }

        public bool IsEscapeKey
        {
            get
            {
                return isEscapeKey;
            }
            set
            {
                if (isEscapeKey != value)
                {
                    var old = isEscapeKey;
                    isEscapeKey = value;
                    OnPropertyChanged("IsEscapeKey");

                }
            }
        }
        /// <summary>
        /// Exact, case-sensitive match against the profile names in LightingProfiles. Names that
        /// exist only in the store are not checked.
        /// </summary>
        private bool IsDuplicatedName(string name)
        {
            return StudioModel.LightingProfiles.FirstOrDefault(p => p.ProfileName == name) != null;
        }

        /// <summary>
        /// Tries numbers 1, 2, 3 and so on in the name pattern and returns the first name not in
        /// use. If the names numbered 1 and 2 exist it returns number 3; after number 1 is deleted,
        /// number 1 is reused. The loop ends once a free number is found.
        /// </summary>
        private string GetNewName()
        {
            int number = 1;
            string newName;
            string pattern = @"Chroma Effect {0}";
            while (true)
            {
                newName = string.Format(pattern, number);

                if (!IsDuplicatedName(newName))
                    return newName;
                number++;
            }


        }
        /// <summary>
        /// Builds a copy name. A name that already ends in a number in brackets has that suffix
        /// replaced, starting from (1). Any other name gets " (n)" appended. For example "Night"
        /// with "Night (1)" taken gives "Night (2)". "Night (3)" first tries "Night (1)" and
        /// returns it if that name is free.
        /// </summary>
        private string GetNewCopiedName(string targetName)
        {
            // Regex.Escape turns each bracket into an escaped literal, so the pattern matches one
            // or more digits in brackets at the very end of the name.
            Regex pattern = new Regex(Regex.Escape("(") + @"(\d+)" + Regex.Escape(")") + "$");

            if (pattern.Matches(targetName).Count > 0)
            {
                int count = 1;
                while (true)
                {
                    string newName = pattern.Replace(targetName, "(" + count + ")");
                    if (!IsDuplicatedName(newName))
                        return newName;
                    count++;
                }

            }
            else
            {
                int number = 1;
                while (true)
                {
                    string newName = string.Format("{0} ({1})", targetName, number);

                    if (!IsDuplicatedName(newName))
                        return newName;
                    number++;

                }
            }

        }

        /// <summary>
        /// The four commands are created in the constructor. Their internal setters let code in the
        /// same assembly replace them.
        /// </summary>
        public ICommand AddLightPacCommand
        {
            get;
            internal set;
        }

        private void CreateAddProfileCommand()
        {
            AddLightPacCommand = new RelayCommand(AddLightPac);

        }

        /// <summary>
        /// Creates a pac with the next free generated name through AddLightPacPriv, then selects
        /// that profile by name and stores its Id as the selected pac. If AddLightPacPriv added no
        /// profile, for example with no connected devices, the selection is null, the Id read
        /// throws, and the catch logs it. The method contains no await, so it runs to completion
        /// before returning.
        /// </summary>
        private async void AddLightPac(object obj)
        {
            try
            {
                string newName = GetNewName();
                AddLightPacPriv(newName);
                StudioModel.SelectedLightingProfile = StudioModel.LightingProfiles.Where(p => p.ProfileName == newName).FirstOrDefault();
                ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac = StudioModel.SelectedLightingProfile.Id;
            }

            catch (Exception ex)
            {
                RzLogger.WriteLine("======================async void AddLightPac(object obj)===================");
                RzLogger.WriteLine("Function = AddLightPacPriv" + Environment.NewLine + ex.ToString());
                RzLogger.WriteLine("=========================================");
            }
        }

      


        public ICommand DeleteLightPacCommand
        {
            get;
            internal set;
        }

        private void CreateDeleteProfileCommand()
        {
            DeleteLightPacCommand = new RelayCommand(DeleteLightPac);

        }

        /// <summary>
        /// Deletes the selected profile. A committed profile, one with a non-empty Id, is deleted
        /// in the store first, and the model changes only if the store reports success. An
        /// uncommitted one is removed from the model alone. In both cases the first remaining
        /// profile becomes selected. Deleting the only profile makes the [0] index throw, which the
        /// catch logs.
        /// </summary>
        private async void DeleteLightPac(object obj)
        {
            try
            {
                if (StudioModel.SelectedLightingProfile != null)
                {
                    if (StudioModel.SelectedLightingProfile.Id != Guid.Empty)
                    {
                        if (_lightingClient.DeleteLightPac(StudioModel.SelectedLightingProfile.Id))
                        {
                            StudioModel.LightingProfiles.Remove(StudioModel.SelectedLightingProfile);
                            StudioModel.SelectedLightingProfile = (StudioModel.LightingProfiles[0]);
                            StudioModel.CommitCount = StudioModel.LightingProfiles.Count();
                            // After a store deletion, the newly selected profile's pac is read
                            // back and written again with Set, and its Id becomes the selected pac
                            // setting.
                            List<Contract.LightingEffectsLib.LightingEffects> pacs = await _lightingClient.LoadLightPacs();
                            
                            Contract.LightingEffectsLib.LightingEffects pac = pacs.FirstOrDefault(x => x.Guid.Equals(studioModel.SelectedLightingProfile.Id));
                            _lightingClient.Set(pac);
                            ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac = studioModel.SelectedLightingProfile.Id;
                            StudioModel.SelectedLightingProfile.IsCommitted = true;
                        }
                    }
                    else
                    {
                        StudioModel.LightingProfiles.Remove(StudioModel.SelectedLightingProfile);
                        StudioModel.SelectedLightingProfile = (StudioModel.LightingProfiles[0]);
                        StudioModel.CommitCount = StudioModel.LightingProfiles.Count();
                        ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac = studioModel.SelectedLightingProfile.Id;
                        StudioModel.SelectedLightingProfile.IsCommitted = true;
                    }
                }


            }

            catch (Exception ex)
            {
                RzLogger.WriteLine("====================== async void DeleteLightPac(object obj)===================");
                RzLogger.WriteLine("Function = DeleteLightPac" + Environment.NewLine + ex.ToString());
                RzLogger.WriteLine("=========================================");
            }

        }

       
        public ICommand EditLightPacCommand
        {
            get;
            internal set;
        }
        private void CreateEditProfileCommand()
        {
            EditLightPacCommand = new RelayCommand(EditLightPac);

        }
        /// <summary>
        /// Function to change old lightpac name to new name.
        /// Change happen in backend and model as well.
        /// </summary>
        /// <param name="obj"></param>
        private async void EditLightPac(object obj)
        {
            try
            {
                
                // The command parameter must be a string. Any other type fails the cast, and a
                // null parameter fails the Trim; both cases are caught and logged. Trimming means
                // a name made only of spaces counts as empty.
                obj = ((string)obj).Trim();

                // Escape and empty names skip the rename. IsEscapeKey is cleared below in either
                // case, so one Escape cancels only one edit.
                if (!IsEscapeKey && (string)obj != string.Empty)
                {
                    LightingStudioProfile profile = this.StudioModel.SelectedLightingProfile;
                    string oldName = profile.ProfileName;
                    string newName = (string)obj;
                    

                    if (profile.ProfileName.Equals(obj) || string.IsNullOrEmpty(newName))
                        return;

                    // A name already used by another profile is ignored without any message, and
                    // the profile keeps its old name.
                    if (!IsDuplicatedName(newName))
                    {
                        
                        List<Contract.LightingEffectsLib.LightingEffects> packs = await _lightingClient.LoadLightPacs();

                        // While the store holds pacs, the stored pac with the selected Id is
                        // renamed through RenameLightPacs. An uncommitted profile has no stored
                        // pac and is renamed in the model only. The profile is then selected again
                        // by Id.
                        if(packs.Count>0)
                        {
                            Contract.LightingEffectsLib.LightingEffects packItem = packs.Where(p => p.Guid == StudioModel.SelectedLightingProfile.Id).FirstOrDefault();
                            if (packItem != null)
                            {
                                packItem.Name = newName;
                                _lightingClient.RenameLightPacs(packItem.Guid, packItem.Name);
                            }
                            profile.ProfileName = newName;
                            StudioModel.SelectedLightingProfile = this.StudioModel.LightingProfiles.Where(p => p.Id == profile.Id).FirstOrDefault();
                        }
                        else
                        {
                            StudioModel.SelectedLightingProfile.ProfileName = newName;
                        }
                        // The snapshot is matched by the old name and renamed too, so later
                        // name-based lookups in SaveLightingModel still find it.
                        var index = StudioModel.SavedLightingProfiles.IndexOf(StudioModel.SavedLightingProfiles.Where(p => p.ProfileName == oldName).FirstOrDefault());
                        if (index != -1)
                        {
                            StudioModel.SavedLightingProfiles[index].ProfileName = newName;
                        }
                    }
                }
                IsEscapeKey = false;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("====================== async void EditLightPac(object obj)===================");
                RzLogger.WriteLine("Function = EditLightPac" + Environment.NewLine + ex.ToString());
                RzLogger.WriteLine("=========================================");
            }

        }


        public ICommand DuplicateLightPacCommand
        {
            get;
            internal set;
        }

        public DeviceInfo Opened_From
        {
            get { return opened_from; }
            set { opened_from = value; }
        }

        private void CreateDuplicateProfileCommand()
        {
            DuplicateLightPacCommand = new RelayCommand(DuplicateLightPac);
        }
        /// <summary>
        /// Function to duplicate a lightpac.
        /// It will make copy of current selected item.
        /// </summary>
        /// <param name="obj"></param>
        private async void DuplicateLightPac(object obj)
        {
            // Reads the committed state before the selection changes, because the new copy becomes
            // the selected profile a few lines below.
            try
            {
                var orignalProfile = StudioModel.SelectedLightingProfile;
                bool isSaved = StudioModel.SelectedLightingProfile.IsCommitted;

                LightingStudioProfile profile = new LightingStudioProfile();
                profile.ProfileName = GetNewCopiedName(orignalProfile.ProfileName);
                // Effects are copied entry by entry, including group children and properties, so
                // editing the copy leaves the original unchanged.
                CopyPacEffects(orignalProfile, profile);


                // After the whole list is copied, each copied device gets its own copy of the
                // original's DevicePosition, matched by Product_ID and RegionId.
                profile.DevicePositions = UtilityFunctions.DeepCopy(orignalProfile.DevicePositions);
                foreach (DeviceInfo item in orignalProfile.DevicePositions)
                {
                    var copyDevice = profile.DevicePositions.Where(p => p.Product_ID == item.Product_ID && p.RegionId == item.RegionId).FirstOrDefault();
                    if (copyDevice != null)
                        copyDevice.DevicePosition = UtilityFunctions.DeepCopy(item.DevicePosition);
                }

                StudioModel.LightingProfiles.Add(profile);
                StudioModel.SelectedLightingProfile = StudioModel.LightingProfiles.Where(p => p.ProfileName == profile.ProfileName).FirstOrDefault();

                // For an unsaved original, effects and positions are copied again from the profile
                // in the list that has the original's name. This time positions are matched by
                // Product_ID only.
                if (!isSaved)
                {
                    var previousSelectedProfile = StudioModel.LightingProfiles.Where(p => p.ProfileName == orignalProfile.ProfileName).FirstOrDefault();

                    if (previousSelectedProfile != null)
                    {
                        profile.LightingEffectsList.Clear();
                        CopyPacEffects(previousSelectedProfile, profile);
                        profile.DevicePositions = UtilityFunctions.DeepCopy(previousSelectedProfile.DevicePositions);
                        foreach (DeviceInfo item in previousSelectedProfile.DevicePositions)
                        {
                            var copyDevice = profile.DevicePositions.Where(p => p.Product_ID == item.Product_ID).FirstOrDefault();
                            if (copyDevice != null)
                                copyDevice.DevicePosition = UtilityFunctions.DeepCopy(item.DevicePosition);
                        }
                    }
                }

                // The snapshot is added before saving, so SavedLightingProfiles already holds the
                // copy's name when the save runs.
                StudioModel.SavedLightingProfiles.Add(GetProfileCopy(profile));
                // The flag makes SaveLightingModel(string) find or create the pac by the copy's
                // name, and makes any parameterless save return early. SaveLightingModel(string)
                // catches its own exceptions, so the flag is cleared after the await.
                isCallFromDuplicate = true;
                await SaveLightingModel(StudioModel.SelectedLightingProfile.ProfileName);
                isCallFromDuplicate = false;
            }

            catch (Exception ex)
            {
                RzLogger.WriteLine("====================== async void DuplicateLightPac(object obj)===================");
                RzLogger.WriteLine("Function = DuplicateLightPac" + Environment.NewLine + ex.ToString());
                RzLogger.WriteLine("=========================================");
            }
        }

        /// <summary>
        /// Appends copies of the original's effect entries to profile without clearing it. Null
        /// entries are skipped. Regions are copied with XMLDeepCopy and devices with DeepCopy.
        /// Properties are copied for every entry except group headers. Children of a header are
        /// copied into the new header's Groupeffects and take its GroupName and IsSelected.
        /// </summary>
        public void CopyPacEffects(LightingStudioProfile orignalProfile, LightingStudioProfile profile)
        {
            foreach (LightingEffectsModel.LightingEffects lightEffect in orignalProfile.LightingEffectsList)
            {
                if (lightEffect != null)
                {
                    var effect = new LightingEffectsModel.LightingEffects();
                    effect.EffectName = lightEffect.EffectName;
                    effect.UniqueEffectString = lightEffect.UniqueEffectString;
                    effect.EffectType = lightEffect.EffectType;
                    effect.IsMainGroup = lightEffect.IsMainGroup;
                    effect.IsVisible = lightEffect.IsVisible;
                    effect.RegionsList = UtilityFunctions.XMLDeepCopy(lightEffect.RegionsList);
                    effect.objDevices = UtilityFunctions.DeepCopy(lightEffect.objDevices);
                    effect.GroupName = lightEffect.GroupName;
                    effect.IsSelected = lightEffect.IsSelected;
                    if (!lightEffect.IsMainGroup)
                        CopyProperties(lightEffect, effect);
                    foreach (LightingEffectsModel.LightingEffects item in lightEffect.Groupeffects)
                    {
                        var eff = new LightingEffectsModel.LightingEffects();
                        eff.EffectName = item.EffectName;
                        eff.UniqueEffectString = item.UniqueEffectString;
                        eff.IsVisible = item.IsVisible;
                        eff.EffectType = item.EffectType;
                        eff.IsMainGroup = item.IsMainGroup;
                        eff.RegionsList = UtilityFunctions.XMLDeepCopy(item.RegionsList);
                        eff.objDevices = UtilityFunctions.DeepCopy(item.objDevices);
                        CopyProperties(item, eff);
                        eff.GroupName = effect.GroupName;
                        eff.IsSelected = effect.IsSelected;
                        effect.Groupeffects.Add(eff);
                    }
                    profile.LightingEffectsList.Add(effect);
                 

                }

            }
        }

        /// <summary>
        /// Chooses the copy method by exact runtime type, so a subclass of any listed class matches
        /// nothing and copiedeffect keeps the Properties it was created with. A null Properties
        /// throws on the first GetType call. Breathing, reactive, static, spectrum and fire use
        /// UtilityFunctions.DeepCopy; starlight, wave and ripple use their own DeepCopy.
        /// </summary>
        private static void CopyProperties(LightingEffectsModel.LightingEffects effect, LightingEffectsModel.LightingEffects copiedeffect)
        {

            if (effect.Properties.GetType() == typeof(BreathingEffectProperties))
            {
                copiedeffect.Properties = UtilityFunctions.DeepCopy((BreathingEffectProperties)effect.Properties);
                return;
            }
            else if (effect.Properties.GetType() == typeof(ReactiveEffectProperties))
            {
                copiedeffect.Properties = UtilityFunctions.DeepCopy((ReactiveEffectProperties)effect.Properties);
                return;

            }
            else if (effect.Properties.GetType() == typeof(StaticEffectProperties))
            {
                copiedeffect.Properties = UtilityFunctions.DeepCopy((StaticEffectProperties)effect.Properties);
                return;

            }
            else if (effect.Properties.GetType() == typeof(SpectrumEffectProperties))
            {
                copiedeffect.Properties = UtilityFunctions.DeepCopy((SpectrumEffectProperties)effect.Properties);
                return;

            }
            else if (effect.Properties.GetType() == typeof(FireEffectProperties))
            {
                copiedeffect.Properties = UtilityFunctions.DeepCopy((FireEffectProperties)effect.Properties);
                return;

            }
            else if (effect.Properties.GetType() == typeof(StarlightEffectProperties))
            {
                copiedeffect.Properties = ((StarlightEffectProperties)effect.Properties).DeepCopy();
                return;
            }
            else if (effect.Properties.GetType() == typeof(WaveEffectProperties))
            {
                copiedeffect.Properties = ((WaveEffectProperties)effect.Properties).DeepCopy();
                return;
            }
            else if (effect.Properties.GetType() == typeof(RippleEffectProperties))
            {
                copiedeffect.Properties = ((RippleEffectProperties)effect.Properties).DeepCopy();
               
            }

        }
        /// <summary>
        /// It makes copy of LightingStudioProfile object
        /// </summary>
        /// <param name="objProfile"></param>
        /// <returns>copy of LightingStudioProfile</returns>
        public LightingStudioProfile GetProfileCopy(LightingStudioProfile objProfile)
        {
            // Reduced snapshot: profile name and Id, and for each top-level entry a flat entry
            // with the name's first letter uppercased, the type, the enum name as
            // UniqueEffectString, and the regions. Group children, properties and device positions
            // are not carried over.
            LightingStudioProfile profile = new LightingStudioProfile();
            profile.ProfileName = objProfile.ProfileName;
            foreach (LightingEffectsModel.LightingEffects item in objProfile.LightingEffectsList)
            {
                var effect_item = new LightingEffectsModel.LightingEffects();
                effect_item.EffectName = UtilityFunctions.UppercaseFirst(item.EffectName);

                profile.Id = objProfile.Id;

                effect_item.EffectType = item.EffectType;
                effect_item.UniqueEffectString = item.EffectType.ToString();
                effect_item.IsMainGroup = false;
                effect_item.RegionsList = item.RegionsList;
                profile.LightingEffectsList.Add(effect_item);

            }
            return profile;
        }

        /// <summary>
        /// Runs on every drag movement that CanAcceptData accepts. The drop effect is always Move.
        /// A highlight adorner is shown over a group header and an insert line everywhere else.
        /// TargetItem is cast to an effect, so every item in a target list must be one.
        /// </summary>
        public void DragOver(IDropInfo dropInfo)
        {
            if (CanAcceptData(dropInfo))
            {

                bool copyData = dropInfo.DragInfo.DragDropCopyKeyState != 0 &&
                  dropInfo.KeyStates.HasFlag(dropInfo.DragInfo.DragDropCopyKeyState) &&
                  !(dropInfo.DragInfo.SourceItem is HeaderedContentControl) &&
                  !(dropInfo.DragInfo.SourceItem is HeaderedItemsControl) &&
                  !(dropInfo.DragInfo.SourceItem is ListBoxItem);


                dropInfo.Effects = DragDropEffects.Move;

                bool insertAdornerMargin = dropInfo.InsertPosition.HasFlag(RelativeInsertPosition.TargetItemCenter)
                  && dropInfo.VisualTargetItem is TreeViewItem;

                dropInfo.DropTargetAdorner = dropInfo.TargetItem != null && ((LightingEffectsModel.LightingEffects)dropInfo.TargetItem).IsMainGroup ? DropTargetAdorners.Highlight : DropTargetAdorners.Insert;
            }
        }
        /// <summary>
        /// Handles a drop by case, in order. A header dropped on a header is ignored. A loose
        /// effect dropped on a header joins that group. A grouped effect dropped on another header
        /// moves between groups. A grouped effect dropped on empty space leaves its group. A drop
        /// between different collections moves the item between lists. A drop within one collection
        /// reorders it. Each case that changes the list first pushes an undo snapshot.
        /// </summary>
        public void Drop(IDropInfo dropInfo)
        {
            try
            {


                if (ChromaStudioVM.CanAcceptData(dropInfo))
                {

                    // A header is never nested inside another header, so this drop does nothing.
                    if (dropInfo.TargetItem != null && ((LightingEffectsModel.LightingEffects)dropInfo.TargetItem).IsMainGroup && ((LightingEffectsModel.LightingEffects)dropInfo.Data).IsMainGroup)
                    {
                        return;
                    }
                    if (dropInfo.TargetItem != null && ((LightingEffectsModel.LightingEffects)dropInfo.TargetItem).IsMainGroup && !((LightingEffectsModel.LightingEffects)dropInfo.Data).IsPartofGroup)
                    {
                        // An effect already in the target group is not added a second time. The
                        // undo snapshot is pushed before anything changes, so undo restores the
                        // list as it was before the drop.
                        if (!((LightingEffectsModel.LightingEffects)dropInfo.TargetItem).Groupeffects.Contains((LightingEffectsModel.LightingEffects)dropInfo.Data))
                        {
                            ApplyEffectListForUndoRedo(StudioModel.SelectedLightingProfile.LightingEffectsList,false);
                            ((LightingEffectsModel.LightingEffects)dropInfo.TargetItem).Groupeffects.Add((LightingEffectsModel.LightingEffects)dropInfo.Data);
                            ((LightingEffectsModel.LightingEffects)dropInfo.Data).GroupName = ((LightingEffectsModel.LightingEffects)dropInfo.TargetItem).GroupName;
                            ((LightingEffectsModel.LightingEffects)dropInfo.Data).IsPartofGroup = true;
                            StudioModel.SelectedLightingProfile.LightingEffectsList.Remove((LightingEffectsModel.LightingEffects)dropInfo.Data);
                            // RegionsExist returns true only when no effect and no child has any
                            // region, so the profile is marked uncommitted only when at least one
                            // effect has regions.
                            if (!RegionsExist(StudioModel.SelectedLightingProfile.LightingEffectsList))
                            {
                                StudioModel.SelectedLightingProfile.IsCommitted = false;
                            }
                        }
                        return;
                    }
                    else if (dropInfo.TargetItem != null && ((LightingEffectsModel.LightingEffects)dropInfo.TargetItem).IsMainGroup && ((LightingEffectsModel.LightingEffects)dropInfo.Data).IsPartofGroup)
                    {
                        // The effect's current list is found through its parent header. If no
                        // parent is found, list is null and nothing moves.
                        ObservableCollection<LightingEffectsModel.LightingEffects> list = FindParentEffect((LightingEffectsModel.LightingEffects)dropInfo.Data)?.Groupeffects;
                        if (list != null && !((LightingEffectsModel.LightingEffects)dropInfo.TargetItem).Groupeffects.Contains((LightingEffectsModel.LightingEffects)dropInfo.Data))
                        {
                            ApplyEffectListForUndoRedo(StudioModel.SelectedLightingProfile.LightingEffectsList,false);
                            ((LightingEffectsModel.LightingEffects)dropInfo.TargetItem).Groupeffects.Add((LightingEffectsModel.LightingEffects)dropInfo.Data);
                            ((LightingEffectsModel.LightingEffects)dropInfo.Data).GroupName = ((LightingEffectsModel.LightingEffects)dropInfo.TargetItem).GroupName;
                            ((LightingEffectsModel.LightingEffects)dropInfo.Data).IsPartofGroup = true;
                            list.Remove((LightingEffectsModel.LightingEffects)dropInfo.Data);

                            if (!RegionsExist(StudioModel.SelectedLightingProfile.LightingEffectsList))
                            {
                                StudioModel.SelectedLightingProfile.IsCommitted = false;
                            }




                        }
                        return;
                    }
                    else if (dropInfo.TargetItem == null && TypeUtilities.TryGetList(dropInfo.TargetCollection) != null && ((LightingEffectsModel.LightingEffects)dropInfo.Data).IsPartofGroup)
                    {
                        ObservableCollection<LightingEffectsModel.LightingEffects> list = FindParentEffect((LightingEffectsModel.LightingEffects)dropInfo.Data)?.Groupeffects;
                        if (list != null)
                        {
                            ApplyEffectListForUndoRedo(StudioModel.SelectedLightingProfile.LightingEffectsList,false);
                            list.Remove((LightingEffectsModel.LightingEffects)dropInfo.Data);
                            StudioModel.SelectedLightingProfile.LightingEffectsList.Add((LightingEffectsModel.LightingEffects)dropInfo.Data);
                            ((LightingEffectsModel.LightingEffects)dropInfo.Data).IsPartofGroup = false;
                            ((LightingEffectsModel.LightingEffects)dropInfo.Data).GroupName = null;

                            if (!RegionsExist(StudioModel.SelectedLightingProfile.LightingEffectsList))
                            {
                                StudioModel.SelectedLightingProfile.IsCommitted = false;
                            }
                        }
                        return;
                    }
                    else if (dropInfo.DragInfo.SourceCollection != dropInfo.TargetCollection)
                    {
                        var sourceList = TypeUtilities.TryGetList(dropInfo.DragInfo.SourceCollection);
                        var targetList = TypeUtilities.TryGetList(dropInfo.TargetCollection);

                        if (sourceList != null && targetList != null)
                        {
                            ApplyEffectListForUndoRedo(StudioModel.SelectedLightingProfile.LightingEffectsList,false);
                            var list = new ObservableCollection<LightingEffectsModel.LightingEffects>();
                            foreach (LightingEffectsModel.LightingEffects item in sourceList)
                            {
                                list.Add(item);
                            }
                            // The real source list is chosen from the dragged-from collection. If
                            // no item in it is grouped, the source is the top-level list;
                            // otherwise it is the Groupeffects of the dragged item's parent.
                            if (list.All(p => p.IsPartofGroup == false))
                            {
                                sourceList = StudioModel.SelectedLightingProfile.LightingEffectsList;
                            }
                            else
                            {
                                var src = FindParentEffect((LightingEffectsModel.LightingEffects)dropInfo.Data);
                                sourceList = src?.Groupeffects;
                            }
                            var targetItems = new ObservableCollection<LightingEffectsModel.LightingEffects>();
                            foreach (LightingEffectsModel.LightingEffects item in targetList)
                            {
                                targetItems.Add(item);
                            }
                            // The real target list is chosen the same way. If every item in the
                            // target collection is grouped, the drop goes into the target item's
                            // parent group and the dragged effect takes that group's name;
                            // otherwise it goes into the top-level list and loses its group.
                            if (targetItems.All(p => p.IsPartofGroup == true))
                            {
                                var targetItem = FindParentEffect((LightingEffectsModel.LightingEffects)dropInfo.TargetItem);
                                targetList = targetItem?.Groupeffects;
                                if (targetList != null)
                                {
                                    ((LightingEffectsModel.LightingEffects)dropInfo.Data).IsPartofGroup = true;
                                    ((LightingEffectsModel.LightingEffects)dropInfo.Data).GroupName = ((LightingEffectsModel.LightingEffects)targetList[0]).GroupName;
                                }

                            }
                            else
                            {
                                ((LightingEffectsModel.LightingEffects)dropInfo.Data).IsPartofGroup = false;
                                ((LightingEffectsModel.LightingEffects)dropInfo.Data).GroupName = null;
                                targetList = StudioModel.SelectedLightingProfile.LightingEffectsList;
                            }
                            
                            // When the view is filtered, the insert index within the filter
                            // differs from the index in the full list, and the full-list index is
                            // the one used.
                            int insertIndex = dropInfo.InsertIndex != dropInfo.UnfilteredInsertIndex ?
                                dropInfo.UnfilteredInsertIndex : dropInfo.InsertIndex;
                            // Wraps a single dragged item as a sequence of one, so the same loops
                            // handle dragging one item or several.
                            var data = ChromaStudioVM.ExtractData(dropInfo.Data);

                            foreach (var obj in data)
                            {
                                var index = sourceList.IndexOf(obj as LightingEffectsModel.LightingEffects);
                                insertIndex = targetList.Count - insertIndex;
                                if (index != -1)
                                {
                                    sourceList.RemoveAt(index);
                                    // When using an observable collection, the "Remove" triggers a instant update for the UI.
                                    // If an item is moved inside the same collection and is currently before the insertion index,
                                    // the insertion index needs to be decreased. Otherwise the item is inserted at 
                                    // "insertion index"+1
                                    if (object.Equals(sourceList, targetList) && index < insertIndex) insertIndex--;
                                }
                            }

                            // Items are inserted one after another from insertIndex, in the order
                            // they were dragged.
                            foreach (var obj in data)
                            {
                            
                                LightingEffectsModel.LightingEffects ss = obj as LightingEffectsModel.LightingEffects;
                                targetList.Insert(insertIndex++, ss);
                            }

                            if (!RegionsExist(StudioModel.SelectedLightingProfile.LightingEffectsList))
                            {
                                StudioModel.SelectedLightingProfile.IsCommitted = false;
                            }
                        }
                        return;
                    }                 

                   // Reached when the drop stays in the collection it came from. The list to
                   // reorder is the top-level list when no item in it is grouped, otherwise the
                   // parent group of the first dragged item.
                   var  list1 = TypeUtilities.TryGetList(dropInfo.TargetCollection);
                    var list2 = TypeUtilities.TryGetList(dropInfo.DragInfo.SourceCollection);
                    if (object.Equals(list2, list1))
                    {
                        ApplyEffectListForUndoRedo(StudioModel.SelectedLightingProfile.LightingEffectsList,false);
                        ObservableCollection<LightingEffectsModel.LightingEffects> list = new ObservableCollection<LightingEffectsModel.LightingEffects>();
                      

                        int insertIndex = dropInfo.InsertIndex != dropInfo.UnfilteredInsertIndex ?
                           dropInfo.UnfilteredInsertIndex : dropInfo.InsertIndex;

                        var data = ChromaStudioVM.ExtractData(dropInfo.Data);

                        if (((ObservableCollection<LightingEffectsModel.LightingEffects>)list2).All(p => p.IsPartofGroup == false))
                        {
                            list = StudioModel.SelectedLightingProfile.LightingEffectsList;
                        }
                        else if (((ObservableCollection<LightingEffectsModel.LightingEffects>)list1).All(p => p.IsPartofGroup == true))
                        {
                            list = FindParentEffect((LightingEffectsModel.LightingEffects)TypeUtilities.TryGetList(data)[0]).Groupeffects;
                        }
                        foreach (var obj in data)
                        {
                            var index = list.IndexOf(obj as LightingEffectsModel.LightingEffects);
                            insertIndex = list.Count - insertIndex;
                            if (index != -1)
                            {
                                list.RemoveAt(index);

                                if (object.Equals(list2, list1) && index < insertIndex)
                                    insertIndex--;
                            }
                        }                       

                        foreach(var obj in data)
                        {
                            LightingEffectsModel.LightingEffects ss = obj as LightingEffectsModel.LightingEffects;
                            list.Insert(insertIndex++, ss);
                        }


                        if (!RegionsExist(StudioModel.SelectedLightingProfile.LightingEffectsList))
                        {
                            StudioModel.SelectedLightingProfile.IsCommitted = false;
                        }
                    }

                    // This check runs on every path that reaches the end, including drops that
                    // changed nothing.
                    if (!RegionsExist(StudioModel.SelectedLightingProfile.LightingEffectsList))
                    {
                        StudioModel.SelectedLightingProfile.IsCommitted = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed cast or a null list on any path lands here and is only logged, so the
                // drop does nothing further.
                RzLogger.WriteLogs("Exception in Chroma Studio Drag Drop:" + Environment.NewLine + ex.ToString());
            }



        }

        

        /// <summary>
        /// Snapshots the current effect list into a throwaway profile with CopyPacEffects and
        /// pushes an undo operation that calls this method again with that snapshot and assign set
        /// to true. Each restore therefore first records the state it replaces. When assign is
        /// false, sourcecontext is not used.
        /// </summary>
        public void ApplyEffectListForUndoRedo(ObservableCollection<LightingEffectsModel.LightingEffects> sourcecontext,bool assign)
        {
            LightingStudioProfile profile = new LightingStudioProfile();
            CopyPacEffects(StudioModel.SelectedLightingProfile,profile);

            UndoRedoManager.Instance().Push(new UndoRedoOperation<ChromaStudioVM>((ChromaStudioVM obj) => { this.ApplyEffectListForUndoRedo(profile.LightingEffectsList,true);
            }), this, "");

            if (assign)
            {
                // The list is replaced as a whole. Effects with no regions then have their
                // properties model set up again from their EffectType.
                StudioModel.SelectedLightingProfile.LightingEffectsList = sourcecontext;
                var lightEffect = StudioModel.SelectedLightingProfile.LightingEffectsList.FirstOrDefault(p => p.IsSelected == true);
                foreach(var item in StudioModel.SelectedLightingProfile.LightingEffectsList)
                {
                    if (!item.RegionsList.Any())
                    {
                        item.InitializePropertiesModel(item.EffectType);
                    }
                }
                // Selection returns to the entry marked IsSelected, or to the last entry when none
                // is marked. An empty list makes Last throw.
                if(lightEffect != null)
                {
                    StudioModel.SelectedLightingProfile.SelectedEffect = lightEffect;
                }
                else
                {
                    StudioModel.SelectedLightingProfile.SelectedEffect = StudioModel.SelectedLightingProfile.LightingEffectsList.Last();
                }
            }
        }

        /// <summary>
        /// True only when every top-level effect and every child in every group has zero regions.
        /// An empty list also gives true.
        /// </summary>
        private bool RegionsExist(ObservableCollection<LightingEffectsModel.LightingEffects> lightingEffectsList)
        {
            return lightingEffectsList.All(p => p.RegionsList.Count == 0 && p.Groupeffects.All(q=>q.RegionsList.Count == 0));
        }

        /// <summary>
        /// Checks, in order: a null drop or drag is rejected; a drop from another drag-drop context
        /// is rejected; a header onto a non-header item is rejected; a tree item onto its own
        /// centre is rejected. A drop within the same collection is accepted whenever that
        /// collection is a list. Otherwise the target collection must exist, accept the data's
        /// type, and not lie inside the dragged item.
        /// </summary>
        public static bool CanAcceptData(IDropInfo dropInfo)
        {
            if (dropInfo == null || dropInfo.DragInfo == null)
                return false;

            // Only allow Behaviors between the same context -> no cross window
            if (!dropInfo.IsSameDragDropContextAsSource)
                return false;


            // This rule reads DragInfo.Data, while Drop reads dropInfo.Data. Both are cast to the
            // effect model, so any other dragged type throws here.
            if (dropInfo.TargetItem != null && ((LightingEffectsModel.LightingEffects)dropInfo.DragInfo.Data).IsMainGroup && !((LightingEffectsModel.LightingEffects)dropInfo.TargetItem).IsMainGroup)
            {
                return false;
            }
            // Dropping a TreeView item onto its own center is not allowed.
            if (dropInfo.InsertPosition.HasFlag(RelativeInsertPosition.TargetItemCenter) && dropInfo.VisualTargetItem is TreeViewItem
                && dropInfo.VisualTargetItem == dropInfo.DragInfo.VisualSourceItem)
                return false;

            // Dropping it onto itself is not allowed -> also we can check here for cycles
            if (dropInfo.DragInfo.SourceCollection == dropInfo.TargetCollection)
            {
                return TypeUtilities.TryGetList(dropInfo.TargetCollection) != null;
            }

            if (dropInfo.TargetCollection == null)
                return false;

            // Objects need to be compatible with the target collection's item type
            return TestCompatibleTypes(dropInfo.TargetCollection, dropInfo.Data) &&
                      !IsChildOf(dropInfo.VisualTargetItem, dropInfo.DragInfo.VisualSourceItem);
        }

        /// <summary>
        /// Strings are left out because a string is itself an IEnumerable of chars, and treating it
        /// as a collection would split it into characters.
        /// </summary>
        public static IEnumerable ExtractData(object data)
        {
            if (data is IEnumerable && !(data is string))
            {
                return (IEnumerable)data;
            }
            else
                return Enumerable.Repeat(data, 1);
        }

        /// <summary>
        /// Walks up the chain of owning ItemsControls, starting from the target's container, and
        /// returns true if the dragged element is one of them. A target that is not an item
        /// container returns false at once.
        /// </summary>
        protected static bool IsChildOf(UIElement targetItem, UIElement sourceItem)
        {
            var parent = ItemsControl.ItemsControlFromItemContainer(targetItem);

            while (parent != null)
            {
                if (parent == sourceItem)
                    return true;

                parent = ItemsControl.ItemsControlFromItemContainer(parent);
            }

            return false;
        }


        /// <summary>
        /// Collects T from each IEnumerable&lt;T&gt; the target's runtime type implements and
        /// accepts the data when its common base class can be assigned to one of them. An
        /// ObservableCollection of effects, for example, yields the effect type, so dragging an
        /// effect passes. A target with no generic enumerable interface is accepted only if it is
        /// an IList.
        /// </summary>
        protected static bool TestCompatibleTypes(IEnumerable target, object data)
        {
            TypeFilter f = delegate (Type t, object o)
            {
                return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>);
            };

            var enumerableTypes = target.GetType().FindInterfaces(f, null).Select(i => i.GetGenericArguments().Single());


            if (enumerableTypes.Count() > 0)
            {
                Type dataType = TypeUtilities.GetCommonBaseClass(ExtractData(data));
                return enumerableTypes.Any(t => t.IsAssignableFrom(dataType));
            }
            else
                return target is IList;
        }

        /// <summary>
        /// Searches only one level of groups and compares by reference. Returns the header that
        /// holds the effect, or null for a top-level or unknown effect.
        /// </summary>
        private LightingEffectsModel.LightingEffects FindParentEffect(LightingEffectsModel.LightingEffects effect)
        {

            foreach (var item in StudioModel.SelectedLightingProfile.LightingEffectsList)
            {
                foreach (LightingEffectsModel.LightingEffects effitem in item.Groupeffects)
                {
                    if (effitem == effect)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A blank colour becomes Transparent. Any other colour becomes fully opaque with its red,
        /// green and blue copied, so red 255, green 0, blue 0 gives alpha 255 with pure red.
        /// </summary>
        private System.Windows.Media.Color RzColorToColor(Contract.Common.RzColor rzClr)
        {
            System.Windows.Media.Color clr = new System.Windows.Media.Color();
            if (!rzClr.IsBlank)
            {
                clr.R = rzClr.Red;
                clr.B = rzClr.Blue;
                clr.G = rzClr.Green;
                clr.A = 255;
            }
            else
            {
                clr = System.Windows.Media.Colors.Transparent;
            }
            return clr;
        }

        /// <summary>
        /// Static with an initial and maximum count of one, so it is shared by every instance and
        /// lets only one IsFirstLoad run at a time.
        /// </summary>
        private static readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);





    }
}
