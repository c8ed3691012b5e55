/*
 * Builds the command objects that MappingsController runs for Mappings. Each builder creates a
 * concrete command and converts it to the requested generic interface with "as". If TFeature or
 * TResult do not match the command's own types, that conversion returns null rather than throwing.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.MappingsLib;
using System;
using Controller.MappingsLib.Commands;

namespace Controller.MappingsLib
{
	public class MappingsCommandFactory : ICommandFactory<MappingsCommandFactory>
	{
		private readonly ITextLogger _logger;

		public MappingsCommandFactory(ITextLogger logger)
		{
			_logger = logger;
		}

		public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
		{
			return new GetAllActiveMappingsCommand(_logger) as IConfiguratorCommand<TFeature, TResult>;
		}

		/// <summary>
		/// A parameter that is not a Device reaches the command as a null device, because "as"
		/// yields null.
		/// </summary>
		public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
		{
			return new GetActiveMappingsCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
		}

		/// <summary>
		/// Post and Delete are not supported, and calling either throws NotImplementedException.
		/// </summary>
		public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
		{
			throw new NotImplementedException();
		}

		public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
		{
			return new PutActiveMappingsCommand(_logger, parameter as Mappings) as IConfiguratorCommand<TFeature, TResult>;
		}

		public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// MappingsController calls this after casting its factory to MappingsCommandFactory. It
		/// gives a command that fetches one Mappings matching the body's device.
		/// </summary>
		public IConfiguratorCommand<TFeature, TResult> GetMappingsCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
		{
			return new GetMappingsCommand(_logger, parameter as Mappings) as IConfiguratorCommand<TFeature, TResult>;
		}
	}
}
