/*
 * Reads the active profile of one device through a profile resolver. A caller checks CanExecute
 * first; it passes only when the configurator reports the profile feature and lists a device equal
 * to the stored one. Execute then asks the resolver to fill a Profile seeded with that device,
 * leaving it in Result and a message in Error on failure.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using System;
using System.Linq;

namespace Common.ProfileLib
{
    public class GetActiveProfileCommand : IConfiguratorCommand<Profile, Profile>
    {
        private readonly ITextLogger _logger;
        private readonly Device _device;
        private Profile _result;

        public GetActiveProfileCommand(ITextLogger logger, Device device)
        {
            _logger = logger;
            _device = device;
        }

        public String Error { get; set; }
        public Profile Result
        {
            get { return _result; }
        }

        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null)
            {
                if (configurator.HasFeature(Profile._id))
                {
                    var devices = configurator.Devices.Where(device => device.Equals(_device));
                    return devices.Any();
                }
            }
            else
            {
                Error = "Configurator is null";
            }
            return false;
        }

        public void Execute(IFeatureResolver<Profile> resolver)
        {
            if (resolver != null && _device != null)
            {
                // A resolver that is not an IProfileResolver is skipped without a message, so
                // Result stays null and Error stays unset.
                var r = resolver as IProfileResolver;
                if (r != null)
                {
                    _result = new Profile { Device = _device };
                    // Get fills the seeded profile in place through ref; on false, Result keeps
                    // whatever the resolver left in it.
                    if (!r.Get(ref _result))
                    {
                        Error = string.Format("Get failed for {0}.", _device);
                        return;
                    }
                }
            }
            else
            {
                Error = "Resolver is null";
            }
        }
    }
}
