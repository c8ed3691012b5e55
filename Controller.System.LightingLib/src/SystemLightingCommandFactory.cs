/*
 * Builds the lighting commands that the controller asks for through ICommandFactory and gives each
 * one the same logger. Each method ignores TFeature and TResult when it picks a command, then
 * casts the result with as, so asking for a type pair the command does not implement returns null
 * rather than throwing.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.System.LightingLib
{
	public partial class SystemLightingCommandFactory
		: ICommandFactory<SystemLightingCommandFactory>
	{
		private readonly ITextLogger _logger;

		public SystemLightingCommandFactory(ITextLogger logger)
		{
			_logger = logger;
		}

		public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
		{
			return new Commands.GetAllActiveSystemLightingCommand(_logger) as IConfiguratorCommand<TFeature, TResult>;
		}

		public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
		{
			// A parameter that is not a Device reaches the command as null, because of the as
			// cast.
			return new Commands.GetActiveSystemLightingCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
		}

		public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
		{
			return new Commands.PutActiveSystemLightingCommand(_logger, parameter as Contract.System.LightingLib.SystemLighting) as IConfiguratorCommand<TFeature, TResult>;
		}
	}
}
