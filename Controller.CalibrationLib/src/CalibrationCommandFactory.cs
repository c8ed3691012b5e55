/*
 * Builds calibration configurator commands for the HTTP-style verbs a controller asks for:
 * get-all, get for one device, and put. Each command is handed the shared logger. Results are
 * converted with as, so callers must request a generic type pair the concrete command implements.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Audio.CalibrationLib;
using Contract.Common;
using Controller.CalibrationLib.Commands;
using System;

namespace Controller.CalibrationLib
{
    public class CalibrationCommandFactory  : ICommandFactory<CalibrationCommandFactory>
    {
        private readonly ITextLogger _logger;

        public CalibrationCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            // A new command is created on each call. The as cast yields null when the requested
            // TFeature/TResult pair is not one the command implements.
            return new GetAllActiveCalibrationCommand(_logger) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Because the parameter is cast with as, anything other than a Device, such as a raw
            // handle, reaches the command as null.
            return new GetActiveCalibrationCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            return new PutActiveCalibrationCommand(_logger, parameter as Calibration) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
