/*
 * Reads the DPI stages of the profile at a given index on a device. A new DPIStages goes to
 * GetProfileDPIStages by ref. The filled object becomes Result only when the call returns true;
 * otherwise Error names the device and index.
 */
using Common.Configurator;
using Common.Internal;
using Common.OnBoardMemLib;
using Contract.Common;
using Contract.DPIStagesLib;
using Contract.OnBoardMemLib;
using System;
using System.Linq;

namespace Controller.OnBoardMemLib.Commands {
    public class GetProfileDPIStagesCommand : IConfiguratorCommand<OnBoardMem, DPIStages> {
        private readonly ITextLogger _logger;

        private readonly Device _device;
        private readonly int _index;

        public GetProfileDPIStagesCommand(ITextLogger logger, Device device, int index) {
            _logger = logger;
            _device = device;
            _index = index;
        }

        public string Error { get; set; }
        public DPIStages Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator) {
            // Either a null configurator or a null device makes CanExecute false, and both cases
            // get the same message.
            if(configurator == null || _device == null) {
                Error = "Configurator is null";
                return false;
            }
            else {
                return (configurator.HasFeature(OnBoardMem._id) && configurator.Devices.Any(device => device.Equals(_device)));
            }
        }

        public void Execute(IFeatureResolver<OnBoardMem> resolver) {
            if(resolver == null) {
                Error = "Resolver is null";
                return;
            }

            var resolver2 = resolver as IOnBoardMemResolver;
            // A new instance is made per run so the ref argument is assigned before the call and
            // nothing carries over between runs.
            var DPIStages = new DPIStages();

            // If the cast gives null or the call returns false, whatever was written into the
            // local is discarded and Result is left unchanged.
            if (resolver2 != null && resolver2.GetProfileDPIStages(_device, _index, ref DPIStages)) {
                Result = DPIStages;
            } else {
                Error = string.Format("GetProfileDPIStages failed for {0} - {1}.", _device, _index);
            }
        }
    }
}
