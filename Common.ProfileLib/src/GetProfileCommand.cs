/*
 * Finds one stored profile of a device by its profile Guid. CanExecute uses the same gate as the
 * active-profile command: the profile feature must be present and the device must be listed.
 * Execute asks the resolver how many profiles the device has, then walks them by index until one's
 * ProfileId matches, clearing non-matching entries along the way.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using System;
using System.Linq;

namespace Common.ProfileLib
{
    public class GetProfileCommand : IConfiguratorCommand<Profile, Profile>
    {
        private readonly ITextLogger _logger;
        private readonly Device _device;
        private readonly Guid _guid = Guid.Empty;
        private Profile _result;

        public GetProfileCommand(ITextLogger logger, Device device, Guid guid)
        {
            _logger = logger;
            _device = device;
            _guid = guid;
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
            // An empty Guid or null device skips the lookup entirely.
            if (resolver != null && _guid != Guid.Empty && _device != null)
            {
                var r = resolver as IProfileResolver;
                int count = 0;
                if (r != null && r.Count(_device, ref count))
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Each index gets a fresh Profile seeded with the device. For example,
                        // with count 3 and a match at index 1, Result holds that entry and index 2
                        // is never read.
                        _result = new Profile { Device = _device };
                        if (r.GetAt(i, ref _result))
                        {
                            if (_result.ProfileId == _guid)
                            {
                                _result.Device = _device;
                                break;
                            }
                            _result = null;
                        }
                        else
                        {
                            // A failed GetAt only records the message and moves on, so a later
                            // match still sets Result while Error keeps the text.
                            Error = string.Format("GetAt failed for {0}.", _device);
                        }
                    }
                }
                else
                {
                    Error = string.Format("GetCount failed for {0}.", _device);
                }
            }
            else
            {
                Error = "Resolver is null";
            }
        }
    }
}
