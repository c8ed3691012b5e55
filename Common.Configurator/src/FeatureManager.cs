/*
 * Answers whether a device model supports a feature. It picks one of the injected feature sets,
 * each keyed by a DeviceInstance, and looks for the guid in that set's Features.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Internal;
using Contract.Common;

namespace Common.Configurator
{
    public class FeatureManager : IFeatureManager, IInternalFeatureManager
    {
        readonly ITextLogger _logger;
        readonly IEnumerable<IConfiguratorFeatures> _configs;

        public FeatureManager(ITextLogger logger, IEnumerable<IConfiguratorFeatures> configs)
        {
            _logger = logger;
            _configs = configs;
        }

        /// <summary>
        /// Example: a device with product 5 and edition 2, and sets (5,1,{A}) then (5,2,{B}). The
        /// exact match picks the second set, so B is true. For edition 3 no set matches exactly, so
        /// the first product-5 set is used and A is true. The vendor id is never compared.
        /// </summary>
        public bool HasFeature(Device device, Guid guid)
        {
            // Does the device implement the feature..
            var cf = _configs.FirstOrDefault(c =>
                c.DeviceInstance.Product_ID == device.Product_ID &&
                c.DeviceInstance.Edition_ID == device.Edition_ID);

            // .. or does the raw device implement the feature?
            if (cf == null)
                cf = _configs.FirstOrDefault(c => c.DeviceInstance.Product_ID == device.Product_ID);

            return cf != null && cf.Features.Contains(guid);
        }

        public bool HasFeature(uint pid, Guid guid)
        {
            // Does the device implement the feature..
            var cf = _configs.FirstOrDefault(c => c.DeviceInstance.Product_ID == pid);

            return cf != null && cf.Features.Contains(guid);
        }
    }
}
