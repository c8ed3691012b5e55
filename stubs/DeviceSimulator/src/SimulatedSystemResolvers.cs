// Stand-in for the laptop keyboard's device-side modules (native, not in the repo) that 334
// Configurator.Charlotte's DeviceCharlotteFeatureImpl is built from: key mappings and function lock
// written into the device, and the fan and screen settings read from it.
using System.Collections.Generic;
using Common.Internal;
using Common.MappingsLib;
using Contract.Common;
using Contract.MappingsLib;
using Contract.MappingStateLib;

namespace DeviceSimulator
{
    /// <summary>
    /// The mappings a device holds, its per-mapping states and its function lock. Id 0: it serves
    /// every device that has no mappings module of its own.
    /// </summary>
    public class SimulatedMappingsResolver : IDeviceMappingsResolver, IDeviceMappingsFunctionLock
    {
        private readonly SimulatedDeviceMemory _memory;
        private readonly SimulatedFeatureResolver<Mappings> _mappings;
        private readonly Dictionary<long, bool> _functionLock = new Dictionary<long, bool>();

        public SimulatedMappingsResolver(SimulatedDeviceMemory memory)
        {
            _memory = memory;
            _mappings = new SimulatedFeatureResolver<Mappings>(memory);
        }

        public int Id { get; set; }

        public bool Add(ref Mappings item) => _mappings.Add(ref item);

        public bool Delete(Mappings item) => _mappings.Delete(item);

        public bool Get(ref Mappings item) => _mappings.Get(ref item);

        public bool Set(Mappings item) => _mappings.Set(item);

        public bool Set(MappingState item)
        {
            if (item == null || item.Device == null)
            {
                return false;
            }

            _memory.Hold(item.Device.Handle, item);
            return true;
        }

        public bool SetFunctionLock(Device pDevice, bool bEnabled)
        {
            if (pDevice == null)
            {
                return false;
            }

            lock (_functionLock)
            {
                _functionLock[pDevice.Handle] = bEnabled;
            }
            return true;
        }

        /// <summary>
        /// The function lock last written into the device (off until written).
        /// </summary>
        public bool FunctionLock(Device device)
        {
            bool enabled;
            lock (_functionLock)
            {
                return device != null && _functionLock.TryGetValue(device.Handle, out enabled) && enabled;
            }
        }
    }

    /// <summary>
    /// The laptop's fan and screen as the device reports them: the fan follows the performance
    /// mode (control type 1; 2 would be forced auto) and the panel reports screen setting type 1
    /// (0 would be unknown).
    /// </summary>
    public class SimulatedSystemResolver : ISystemPerformanceResolver, IDisplayChangedResolver
    {
        public const byte FanControlType = 1;
        public const byte ScreenSettingType = 1;

        public bool GetFanControlType(Device pDevice, ref byte fanControlType)
        {
            if (pDevice == null)
            {
                return false;
            }

            fanControlType = FanControlType;
            return true;
        }

        public bool GetScreenSettingType(Device pDevice, ref byte screenType)
        {
            if (pDevice == null)
            {
                return false;
            }

            screenType = ScreenSettingType;
            return true;
        }
    }
}
