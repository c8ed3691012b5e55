/*
 * Wraps a Mappings object as a configurator command. CanExecute accepts a configurator only if it
 * has the mappings feature and lists a device equal to the mappings' device. Execute reads the
 * current mappings through the resolver into a copy, moves them into the held object, then applies
 * that object through the resolver. Error and Result report the outcome, and Execute relies on
 * CanExecute having rejected a null mappings object.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.MappingsLib;

namespace Common.MacroLib
{
    public class MacroKeyAssignmentCommand : IConfiguratorCommand<Mappings, bool>
    {
        private ITextLogger _logger;
        private Mappings _mappings;

        public MacroKeyAssignmentCommand(ITextLogger logger, Mappings mappings)
        {
            _logger = logger;
            _mappings = mappings;

            Error = string.Empty;
        }

        public string Error { get; set; }

        public bool Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null)
            {
                // A null mappings object, a missing feature or no matching device all return false
                // without setting Error; only a null configurator sets it.
                if (_mappings != null && configurator.HasFeature(Mappings._id))
                {
                    foreach (var device in configurator.Devices)
                    {
                        if (device.Equals(_mappings.Device))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                Error = "Configurator is null";
            }
            return false;
        }

        public void Execute(IFeatureResolver<Mappings> resolver)
        {
            if (resolver != null)
            {
                bool result = false;
                // Get fills a clone built from cloned Device and Profile, so a failed Get leaves
                // the held mappings untouched; only on success are its filled-in parts copied
                // back.
                var device = _mappings.Device.Clone();
                var profile = _mappings.Profile.Clone();
                var clone = new Mappings() { Profile = profile, Device = device };
                // fill in Profile and Device mappings object
                result = resolver.Get(ref clone);
                if (result)
                {
                    _mappings.Device = clone.Device;
                    _mappings.Profile = clone.Profile;
                }
                // apply the mappings
                result = resolver.Set(_mappings);
                if (!result)
                {
                    Error = $"Set failed for {_mappings}.";
                }
                else
                {
                    _logger.Debug($"OTFM Mappings:\n{_mappings}");
                }
                Result = result;
            }
            else
            {
                Error = "Resolver is null";
            }
        }
    }
}
