/*
 * Pairs a device model, given by DeviceInstance, with the feature ids it supports.
 */
using System;
using System.Collections.Generic;
using Common.Internal;

namespace Common.Configurator
{
    public interface IConfiguratorFeatures
    {
        IDeviceInstance DeviceInstance { get; set; }
        IEnumerable<Guid> Features { get; set; }
    }
}
