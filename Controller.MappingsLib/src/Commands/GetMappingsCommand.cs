/*
 * Reads one Mappings item through a configurator's feature resolver. The caller runs CanExecute to
 * pick a configurator, then Execute fills Result or Error from the resolver's Get.
 */
using Common.Configurator;
using Common.Internal;
using Contract.MappingsLib;

namespace Controller.MappingsLib.Commands
{
	public class GetMappingsCommand : IConfiguratorCommand<Mappings, Mappings>
	{
		private readonly ITextLogger _logger;
		private Mappings _mappings;

		public GetMappingsCommand(ITextLogger logger, Mappings mapping)
		{
			_logger = logger;
			_mappings = mapping;
		}

		public string Error
		{
			get;
			set;
		}

		public Mappings Result
		{
			get;
			set;
		}

		public bool CanExecute(BaseConfigurator configurator)
		{
			// Returns false without setting Error when the feature is absent or the product IDs
			// differ. The "Configurator is null" message is also used when only _mappings is null.
			if (null != configurator && null != _mappings)
			{
				if (configurator.HasFeature(Mappings._id))
				{
					return configurator.DeviceInstance.Product_ID == _mappings.Device.Product_ID;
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
			if (null != resolver && null != _mappings)
			{
				if (null != resolver)
				{
					// Get takes the item by ref, so the resolver may replace _mappings, and Result
					// then holds that replaced object.
					if (resolver.Get(ref _mappings))
					{
						Result = _mappings;
					}
					else
					{
						Result = null;
						Error = string.Format("Get failed for {0}.", _mappings);
					}
				}
			}
			else
			{
				Error = "Resolver is null";
			}
		}
	}
}
