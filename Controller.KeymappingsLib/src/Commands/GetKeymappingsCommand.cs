using Common.Configurator;
using Common.Internal;
using Contract.KeymappingsLib;

namespace Controller.KeymappingsLib.Commands
{
    /// <summary>
    /// Gets Keymappings by device.
    /// </summary>
    public class GetKeymappingsCommand : IConfiguratorCommand<Keymappings, Keymappings>
    {
        /// <summary>
        /// TextLogger instance.
        /// </summary>
        private readonly ITextLogger _logger;

        /// <summary>
        /// Mappings instance.
        /// </summary>
        private Keymappings _mappings;

        /// <summary>
        /// Initializes a new instance of the GetKeymappingsCommand class.
        /// </summary>
        /// <param name="logger">TextLogger instance.</param>
        /// <param name="mapping">A mapping instance.</param>
        public GetKeymappingsCommand(ITextLogger logger, Keymappings mapping)
        {
            _logger = logger;
            _mappings = mapping;
        }

        /// <summary>
        /// Gets or sets command errors.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Gets or sets command result.
        /// </summary>
        public Keymappings Result { get; set; }

        /// <summary>
        /// Test if the GetCommand can execute with this configurator.
        /// Returns true, if the device is found.
        /// </summary>
        /// <param name="configurator">Configurator instance.</param>
        /// <returns>True if the configurator interacts with a standard Keymapping device.</returns>
        public bool CanExecute(BaseConfigurator configurator)
        {
            // A null _mappings also produces the "Configurator is null" message.
            if (configurator != null && _mappings != null)
            {
                if (configurator.HasFeature(Keymappings._id))
                {
                    // Matching is by Product_ID alone, so any configurator for the same product
                    // can serve the request, whichever physical device it is. A null Device inside
                    // the body throws here.
                    return configurator.DeviceInstance.Product_ID == _mappings.Device.Product_ID;
                }
            }
            else
            {
                Error = "Configurator is null";
            }

            return false;
        }

        /// <summary>
        /// Execute the Keymapping GetCommand.
        /// </summary>
        /// <param name="resolver">A Feature type resolver.</param>
        public void Execute(IFeatureResolver<Keymappings> resolver)
        {
            // The null check on _mappings means a null item is reported as a null resolver.
            if (resolver != null && _mappings != null)
            {
                // Get fills _mappings in place through the ref, and the filled object becomes the
                // result.
                if (resolver != null && resolver.Get(ref _mappings))
                {
                    Result = _mappings;
                }
                else
                {
                    // Result is cleared so a failed read never returns stale data.
                    Result = null;
                    Error = string.Format("Get failed for {0}.", _mappings);
                }
            }
            else
            {
                Error = "Resolver is null";
            }
        }
    }
}
