/*
 * Wires the Charlotte keyboard into the configurator framework. The constructor copies the feature
 * ids and device instance into the base class and links the feature implementation back to this
 * configurator. DoCommand then hands each command that implementation as its feature resolver.
 */
using Common.Configurator;
using Common.DeviceCallbacks;
using Common.DeviceDetection;
using Common.GameManager;
using Common.Internal;
using Common.MappingsLib;
using Common.PowerSettingsHandlerLib;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;
using Contract.ChromaSDKLib;
using Contract.Common;
using Contract.DefaultMappingsLib;
using Contract.Feature.Mode;
using Contract.GamingModeLib;
using Contract.LedBrightnessLib;
using Contract.LedPowerSettingsLib;
using Contract.LedPowerStateLib;
using Contract.LightingEffectsLib;
using Contract.MappingsLib;
using Contract.MappingStateLib;
using Contract.System.FunctionSwitchLib;
using Contract.System.LightingLib;
using Contract.System.PerformanceModeLib;
using Contract.System.ScreenRefreshRateLib;
using Contract.UISettingsLib;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Configurator.Charlotte
{
    public class Charlotte : BaseConfigurator
    {
        private readonly CharlotteFeatureImpl _implementation;

        public Charlotte(ITextLogger logger, IThreadSafeList<ConnectedDevice> connectedDevices, CharlotteDeviceInstance instance, CharlotteFeatureList features, CharlotteFeatureImpl implementation)
            :base(logger, connectedDevices)
        {
            Features.AddRange(features);
            DeviceInstance = instance;
            _implementation = implementation;
            // This must be set before any event fires, because the implementation's handlers read
            // Configurator.Devices and Configurator.DeviceInstance.
            _implementation.Configurator = this;
        }

        public override bool DoCommand<TFeature, TResult>(IConfiguratorCommand<TFeature, TResult> command)
        {
            if (command.CanExecute(this))
            {
                // The as cast yields null when the implementation has no resolver for TFeature.
                command.Execute(_implementation as IFeatureResolver<TFeature>);
            }

            // Success is read only from command.Error, so a command skipped by CanExecute still
            // returns true if it left Error empty.
            return string.IsNullOrEmpty(command.Error);
        }
    }
}
