/*
 * An initially empty Guid feature list bound to the no-device instance.
 */
using System;
using Common.Configurator;
using System.Collections.Generic;
using Common.Internal;
using System.Runtime.InteropServices;

namespace Configurator.NoDevice
{
    public class NoDeviceFeatureList : List<System.Guid>, Common.Configurator.IConfiguratorFeatures
    {
        public NoDeviceFeatureList(NoDeviceInstance instance)
        {
            DeviceInstance = instance;
            // Features refers to this same list, so Guids added to the list appear there unless
            // the property is reassigned.
            Features = this;
        }
        public IDeviceInstance DeviceInstance
        {
            get; set;
        }

        public IEnumerable<Guid> Features
        {
            get; set;
        }
    }
}
