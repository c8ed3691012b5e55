/*
 * Holds the injected configurators and answers lookups across them: a device or its owning
 * configurator by handle, a device by product id, and a command handed to every configurator.
 * Lookups walk the configurators in enumeration order and, inside each one, its Devices list,
 * which is rebuilt from the connected devices on every access.
 */
using System.Collections.Generic;
using Common.Internal;
using Contract.Common;

namespace Common.Configurator
{
    public class ConfiguratorManager : IConfiguratorManager
    {
        readonly ITextLogger _logger;
        readonly IEnumerable<BaseConfigurator> _configs;

        public ConfiguratorManager(ITextLogger logger, IEnumerable<BaseConfigurator> configs)
        {
            _logger = logger;
            _configs = configs;
        }

        public IEnumerable<BaseConfigurator> Configurators
        {
            get { return _configs; }
        }

        public BaseConfigurator FindConfigurator(long handle)
        {
            foreach (var configurator in Configurators)
                foreach (var device in configurator.Devices)
                    if (device.Handle == handle)
                        return configurator;

            return null;
        }

        /// <summary>
        /// Each configurator's DoCommand return value is ignored, so this always returns true;
        /// Result and Error on the command carry the outcome.
        /// </summary>
        public bool ExecuteCommand<TFeature, TResult>(IConfiguratorCommand<TFeature, TResult> command)
            where TFeature : IFeature
        {
            foreach (var c in Configurators)
                c.DoCommand(command);

            return true;
        }

        public Device FindDevice(long handle)
        {
            foreach (var configurator in Configurators)
                foreach (var device in configurator.Devices)
                    if (device.Handle == handle)
                        return device;

            return null;
        }

        /// <summary>
        /// Only the product id is compared, so when several devices share a model, the first one
        /// found in configurator order wins; null when none match.
        /// </summary>
        public Device FindDeviceByPid(uint pid)
        {
            foreach (var configurator in Configurators)
                foreach (var device in configurator.Devices)
                    if (device.Product_ID == pid)
                        return device;

            return null;
        }
    }
}
