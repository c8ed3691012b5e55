// Stand-in for the native device instance of the lighting engine (C++ CDeviceInst) and its C++/CLI
// wrapper ValdeNia_ManagedCommon.CDeviceInstM, which 023 Resolver builds from a Contract.Common.Device
// and hands to LightingModule. Here the native instance is a plain copy of the device's identity.
using System;
using Contract.Common;

/// <summary>
/// The engine's view of one device: the identity fields it is keyed and laid out by.
/// </summary>
public sealed class CDeviceInst
{
    public long Handle { get; }
    public uint Product_ID { get; }
    public uint Edition_ID { get; }
    public uint Vendor_ID { get; }
    public uint Type { get; }
    public string Name { get; }

    public CDeviceInst(Device device)
    {
        Handle = device.Handle;
        Product_ID = device.Product_ID;
        Edition_ID = device.Edition_ID;
        Vendor_ID = device.Vendor_ID;
        Type = device.Type;
        Name = device.Name ?? string.Empty;
    }
}

namespace ValdeNia_ManagedCommon
{
    /// <summary>
    /// Owns a CDeviceInst for the duration of a using block.
    /// </summary>
    public class CDeviceInstM : IDisposable
    {
        private CDeviceInst _inst;

        public CDeviceInstM(Device device)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            _inst = new CDeviceInst(device);
        }

        public CDeviceInst DeviceInst()
        {
            if (_inst == null) throw new ObjectDisposedException(nameof(CDeviceInstM));
            return _inst;
        }

        public void Dispose()
        {
            _inst = null;
        }
    }
}
