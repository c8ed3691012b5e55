/*
 * Contract for finding devices and their configurators by handle or product id, and for sending a
 * command to the configurators.
 */
using System.Collections.Generic;
using Contract.Common;

namespace Common.Configurator
{
    public interface IConfiguratorManager
    {
        IEnumerable<BaseConfigurator> Configurators { get; }

        Device FindDevice(long handle);
        Device FindDeviceByPid(uint pid);

        BaseConfigurator FindConfigurator(long handle);

        bool ExecuteCommand<TFeature, TResult>(IConfiguratorCommand<TFeature, TResult> command)
            where TFeature : IFeature;
    }
}
