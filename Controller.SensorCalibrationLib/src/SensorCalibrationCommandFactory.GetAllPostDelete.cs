using System;
using Common.Configurator;
using Contract.Common;
using Controller.SensorCalibrationLib.Commands;

namespace Controller.SensorCalibrationLib
{
    /// <summary>
    /// The rest of ICommandFactory: posting a device adds the feature to it through
    /// AddActiveSensorCalibrationCommand; get-all and delete are not supported for this feature and
    /// throw NotImplementedException, as DPI's factory does.
    /// </summary>
    public partial class SensorCalibrationCommandFactory
    {
        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>()
            where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // Null unless TFeature and TResult are both SensorCalibration, like the other methods.
            var result = new AddActiveSensorCalibrationCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;

            return result;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
