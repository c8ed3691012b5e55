/*
 * Abstract base for a configurator bound to one device model through DeviceInstance, with the
 * feature ids it supports in Features. Devices narrows the shared connected-device list to that
 * model on each read, and HasFeature checks Features, so a subclass only has to supply DoCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.DeviceDetection;
using Common.Internal;
using Contract.Common;

namespace Common.Configurator
{
    public abstract class BaseConfigurator
    {
        readonly ITextLogger _logger;
        readonly IThreadSafeList<ConnectedDevice> _connnectedDevices;

        protected BaseConfigurator(ITextLogger logger, IThreadSafeList<ConnectedDevice> connectedDevices)
        {
            Features = new List<Guid>();

            _logger = logger;
            _connnectedDevices = connectedDevices;
        }

        public List<Guid> Features { get; set; }

        public IDeviceInstance DeviceInstance { get; set; }

        /// <summary>
        /// Rebuilt on every read. It is empty while DeviceInstance is null; otherwise it holds each
        /// connected device whose product, edition and vendor ids all equal the instance's.
        /// </summary>
        public IEnumerable<Device> Devices
        {
            get
            {
                var devices = new List<Device>();

                foreach (var cd in _connnectedDevices.List)
                    if (DeviceInstance != null)
                        if (cd.Device.Product_ID == DeviceInstance.Product_ID &&
                            cd.Device.Edition_ID == DeviceInstance.Edition_ID &&
                            cd.Device.Vendor_ID == DeviceInstance.Vendor_ID)
                            devices.Add(cd.Device);

                return devices;
            }
        }

        /// <summary>
        /// Guid.Empty always answers false, even if Features holds it.
        /// </summary>
        public bool HasFeature(Guid feature)
        {
            return feature != Guid.Empty && Features.Any(f => f.Equals(feature));
        }

        public bool HasFeature(IFeature feature)
        {
            return feature != null && feature != null && Features.Any(f => f.Equals(feature.Feature.Id));
        }

        public abstract bool DoCommand<TFeature, TResult>(IConfiguratorCommand<TFeature, TResult> command)
            where TFeature : IFeature;
    }
}
