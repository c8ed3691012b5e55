// Stand-in for a device configurator plug-in (one per product, like 334 Configurator.Charlotte)
// for the simulated mouse. It gives the controllers whose features no configurator of the project
// supports (DPI, battery, power, sensor calibration, on-board memory, ...; the audio ones are the
// simulated headset's, SimulatedHeadset.cs) a device to reach the
// project's own commands and data resolvers through.
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Configurator;
using Common.DeviceDetection;
using Common.Internal;
using Common.MappingsLib;
using Common.OnBoardMemLib;
using Common.PowerManagementLib;
using Common.ProfileLib;
using Common.SensorCalibrationLib;
using Common.ZentevikSensorCalibrationDataLib;
using Contract.AccelerationLib;
using Contract.BatteryLib;
using Contract.Common;
using Contract.DedicatedMatPowerIndicatorLib;
using Contract.DPILib;
using Contract.DPILimitsLib;
using Contract.DPIStagesLib;
using Contract.Feature.Mode;
using Contract.HardwareModuleLib;
using Contract.KeymappingsLib;
using Contract.LedBrightnessLib;
using Contract.LedBrightnessRegionLib;
using Contract.MacroLib;
using Contract.MappingsLib;
using Contract.MappingStateLib;
using Contract.OnBoardMemLib;
using Contract.PollingRateLib;
using Contract.PowerManagementLib;
using Contract.PowerSourceLib;
using Contract.PowerSwitchLib;
using Contract.SensorCalibrationLib;

namespace DeviceSimulator
{
    /// <summary>
    /// Hardware description of the simulated mouse.
    /// </summary>
    public class SimulatedMouseDeviceInstance : IDeviceInstance
    {
        public const uint PID = 0xF90;

        public uint Edition_ID { get { return 0; } }
        public uint Product_ID { get { return PID; } }
        public string SKU_ID { get { return string.Empty; } }
        public uint Vendor_ID { get { return Constants.IXTELIN_VID; } }
        public uint Base_Product_ID { get { return 0; } }
        public string Name { get { return "Ixtelin Simulated Mouse"; } }
        public uint Type { get { return 5; } }
        public bool IsWireless { get { return true; } }

        /// <summary>
        /// The mouse is switched on with a full battery, polling at 1000 Hz, and its sensor's DPI
        /// range (100 to 16000 in steps of 50, separate X and Y); everything else starts at the
        /// contract defaults.
        /// </summary>
        internal static void HoldPowerOnState(SimulatedDeviceMemory memory, Device device)
        {
            memory.Hold(device.Handle, new Battery { Device = device, BatteryPercentage = 100, BatteryState = BatteryState.NotCharging });
            memory.Hold(device.Handle, new PowerSwitch { Device = device, State = 1 });
            memory.Hold(device.Handle, new PollingRate { Device = device, Value = 1000 });
            memory.Hold(device.Handle, new DPILimits { Device = device, Minimum = 100, Maximum = 16000, Step = 50, Is_Y_Available = true });
            memory.Hold(device.Handle, SimulatedOnBoardMem.PowerOnState(device));
        }
    }

    /// <summary>
    /// Feature ids the simulated mouse advertises; the list is itself the Features sequence.
    /// </summary>
    public class SimulatedMouseFeatureList : List<Guid>, IConfiguratorFeatures
    {
        public SimulatedMouseFeatureList(SimulatedMouseDeviceInstance instance)
        {
            Add(Profile._id);
            Add(FeatureMode._id);
            Add(DPI._id);
            Add(DPIStages._id);
            Add(DPILimits._id);
            Add(Acceleration._id);
            Add(SensorCalibration._id);
            // Its sensor is a Zentevik one: 247's calibration resolver loads devices listing both.
            Add(ZentevikCalibration._id);
            Add(Battery._id);
            Add(PowerSource._id);
            Add(PowerSwitch._id);
            Add(PowerManagement._id);
            Add(OnBoardMem._id);
            Add(Keymappings._id);
            Add(MappingState._id);
            Add(LedBrightnessRegion._id);
            Add(HardwareModule._id);
            Add(PollingRate._id);
            Add(DedicatedMatPowerIndicator._id);

            DeviceInstance = instance;
            Features = this;
        }

        public IDeviceInstance DeviceInstance { get; set; }
        public IEnumerable<Guid> Features { get; set; }
    }

