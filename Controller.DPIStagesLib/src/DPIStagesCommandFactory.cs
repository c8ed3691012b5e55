using Common.Configurator;
using Common.Internal;
using Common.InterDeviceHandlerLib;
using Contract.Common;
using Contract.DPIStagesLib;
using System;

namespace Controller.DPIStagesLib
{
    /// <summary>
    /// Supplies the DPI stages commands of Common.InterDeviceHandlerLib by HTTP verb; only Get and
    /// Put are supported, the others throw NotImplementedException.
    /// </summary>
    public class DPIStagesCommandFactory : ICommandFactory<DPIStagesCommandFactory>
    {
        #region Private Fields

        private readonly ITextLogger _logger;

        #endregion

        #region Constructor

        public DPIStagesCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        #endregion

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Yields null unless TFeature and TResult are both DPIStages; a non-Device parameter
            // reaches the command as null.
            var retVal = new GetActiveDPIStagesCommand(_logger, parameter as Device);
            return retVal as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Yields null unless the parameter is a DPIStages and TResult is bool.
            var retVal = new PutActiveDPIStagesCommand(_logger, parameter as DPIStages);
            return retVal as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
