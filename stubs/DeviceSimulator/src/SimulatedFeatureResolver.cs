// Stand-in for the device-side feature code (the native per-device feature modules, not in the
// repo): what each simulated device holds, and the IDeviceFeatureResolver<T> that reads and writes
// it for every feature type.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Common.Internal;
using Contract.Common;

namespace DeviceSimulator
{
    /// <summary>
    /// The settings the simulated devices hold, one value per device handle and type, and per
    /// on-board profile slot where a slot is named (slot 0 is the device itself; slots count from
    /// 1). Values are stored and handed out as copies, as a device keeps its own state.
    /// </summary>
    public class SimulatedDeviceMemory
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Tuple<long, Type, int>, object> _values = new Dictionary<Tuple<long, Type, int>, object>();

        /// <summary>
        /// Starts with the state the simulated devices power up in.
        /// </summary>
        public SimulatedDeviceMemory()
        {
            SimulatedMouseDeviceInstance.HoldPowerOnState(this, SimulatedDevice.Mouse.ToDevice());
        }

        public bool TryGet<TFeature>(long handle, out TFeature value, int slot = 0)
        {
            object stored;
            lock (_lock)
            {
                if (!_values.TryGetValue(Key<TFeature>(handle, slot), out stored))
                {
                    value = default(TFeature);
                    return false;
                }
            }
            value = Copy((TFeature)stored);
            return true;
        }

        public void Hold<TFeature>(long handle, TFeature value, int slot = 0)
        {
            var copy = Copy(value);
            lock (_lock)
            {
                _values[Key<TFeature>(handle, slot)] = copy;
            }
        }

        public bool Forget<TFeature>(long handle, int slot = 0)
        {
            lock (_lock)
            {
                return _values.Remove(Key<TFeature>(handle, slot));
            }
        }

        /// <summary>
        /// Read, change and write back in one step: change edits what the device holds (fresh when
        /// it holds nothing yet) and the result is kept only when change returns true.
        /// </summary>
        public bool Update<TFeature>(long handle, TFeature fresh, Func<TFeature, bool> change, int slot = 0)
        {
            lock (_lock)
            {
                TFeature value;
                if (!TryGet(handle, out value, slot))
                {
                    value = fresh;
                }
                if (value == null || !change(value))
                {
                    return false;
                }
                Hold(handle, value, slot);
                return true;
            }
        }

        private static Tuple<long, Type, int> Key<TFeature>(long handle, int slot)
        {
            return Tuple.Create(handle, typeof(TFeature), slot);
        }

        /// <summary>
        /// Contracts are [Serializable]; one that is not is held by reference.
        /// </summary>
        private static TFeature Copy<TFeature>(TFeature value)
        {
            try
            {
                return value.Copy();
            }
            catch (SerializationException)
            {
                return value;
            }
        }
    }

    /// <summary>
    /// The device side of any feature: Set writes the value into the device the item names, Get
    /// reads back what that device holds. A device that was never written answers with the values
    /// the request carries (the contract defaults), as hardware always reports its current state.
    /// Id 0 makes it the fallback that 334-style configurators pick when no resolver has the
    /// device's Product_ID.
    /// </summary>
    public class SimulatedFeatureResolver<TFeature> : IDeviceFeatureResolver<TFeature> where TFeature : IFeature
    {
        private readonly SimulatedDeviceMemory _memory;

        public SimulatedFeatureResolver(SimulatedDeviceMemory memory)
        {
            _memory = memory;
        }

        public int Id { get; set; }

        /// <summary>
        /// Adds the value only when the device holds none yet; item becomes what the device holds.
        /// </summary>
        public bool Add(ref TFeature item)
        {
            if (item == null || item.Device == null)
            {
                return false;
            }

            TFeature held;
            if (_memory.TryGet(item.Device.Handle, out held))
            {
                item = held;
                return false;
            }

            _memory.Hold(item.Device.Handle, item);
            return true;
        }

        public bool Delete(TFeature item)
        {
            return item != null && item.Device != null && _memory.Forget<TFeature>(item.Device.Handle);
        }

        public bool Get(ref TFeature item)
        {
            if (item == null || item.Device == null)
            {
                return false;
            }

            TFeature held;
            if (_memory.TryGet(item.Device.Handle, out held))
            {
                item = held;
            }
            return true;
        }

        public bool Set(TFeature item)
        {
            if (item == null || item.Device == null)
            {
                return false;
            }

            _memory.Hold(item.Device.Handle, item);
            return true;
        }
    }
}
