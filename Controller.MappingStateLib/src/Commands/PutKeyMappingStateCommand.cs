/*
 * Pushes one key-mapping state to each device of a configurator that has the key-mapping feature.
 * CanExecute must run first because it stores the configurator that Execute walks. Result and
 * Error carry the outcome back to the caller.
 */
using System;
using Common.Configurator;
using Common.Internal;
using Common.MappingsLib;
using Contract.KeymappingsLib;
using Contract.MappingStateLib;

namespace Controller.MappingStateLib.Commands
{
    public class PutKeyMappingStateCommand : IConfiguratorCommand<Keymappings, bool>
    {
        private readonly ITextLogger _logger;
        /// <summary>
        /// Holds only the last device's Set outcome, and stays false when no device is visited.
        /// </summary>
        private bool _result = false;
        private readonly MappingState _mappingState;
        private BaseConfigurator _configurator;

        public PutKeyMappingStateCommand(ITextLogger logger, MappingState mappingState)
        {
            _logger = logger;
            Error = String.Empty;
            _result = false;
            _mappingState = mappingState;
        }

        public string Error { get; set; }

        public bool Result
        {
            get { return _result; }
        }

        public bool CanExecute(BaseConfigurator configurator)
        {
            if (_mappingState != null && configurator != null)
            {
                if (configurator.HasFeature(Keymappings._id))
                {
                    _configurator = configurator;
                    return true;
                }
            }
            else
            {
                // Also reached when the state is null, not only when the configurator is.
                Error = "Configurator is null";
            }
            return false;
        }

        public void Execute(IFeatureResolver<Keymappings> resolver)
        {
            var solver = resolver as IKeymappingsResolver;
            if (_mappingState != null && solver != null && _configurator != null)
            {
                foreach (var device in _configurator.Devices)
                {
                    // The same state object is reused, so Device is overwritten on each pass
                    // before Set sees it.
                    _mappingState.Device = device;
                    _result = solver.Set(_mappingState);
                }
            }
            else
            {
                // Appends, so a message already left by CanExecute is kept.
                Error += "Resolver is null";
            }
        }
    }
}