    /// <summary>
    /// One feature of the mouse, joined as every simulated device joins its features
    /// (SimulatedDeviceFeature).
    /// </summary>
    public class SimulatedMouseFeature<TFeature> : SimulatedDeviceFeature<TFeature> where TFeature : IFeature
    {
        public SimulatedMouseFeature(ITextLogger logger, SimulatedMouseDeviceInstance device,
            IEnumerable<IDataFeatureResolver<TFeature>> dataResolvers,
            IEnumerable<IDeviceFeatureResolver<TFeature>> deviceResolvers)
            : base(logger, device, dataResolvers, deviceResolvers)
        {
        }
    }

    /// <summary>
    /// One feature of a simulated device, joined the way 334's Data/DeviceCharlotteFeatureImpl join
    /// theirs: the storage resolver (IDataFeatureResolver) and the hardware resolver
    /// (IDeviceFeatureResolver) whose Id equals the device's Product_ID, falling back to Id 0. Reads
    /// come from storage when the feature has one (saved settings), else from the device; writes go
    /// to the device first, then to storage.
    /// </summary>
    public abstract class SimulatedDeviceFeature<TFeature> : IFeatureResolver<TFeature> where TFeature : IFeature
    {
        private readonly ITextLogger _logger;
        private readonly IDataFeatureResolver<TFeature> _dataResolver;
        private readonly IDeviceFeatureResolver<TFeature> _deviceResolver;

        protected SimulatedDeviceFeature(ITextLogger logger, IDeviceInstance device,
            IEnumerable<IDataFeatureResolver<TFeature>> dataResolvers,
            IEnumerable<IDeviceFeatureResolver<TFeature>> deviceResolvers)
        {
            _logger = logger;
            _dataResolver = dataResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                dataResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _deviceResolver = deviceResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                deviceResolvers.FirstOrDefault(resolver => resolver.Id == 0);

            if (_deviceResolver == null)
            {
                logger.Error("Device {0} resolver unavailable for device {1}.", typeof(TFeature).Name, device.Product_ID);
            }
        }

        public bool Add(ref TFeature item)
        {
            return _dataResolver != null ? _dataResolver.Add(ref item) : _deviceResolver != null && _deviceResolver.Add(ref item);
        }

        public bool Delete(TFeature item)
        {
            return _dataResolver != null ? _dataResolver.Delete(item) : _deviceResolver != null && _deviceResolver.Delete(item);
        }

        public bool Get(ref TFeature item)
        {
            return _dataResolver != null ? _dataResolver.Get(ref item) : _deviceResolver != null && _deviceResolver.Get(ref item);
        }

