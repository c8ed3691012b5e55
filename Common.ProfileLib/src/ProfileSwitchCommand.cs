/*
 * Passes a given profile to the resolver's Set and reports whether it succeeded. CanExecute passes
 * only when the configurator reports the profile feature and lists a device equal to the profile's
 * Device. Unlike the get commands, both methods send a non-empty Error to the logger.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using System;

namespace Common.ProfileLib
{
    public class ProfileSwitchCommand : IConfiguratorCommand<Profile, bool>
    {
        private bool _result;
        private readonly ITextLogger _logger;
        private readonly Profile _profile;

        public ProfileSwitchCommand(ITextLogger logger, Profile profile)
        {
            _result = false;
            _logger = logger;
            _profile = profile;

            // Error starts empty, so the logging checks fire only once a message has been set.
            Error = string.Empty;
        }

        public String Error { get; set; }
        public bool Result
        {
            get { return _result; }
        }

        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null)
            {
                if (_profile != null)
                {
                    if (configurator.HasFeature(Profile._id))
                    {
                        foreach (var d in configurator.Devices)
                        {
                            if (d.Equals(_profile.Device))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                Error = "Configurator is null";
            }

            // A null profile, a missing feature or an unlisted device returns false without
            // setting Error, so a fresh command logs nothing in those cases.
            if (!string.IsNullOrEmpty(Error))
            {
                _logger.Error(Error);
            }
            return false;
        }

        public void Execute(IFeatureResolver<Profile> resolver)
        {
            if (resolver != null && _profile != null)
            {
                var result = resolver.Set(_profile);
                if (!result)
                {
                    Error = string.Format("Set failed for {0}.", _profile);
                }
                // Result mirrors Set's return value, so it stays false both on failure and when
                // Execute exits early.
                _result = result;
            }
            else
            {
                Error = "Resolver or Profile is null";
            }

            if (!string.IsNullOrEmpty(Error))
            {
                _logger.Error(Error);
            }
        }
    }
}
