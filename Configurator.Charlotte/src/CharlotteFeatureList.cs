/*
 * Collects the feature id GUIDs the Charlotte configurator advertises, paired with its device
 * instance; the Charlotte constructor copies these ids into its base Features.
 */
using Common.Configurator;
using Common.Internal;
using Contract.ChromaSDKLib;
using Contract.DefaultMappingsLib;
using Contract.Feature.Mode;
using Contract.GamingModeLib;
using Contract.LedBrightnessLib;
using Contract.LedPowerSettingsLib;
using Contract.LedPowerStateLib;
using Contract.LightingEffectsLib;
using Contract.MappingsLib;
using Contract.System.FunctionSwitchLib;
using Contract.System.LightingLib;
using Contract.System.PerformanceModeLib;
using Contract.System.ScreenRefreshRateLib;
using Contract.UISettingsLib;
using System;
using System.Collections.Generic;

namespace Configurator.Charlotte
{
    public class CharlotteFeatureList : List<Guid>, IConfiguratorFeatures
    {
        public CharlotteFeatureList(CharlotteDeviceInstance instance)
        {
            // This is the same GUID CharlotteFeatureImpl checks with HasFeature before applying
            // power, battery and logout changes to a device.
            Add(Guid.Parse("95B9B10E-3D4C-4295-BF14-AFE3F8440A80"));
            Add(FeatureMode._id);
            Add(UISettings._id);
            Add(DefaultMappings._id);
            Add(LedPowerState._id);
            Add(ChromaSDK._id);
            Add(LightingEffects._id);
            Add(Contract.Common.Profile._id);
            Add(GamingMode._id);
            Add(LedBrightness._id);
            Add(LedPowerSettings._id);
            Add(Mappings._id);
            Add(FunctionSwitch._id);
            Add(SystemLighting._id);
            Add(PerformanceMode._id);
            Add(ScreenRefreshRate._id);

            DeviceInstance = instance;
            // Features points at this list itself, so it yields all 16 ids added above and also
            // reflects any later Add.
            Features = this;
        }

        public IDeviceInstance DeviceInstance { get; set; }
        public IEnumerable<Guid> Features { get; set; }
    }
}