        public bool Set(TFeature item)
        {
            if (_deviceResolver == null && _dataResolver == null)
            {
                _logger.Error("No resolver for {0}", typeof(TFeature).Name);
                return false;
            }

            if (_deviceResolver != null && !_deviceResolver.Set(item))
            {
                _logger.Error($"Failed to set using device resolver: {item}");
                return false;
            }

            if (_dataResolver != null && !_dataResolver.Set(item))
            {
                _logger.Error($"Failed to set using data resolver: {item}");
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Device implementation for the simulated mouse: the IFeatureResolver<T> that commands run on.
    /// Profiles are kept by the storage profile resolver (Id = Product_ID, else 0), as
    /// 334's DataCharlotteFeatureImpl keeps them; the per-profile settings live in the features'
    /// own storage resolvers. The commands that need more than Get/Set cast it to the feature's
    /// richer resolver: keymaps, on-board memory and power go to the mouse's device modules;
    /// sensor calibration goes to the Zentevik data resolver (247) when its package is loaded
    /// (Id = Product_ID, else 0), as a Zentevik device plug-in does, else to the device itself.
    /// </summary>
    public class SimulatedMouseFeatureImpl : IConfiguratorImpl, IProfileResolver, IFeatureResolver<FeatureMode>,
        ISensorCalibrationResolver, IKeymappingsResolver, IOnBoardMemResolver2, IPowerManagementResolver,
        IFeatureResolver<DPI>, IFeatureResolver<DPIStages>, IFeatureResolver<DPILimits>, IFeatureResolver<Acceleration>,
        IFeatureResolver<SensorCalibration>, IFeatureResolver<Battery>, IFeatureResolver<PowerSource>,
        IFeatureResolver<PowerSwitch>, IFeatureResolver<PowerManagement>, IFeatureResolver<OnBoardMem>,
        IFeatureResolver<Keymappings>, IFeatureResolver<MappingState>,
        IFeatureResolver<LedBrightnessRegion>, IFeatureResolver<HardwareModule>,
        IFeatureResolver<PollingRate>, IFeatureResolver<DedicatedMatPowerIndicator>
    {
        private readonly SimulatedMouseFeature<DPI> _dpi;
        private readonly SimulatedMouseFeature<DPIStages> _dpiStages;
        private readonly SimulatedMouseFeature<DPILimits> _dpiLimits;
        private readonly SimulatedMouseFeature<Acceleration> _acceleration;
        private readonly IFeatureResolver<SensorCalibration> _sensorCalibration;
        private readonly ISensorCalibrationResolver _surfaces;
        private readonly SimulatedKeymaps _keymaps;
        private readonly SimulatedOnBoardMem _onBoard;
        private readonly SimulatedPower _power;
        private readonly SimulatedMouseFeature<Battery> _battery;
        private readonly SimulatedMouseFeature<PowerSource> _powerSource;
        private readonly SimulatedMouseFeature<PowerSwitch> _powerSwitch;
        private readonly SimulatedMouseFeature<PowerManagement> _powerManagement;
        private readonly SimulatedMouseFeature<OnBoardMem> _onBoardMem;
        private readonly SimulatedMouseFeature<Keymappings> _keymappings;
        private readonly SimulatedMouseFeature<MappingState> _mappingState;
        private readonly SimulatedMouseFeature<LedBrightnessRegion> _ledBrightnessRegion;
        private readonly SimulatedMouseFeature<HardwareModule> _hardwareModule;
        private readonly SimulatedMouseFeature<PollingRate> _pollingRate;
        private readonly SimulatedMouseFeature<DedicatedMatPowerIndicator> _matPowerIndicator;
        private readonly IDataProfileResolver _profileResolver;

        public SimulatedMouseFeatureImpl(SimulatedMouseDeviceInstance device, IEnumerable<IDataProfileResolver> profileResolvers,
            SimulatedMouseFeature<DPI> dpi, SimulatedMouseFeature<DPIStages> dpiStages, SimulatedMouseFeature<DPILimits> dpiLimits,
            SimulatedMouseFeature<Acceleration> acceleration, SimulatedMouseFeature<SensorCalibration> sensorCalibration,
            SimulatedMouseFeature<Battery> battery, SimulatedMouseFeature<PowerSource> powerSource,
            SimulatedMouseFeature<PowerSwitch> powerSwitch, SimulatedMouseFeature<PowerManagement> powerManagement,
            SimulatedMouseFeature<OnBoardMem> onBoardMem, SimulatedMouseFeature<Keymappings> keymappings,
            SimulatedMouseFeature<MappingState> mappingState, SimulatedMouseFeature<LedBrightnessRegion> ledBrightnessRegion,
            SimulatedMouseFeature<HardwareModule> hardwareModule, SimulatedMouseFeature<PollingRate> pollingRate,
            SimulatedMouseFeature<DedicatedMatPowerIndicator> matPowerIndicator,
            IEnumerable<IDataSensorCalibrationResolver_Zentevik<ZentevikCalibrationData, ZentevikCalibration>> calibrationResolvers,
            SimulatedSensorCalibration surfaces, SimulatedKeymaps keymaps, SimulatedOnBoardMem onBoard, SimulatedPower power)
        {
            _dpi = dpi;
            _dpiStages = dpiStages;
            _dpiLimits = dpiLimits;
            _acceleration = acceleration;
            var zentevik = calibrationResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                calibrationResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _sensorCalibration = (IFeatureResolver<SensorCalibration>)zentevik ?? sensorCalibration;
            _surfaces = (ISensorCalibrationResolver)zentevik ?? surfaces;
            _keymaps = keymaps;
            _onBoard = onBoard;
            _power = power;
            _battery = battery;
            _powerSource = powerSource;
            _powerSwitch = powerSwitch;
            _powerManagement = powerManagement;
            _onBoardMem = onBoardMem;
            _keymappings = keymappings;
            _mappingState = mappingState;
            _ledBrightnessRegion = ledBrightnessRegion;
            _hardwareModule = hardwareModule;
            _pollingRate = pollingRate;
            _matPowerIndicator = matPowerIndicator;
            _profileResolver = profileResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                profileResolvers.FirstOrDefault(resolver => resolver.Id == 0);
        }

        public BaseConfigurator Configurator { get; set; }

        public bool Add(ref Profile item) => _profileResolver != null && _profileResolver.Add(ref item);
        public bool Delete(Profile item) => _profileResolver != null && _profileResolver.Delete(item);
        public bool Get(ref Profile item) => _profileResolver != null && _profileResolver.Get(ref item);
        public bool Set(Profile item) => _profileResolver != null && _profileResolver.Set(item);
        public bool Count(Device device, ref int item) => _profileResolver != null && _profileResolver.Count(device, ref item);
        public bool GetAt(int index, ref Profile item) => _profileResolver != null && _profileResolver.GetAt(index, ref item);
        public bool Rename(Profile item) => _profileResolver != null && _profileResolver.Rename(item);
        public bool Duplicate(ref Profile item) => _profileResolver != null && _profileResolver.Duplicate(ref item);
        public bool Import(ref Profile item) => _profileResolver != null && _profileResolver.Import(ref item);

        public bool Add(ref FeatureMode item) => false;
        public bool Delete(FeatureMode item) => false;
        public bool Get(ref FeatureMode item) => false;

        /// <summary>
        /// As Charlotte: device mode (the settings push after sign-in and plug-in, 347) gives a
        /// device without profiles its default one. The mouse has no driver or firmware mode of
        /// its own to switch, so the other modes are accepted as they are.
        /// </summary>
        public bool Set(FeatureMode item)
        {
            int count = 0;
            var profile = new Profile { Device = item.Device };
            return item.Mode != Mode.DEVICE || !Count(item.Device, ref count) || count > 0 || Add(ref profile);
        }

        public bool Add(ref DPI item) => _dpi.Add(ref item);
        public bool Delete(DPI item) => _dpi.Delete(item);
        public bool Get(ref DPI item) => _dpi.Get(ref item);
        public bool Set(DPI item) => _dpi.Set(item);

        public bool Add(ref DPIStages item) => _dpiStages.Add(ref item);
        public bool Delete(DPIStages item) => _dpiStages.Delete(item);
        public bool Get(ref DPIStages item) => _dpiStages.Get(ref item);
        public bool Set(DPIStages item) => _dpiStages.Set(item);

        public bool Add(ref DPILimits item) => _dpiLimits.Add(ref item);
        public bool Delete(DPILimits item) => _dpiLimits.Delete(item);
        public bool Get(ref DPILimits item) => _dpiLimits.Get(ref item);
        public bool Set(DPILimits item) => _dpiLimits.Set(item);

        public bool Add(ref Acceleration item) => _acceleration.Add(ref item);
        public bool Delete(Acceleration item) => _acceleration.Delete(item);
        public bool Get(ref Acceleration item) => _acceleration.Get(ref item);
        public bool Set(Acceleration item) => _acceleration.Set(item);

        public bool Add(ref SensorCalibration item) => _sensorCalibration.Add(ref item);
        public bool Delete(SensorCalibration item) => _sensorCalibration.Delete(item);
        public bool Get(ref SensorCalibration item) => _sensorCalibration.Get(ref item);
        public bool Set(SensorCalibration item) => _sensorCalibration.Set(item);
        public bool StartCalibration(Device device, SurfaceID surface, Guid guid) => _surfaces.StartCalibration(device, surface, guid);
        public bool StopCalibration(Device device) => _surfaces.StopCalibration(device);
        public bool AddSurface(Device device, ref Surface surface) => _surfaces.AddSurface(device, ref surface);
        public bool GetSurface(Device device, ref Surface surface) => _surfaces.GetSurface(device, ref surface);
        public bool RenameSurface(Device device, Surface surface) => _surfaces.RenameSurface(device, surface);
        public bool DeleteSurface(Device device, Guid guid) => _surfaces.DeleteSurface(device, guid);

        public bool Add(ref Battery item) => _battery.Add(ref item);
        public bool Delete(Battery item) => _battery.Delete(item);
        public bool Get(ref Battery item) => _battery.Get(ref item);
        public bool Set(Battery item) => _battery.Set(item);

        public bool Add(ref PowerSource item) => _powerSource.Add(ref item);
        public bool Delete(PowerSource item) => _powerSource.Delete(item);
        public bool Get(ref PowerSource item) => _powerSource.Get(ref item);
        public bool Set(PowerSource item) => _powerSource.Set(item);

        public bool Add(ref PowerSwitch item) => _powerSwitch.Add(ref item);
        public bool Delete(PowerSwitch item) => _powerSwitch.Delete(item);
        public bool Get(ref PowerSwitch item) => _powerSwitch.Get(ref item);
        public bool Set(PowerSwitch item) => _powerSwitch.Set(item);

        public bool Add(ref PowerManagement item) => _powerManagement.Add(ref item);
        public bool Delete(PowerManagement item) => _powerManagement.Delete(item);
        public bool Get(ref PowerManagement item) => _powerManagement.Get(ref item);
        public bool Set(PowerManagement item) => _powerManagement.Set(item);
        public bool IsOn(Device device, ref bool isOn) => _power.IsOn(device, ref isOn);

        public bool Add(ref OnBoardMem item) => _onBoardMem.Add(ref item);
        public bool Delete(OnBoardMem item) => _onBoardMem.Delete(item);
        public bool Get(ref OnBoardMem item) => _onBoardMem.Get(ref item);
        public bool Set(OnBoardMem item) => _onBoardMem.Set(item);
        public int AddProfile(Device device, OnBoardMemSlot profile) => _onBoard.AddProfile(device, profile);
        public bool DeleteProfile(Device device, int index) => _onBoard.DeleteProfile(device, index);
        public bool GetProfile(Device device, ref OnBoardMemSlot profile) => _onBoard.GetProfile(device, ref profile);
        public bool GetProfileDPI(Device device, int index, ref DPI dpi) => _onBoard.GetProfileDPI(device, index, ref dpi);
        public bool SetProfileDPI(Device device, int index, DPI dpi) => _onBoard.SetProfileDPI(device, index, dpi);
        public bool GetProfileDPIStages(Device device, int index, ref DPIStages dpiStages) => _onBoard.GetProfileDPIStages(device, index, ref dpiStages);
        public bool SetProfileDPIStages(Device device, int index, DPIStages dpiStages) => _onBoard.SetProfileDPIStages(device, index, dpiStages);
        public bool GetProfileMappings(Device device, int index, ref Mappings mappings) => _onBoard.GetProfileMappings(device, index, ref mappings);
        public bool SetProfileMappings(Device device, int index, Mappings mappings) => _onBoard.SetProfileMappings(device, index, mappings);
        public bool GetProfileLedBrightness(Device device, int index, ref LedBrightness brightness) => _onBoard.GetProfileLedBrightness(device, index, ref brightness);
        public bool SetProfileLedBrightness(Device device, int index, LedBrightness brightness) => _onBoard.SetProfileLedBrightness(device, index, brightness);
        public bool ValidateMappings(Profile profile) => _onBoard.ValidateMappings(profile);
        public bool GetMacroSize(Device device, Macro macro, ref double rRequiredSize) => _onBoard.GetMacroSize(device, macro, ref rRequiredSize);
        public bool AddMacroData(Device device, Macro macro) => _onBoard.AddMacroData(device, macro);
        public bool RemoveMacroData(Device device, Macro macro) => _onBoard.RemoveMacroData(device, macro);
        public bool UpdateMacroData(Device device, Macro macro) => _onBoard.UpdateMacroData(device, macro);
        public bool GetMacroData(Device device, ref Macro macro) => _onBoard.GetMacroData(device, ref macro);
        public bool HasMacro(Device device, Guid macroGuid, ref bool hasMacro) => _onBoard.HasMacro(device, macroGuid, ref hasMacro);
        public bool GetOnBoardMacroProfileList(Device device, ref List<OnBoardMacro> onBoardMacros) => _onBoard.GetOnBoardMacroProfileList(device, ref onBoardMacros);
        public bool DeleteUnusedMacros(Device device) => _onBoard.DeleteUnusedMacros(device);
        public bool Reset(Device device) => _onBoard.Reset(device);

        public bool Add(ref Keymappings item) => _keymappings.Add(ref item);
        public bool Delete(Keymappings item) => _keymappings.Delete(item);
        public bool Get(ref Keymappings item) => _keymappings.Get(ref item);
        public bool Set(Keymappings item) => _keymappings.Set(item);
        public bool AddKeymap(Device device, ref Keymapping item) => _keymaps.AddKeymap(device, ref item);
        public bool DuplicateKeymap(Device device, ref Keymapping item) => _keymaps.DuplicateKeymap(device, ref item);
        public bool DeleteKeymap(Device device, Guid guid) => _keymaps.DeleteKeymap(device, guid);
        public bool RenameKeymap(Device device, Keymapping item) => _keymaps.RenameKeymap(device, item);
        public bool SwitchKeymap(Keymappings item) => _keymaps.SwitchKeymap(item);

        public bool Add(ref MappingState item) => _mappingState.Add(ref item);
        public bool Delete(MappingState item) => _mappingState.Delete(item);
        public bool Get(ref MappingState item) => _mappingState.Get(ref item);
        public bool Set(MappingState item) => _mappingState.Set(item);

        public bool Add(ref LedBrightnessRegion item) => _ledBrightnessRegion.Add(ref item);
        public bool Delete(LedBrightnessRegion item) => _ledBrightnessRegion.Delete(item);
        public bool Get(ref LedBrightnessRegion item) => _ledBrightnessRegion.Get(ref item);
        public bool Set(LedBrightnessRegion item) => _ledBrightnessRegion.Set(item);

        public bool Add(ref HardwareModule item) => _hardwareModule.Add(ref item);
        public bool Delete(HardwareModule item) => _hardwareModule.Delete(item);
        public bool Get(ref HardwareModule item) => _hardwareModule.Get(ref item);
        public bool Set(HardwareModule item) => _hardwareModule.Set(item);

        public bool Add(ref PollingRate item) => _pollingRate.Add(ref item);
        public bool Delete(PollingRate item) => _pollingRate.Delete(item);
        public bool Get(ref PollingRate item) => _pollingRate.Get(ref item);
        public bool Set(PollingRate item) => _pollingRate.Set(item);

        public bool Add(ref DedicatedMatPowerIndicator item) => _matPowerIndicator.Add(ref item);
        public bool Delete(DedicatedMatPowerIndicator item) => _matPowerIndicator.Delete(item);
        public bool Get(ref DedicatedMatPowerIndicator item) => _matPowerIndicator.Get(ref item);
        public bool Set(DedicatedMatPowerIndicator item) => _matPowerIndicator.Set(item);
    }

    /// <summary>
    /// The configurator of a simulated device, joined into ConfiguratorManager through the
    /// BaseConfigurator collection.
    /// </summary>
    public abstract class SimulatedConfigurator<TImplementation> : BaseConfigurator where TImplementation : class, IConfiguratorImpl
    {
        private readonly TImplementation _implementation;

        protected SimulatedConfigurator(ITextLogger logger, IThreadSafeList<ConnectedDevice> connectedDevices, IDeviceInstance instance,
            IEnumerable<Guid> features, TImplementation implementation)
            : base(logger, connectedDevices)
        {
            Features.AddRange(features);
            DeviceInstance = instance;
            _implementation = implementation;
            _implementation.Configurator = this;
        }

        /// <summary>
        /// As Charlotte: the command runs on the implementation cast to the feature's resolver when
        /// it accepts this configurator (feature listed, device connected here).
        /// </summary>
        public override bool DoCommand<TFeature, TResult>(IConfiguratorCommand<TFeature, TResult> command)
        {
            if (command.CanExecute(this))
            {
                command.Execute(_implementation as IFeatureResolver<TFeature>);
            }

            return string.IsNullOrEmpty(command.Error);
        }
    }

    /// <summary>
    /// The configurator of the simulated mouse.
    /// </summary>
    public class SimulatedMouse : SimulatedConfigurator<SimulatedMouseFeatureImpl>
    {
        public SimulatedMouse(ITextLogger logger, IThreadSafeList<ConnectedDevice> connectedDevices, SimulatedMouseDeviceInstance instance,
            SimulatedMouseFeatureList features, SimulatedMouseFeatureImpl implementation)
            : base(logger, connectedDevices, instance, features, implementation)
        {
        }
    }
}
