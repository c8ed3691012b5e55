/*
 * Collects acceleration settings across configurators. CanExecute accepts a configurator that
 * reports the feature, and each Execute call asks a resolver for its setting and appends it to one
 * list, which Result exposes.
 */
using System;
using System.Collections.Generic;
using ILogger = Common.Internal.ITextLogger;
using Contract.Internal;

namespace Feature.Basic.Acceleration.Commands
{
    public class GetAllBasicAcceleration: IConfiguratorCommand
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Grows across repeated Execute calls by one entry per resolver that returns a non-null
        /// setting, and the shown code never clears it.
        /// </summary>
        private List<IBasicAcceleration> _basicAccelerations;
        public GetAllBasicAcceleration(ILogger logger)
        {
            _logger = logger;
            _basicAccelerations = new List<IBasicAcceleration>();
        }

        public object Result
        {
            get { return _basicAccelerations; }
        }

        public object Error { get; set; }

        public bool CanExecute(object parameter)
        {
            if (parameter is BaseConfigurator && (parameter as BaseConfigurator).HasFeature(new BasicAcceleration()))
                return true;
            return false;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            var resolver = parameter as IBasicAccelerationResolver;
            if (parameter is IBasicAccelerationResolver)
            {
                var acceleration = resolver.GetBasicAcceleration();
                // A null setting from the resolver is skipped without recording an error, whereas
                // a non-resolver argument sets Error but keeps earlier entries.
                if (acceleration != null)
                    _basicAccelerations.Add(acceleration);
            }
            else
                Error = "Execute failed";
        }
    }
}
