/*
 * Reads the current state of one LED brightness region through a feature resolver. CanExecute
 * accepts a configurator only if it offers the LedBrightnessRegion feature and lists the region's
 * device. Execute then hands a copy of the region to the resolver and stores the filled copy in
 * Result. On a resolver failure it sets Error instead, so callers tell success from failure by
 * whether Error is empty.
 */
using Common.Configurator;
using Common.Internal;
using Contract.LedBrightnessRegionLib;
using System.Linq;

namespace Controller.LedBrightnessRegionLib.Commands
{
    public class GetActiveLedBrightnessRegionCommand : IConfiguratorCommand<LedBrightnessRegion, LedBrightnessRegion>
    {
        /// <summary>
        /// logger
        /// </summary>
        private readonly ITextLogger _logger;
        /// <summary>
        /// led brightness region instance
        /// </summary>
        private LedBrightnessRegion _region;

        public GetActiveLedBrightnessRegionCommand(ITextLogger logger, LedBrightnessRegion region)
        {
            _logger = logger;
            _region = region;
        }

        public string Error { get; set; }
        public LedBrightnessRegion Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null)
            {
                // Both conditions must hold: the feature id must be present, and the region's
                // device must match one of the configurator's devices by Equals.
                return (configurator.HasFeature(LedBrightnessRegion._id) &&
                        configurator.Devices.Any(device => device.Equals(_region.Device)));
            }
            
            Error = "Configurator is null";
            return false;
        }

        public void Execute(IFeatureResolver<LedBrightnessRegion> resolver)
        {
            if (resolver != null && _region != null)
            {
                // The resolver gets a clone by ref, so the template passed to the constructor
                // stays unchanged whatever Get writes into it.
                LedBrightnessRegion region = _region.Clone();
                if (resolver.Get(ref region))
                {
                    Result = region;
                }
                else
                {
                    Error = string.Format("Get LedBrightnessRegion failed for {0}.", _region.Device);
                }

                return;
            }
            Error = "Resolver is null";
        }
    }
}
