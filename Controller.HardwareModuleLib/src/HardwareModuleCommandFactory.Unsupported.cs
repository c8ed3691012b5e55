using System;
using Common.Configurator;
using Contract.Common;

namespace Controller.HardwareModuleLib
{
    /// <summary>
    /// The verbs HardwareModule has no command for: the attached module is reported by the device
    /// and the controller only reads it, so changing, creating and deleting are refused.
    /// </summary>
    public partial class HardwareModuleCommandFactory
    {
        #region ICommandFactory Members

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotSupportedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotSupportedException();
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
