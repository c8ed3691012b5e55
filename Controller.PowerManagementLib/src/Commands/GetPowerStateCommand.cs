/*
 * Reads whether one device is powered on through the configurator. CanExecute requires a
 * configurator that has the power-management feature and holds this device. Execute then queries
 * the resolver, and failures are put in Error rather than thrown.
 */
using System.Linq;
using Common.Configurator;
using Common.Internal;
using Common.PowerManagementLib;
using Contract.Common;
using Contract.PowerManagementLib;

namespace Controller.PowerManagementLib.Commands
{
    public class GetPowerStateCommand : IConfiguratorCommand<PowerManagement, bool>
    {
        private readonly ITextLogger _logger;
        private readonly Device _device;

        /// <summary>
        /// Starts true and stays true when the query fails, so read it only after checking that
        /// Error is empty.
        /// </summary>
        public bool Result { get; private set; } = true;

        public GetPowerStateCommand(ITextLogger logger, Device device)
        {
            _logger = logger;
            _device = device;
        }

        public string Error { get; set; }

        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null)
            {
                if (configurator.HasFeature(PowerManagement._id))
                    return configurator.Devices.Any(device => device.Equals(_device));
            }
            else
                Error = "Configurator is null";
            return false;
        }

        public void Execute(IFeatureResolver<PowerManagement> resolver)
        {
            if (resolver != null)
            {
                var powerResolver = resolver as IPowerManagementResolver;
                var isOn = true;
                // The as cast gives null for a resolver without the power interface, which is
                // reported the same way as a failed IsOn call.
                if(powerResolver != null && powerResolver.IsOn(_device, ref isOn))
                    this.Result = isOn;
                else
                    Error = string.Format("IsOn failed for {0}.", _device);
            }
            else
                Error = "Resolver is null";
        }
    }
}
